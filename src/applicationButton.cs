/*
 * Sprite button that quits the application or reloads the current level when activated by mouse or
 * touch. Each Update hit-tests the mouse's world point and shows the dark sprite on hover, or
 * while a touch was held over the button. touchHold is recomputed only after the activation check,
 * so releasing a touch that was over the button on the previous frame triggers it.
 */
using UnityEngine;
using UnityEngine.UI;

public class applicationButton : MonoBehaviour {

	public Sprite lighter;
    public Sprite dark;

    public bool exit;
    public bool restart;

    //mouse
    private Vector2 mousePosition;
    private Vector2 touchPosition;
    private bool mouseOver;

    //touch
    private bool touchHold;

	void Update(){

        //mouse
        mouseOver = false;

        mousePosition = uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition);

        if (GetComponent<Collider2D>().OverlapPoint(mousePosition))
        {
            mouseOver = true;
        }

        if (mouseOver || touchHold)
        {

            GetComponent<SpriteRenderer>().sprite = dark;

            // && binds before ||, so a click counts only while hovering, while a touch release
            // needs no hover.
            if (FInput.GetMouseButtonDown(0) && mouseOver || (touchHold && !toucher.isTouching))
            {
                if (exit)
                {
                    Application.Quit();
                }

                if (restart)
                {
                    loadingScreen.LoadLevel(Application.loadedLevel);
                }
            }

        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = lighter;
        }


        //touch
        touchHold = false;
        if (toucher.NumTouches() == 1)
        {
            touchPosition = toucher.TouchOneWorld();

            if (GetComponent<Collider2D>().OverlapPoint(touchPosition))
            {
                touchHold = true;
            }

        }


	}

    public static void Restart()
    {
        manager.killBlips = false;
        Application.LoadLevel(Application.loadedLevel);
    }

}
