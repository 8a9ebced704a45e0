using UnityEngine;

/// <summary>
/// Requests the named scene through the loading screen as soon as it starts.
/// </summary>
public class loadOnStart : MonoBehaviour {
    public string levelName;
	// Use this for initialization
	void Start () {
        loadingScreen.LoadLevel(-1, levelName);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
