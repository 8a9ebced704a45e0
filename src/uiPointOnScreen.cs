/*
 * Places the object once, on its first Update, at a fraction of the screen mapped through the UI
 * camera; e.g. (0.5, 0.5) is the centre.
 */
using UnityEngine;

public class uiPointOnScreen : MonoBehaviour
{
    public Vector2 percentOfScreen = Vector2.zero;
    public float z;
    bool b = true;

    void Update()
    {
        if (b)
        {
            b = false;
            transform.position = tools.RoundVector(uiCam.UICam().ScreenToWorldPoint(new Vector2(percentOfScreen.x * Screen.width, percentOfScreen.y * Screen.height)), z);
        }
    }
}
