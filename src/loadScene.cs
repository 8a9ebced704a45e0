/*
 * On start, loads the first conditional scene whose fact is present in the current save, or
 * sceneName if none matches.
 */
using UnityEngine;

public class loadScene : MonoBehaviour {
    public string sceneName;
    public string[] conditions;
    public string[] conditional_scenes;
    public bool castle = true;

    // Use this for initialization
    void Start () {
        if (conditions != null && conditional_scenes != null)
        {
            // Conditions and scenes pair by index, and the loop stops at the shorter array;
            // earlier entries take priority.
            for (int i = 0; i < conditions.Length && i < conditional_scenes.Length; i ++)
            {
                if (fgm.CurrentSave().HasFact(conditions[i]))
                {
                    loadingScreen.LoadLevel(-1, conditional_scenes[i], 0, castle);
                    return;
                }
            }
        }
        loadingScreen.LoadLevel(-1, sceneName, 0, castle);
	}
}
