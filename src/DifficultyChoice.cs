/*
 * Lets the player pick a difficulty. It fills each button's hover text with that difficulty's
 * description, then polls the buttons every frame until one is clicked. It stores the choice on
 * the current save, plays sfx and optionally loads a scene.
 */
using UnityEngine;
using System.Collections;

public class DifficultyChoice : MonoBehaviour
{
    [System.Serializable]
    public class Button
    {
        public menuButton button;
        public Difficulty.Type value;
    }

    public Button[] buttons;

    public string sceneToLoad = string.Empty;
    public string sfx = string.Empty;
    
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Rtn());
    }

    IEnumerator Rtn()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].button.GetComponent<menuMouseOver>().defaultText = Difficulty.GetDescription(buttons[i].value);
        }

        // Yields before each poll, so the first check comes a frame after the descriptions are
        // set; if several buttons report a click, the first in array order wins.
        while (true)
        {
            yield return 1;

            bool clicked = false;
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].button.ClickOn())
                {
                    fgm.CurrentSave().difficulty = buttons[i].value;
                    clicked = true;
                    break;
                }
            }
            if (clicked)
            {
                break;
            }
        }
        
        soundPlayer.PlayFromResources(sfx, 1f, 1f);
        // An empty sceneToLoad leaves the current scene in place after the choice.
        if (sceneToLoad != string.Empty)
        {
            loadingScreen.LoadLevel(-1, sceneToLoad, 0, false, true);
        }
    }
}
