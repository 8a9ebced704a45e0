/*
 * Greys out a main-menu button while the PlayerPrefs key ShowcaseMode equals 1, checking it every
 * frame. In that mode the button is made inactive, a mouse-over hint is shown, and toFade is faded
 * to half alpha or hidden. Otherwise all of these are restored.
 */
using UnityEngine;

public class MainMenu_TurnOffForShowcase : MonoBehaviour {

    menuButton mb;
    menuMouseOver mmo;
    public SpriteRenderer toFade;
    public bool fade = true;

	void Awake () {
        mb = GetComponent<menuButton>();
        mmo = GetComponent<menuMouseOver>();
    }
	
	void Update () {
        if(PlayerPrefs.GetInt("ShowcaseMode") == 1)
        {
            mb.active = false;
            mmo.enabled = true;
            mmo.defaultText = "Unavailable in this build";
            if (fade)
            {
                // Alpha moves toward 0.5 a step per frame rather than being set, so a mode change
                // fades smoothly.
                tools.MoveAlphaTo(toFade, 0.5f, Time.deltaTime);
            }
            else
            {
                toFade.gameObject.SetActive(false);
            }
        }
        else
        {
            mb.active = true;
            mmo.enabled = false;
            mmo.defaultText = string.Empty;
            if (fade)
            {
                tools.MoveAlphaTo(toFade, 1, Time.deltaTime);
            }
            else
            {
                toFade.gameObject.SetActive(true);
            }
        }
	}
}
