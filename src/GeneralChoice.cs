/*
 * Waits for a click on any of its buttons, stores that button's value in the save under key, then
 * plays sfx and loads a scene. The coroutine polls once per frame and stops after the first click.
 * A button's overrideSceneToLoad replaces sceneToLoad only when it is longer than two characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneralChoice : MonoBehaviour
{
    public string key;
    public Button[] buttons;
    public string sceneToLoad = string.Empty;
    public string sfx = string.Empty;

    [System.Serializable]
    public class Button
    {
        public menuButton button;
        public string value;
        public string overrideSceneToLoad = string.Empty;
    }

    void Start ()
    {
        StartCoroutine(Rtn());
    }

    IEnumerator Rtn()
    {
        while(true)
        {
            yield return 1;

            bool clicked = false;
            for(int i = 0; i < buttons.Length; i++)
            {
                if(buttons[i].button.ClickOn())
                {
                    gameSave.SetString(key, buttons[i].value);
                    clicked = true;
                    if(buttons[i].overrideSceneToLoad != null && buttons[i].overrideSceneToLoad.Length > 2)
                    {
                        sceneToLoad = buttons[i].overrideSceneToLoad;
                    }
                    break;
                }
            }

            if(clicked)
            {
                
                break;
            }
        }

        soundPlayer.PlayFromResources(sfx);

        // An empty sceneToLoad with no override leaves the current scene in place after the sound.
        if(sceneToLoad != string.Empty)
                loadingScreen.LoadLevel(-1, sceneToLoad, 0);
    }

}
