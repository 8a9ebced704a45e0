/*
 * Builds a debug level-select menu. On Awake it reads a text copy of the build settings from
 * Resources, takes a scene name from each line holding "path:", and lays out one button per scene:
 * the template button serves for the first scene and is cloned for the rest. Update polls those
 * buttons each frame and loads the clicked scene. The static instance lets other code ask whether
 * the menu is showing.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugScreen : MonoBehaviour {

    public menuButton firstSceneButton;
    private List<menuButton> sceneButtons;

    private static DebugScreen inst;

    public static bool Active() {
        return inst != null && inst.isActiveAndEnabled;
    }

    void Awake() {
        inst = this;

        sceneButtons = new List<menuButton>();

        Vector3 pos = firstSceneButton.transform.position;
        // Add all scenes in the build settings to debug scene
        TextAsset build_settings_asset = Resources.Load<TextAsset>("CopyOfBuildSettings");
        string all_lines = build_settings_asset.text;
        // Splitting on LF alone leaves a trailing CR on each line when the file has CRLF endings.
        // The CR ends up after ".unity" in the split below and is dropped with the extension.
        string[] lines = all_lines.Split('\n'); // might not contain CR
        List<string> scene_names = new List<string>();
        for (int i = 0; i < lines.Length; ++i) {
            string line = lines[i];
            if (line.Contains("path:")) { // ignore junk
                // For a line like "path: Assets/Scenes/Town.unity", the segment "Town.unity" holds
                // ".unity" and yields "Town". A path line with no such segment adds no name.
                string[] names = line.Split('/');
                string my_name = "";
                foreach (string n in names) {
                    if (n.Contains(".unity")) {
                        my_name = n.Split('.')[0];
                        break;
                    }
                }
                if (my_name != "") {
                    scene_names.Add(my_name);
                }
            }
        }
        for (int i = 0; i < scene_names.Count; ++i) {
            string name = scene_names[i];
            menuButton newButton;
            if (i == 0) {
                newButton = firstSceneButton;
                pos = firstSceneButton.transform.position;
            } else {
                // Buttons step 10 units down. Once y drops below -120, the column restarts at the
                // first button's y, 100 units further right.
                pos += new Vector3(0.0f, -10.0f, 0.0f);
                if (pos.y < -120.0f) {
                    pos.y = firstSceneButton.transform.position.y;
                    pos.x += 100.0f;
                }
                newButton = Instantiate(firstSceneButton.gameObject, pos, Quaternion.identity).GetComponent<menuButton>();
            }
            newButton.gameObject.name = name;
            newButton.GetComponent<TextMesh>().text = name;
            sceneButtons.Add(newButton);
        }

        // Ensure fgm is loaded (if we're loading the game directly to a level)
        if (fgm.inst == null) {
            tools.CreateFromResources("fgm");
        }
    }

	void Update () {

        for (int i = 0; i < sceneButtons.Count; i ++)
        {
            
            if (sceneButtons[i].ClickOn())
            {
                soundPlayer.PlayFromResources("opendoor", 1, 1);
                // The scene to load is read back from the GameObject name set when the button was
                // made, so renaming a button changes which scene it loads.
                loadingScreen.LoadLevel(-1, sceneButtons[i].gameObject.name, 0, false, true);
                break;
            }

        }


	}

}
