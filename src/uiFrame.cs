/*
 * Draws a four-sprite border inset from the edges of the UI camera view, fading it in while the
 * game state is 0 and out otherwise.
 */
using UnityEngine;
 
public class uiFrame : MonoBehaviour {
 
    public SpriteRenderer top,bottom,left,right;
    private Color onColor;
    private float lastOrth = -1f;
    private int EDGE = 10;
    private int thickness = 1;
 
    void Start ()
    {
        transform.position = Vector3.zero;
        // The top sprite's starting colour is kept as the shown colour before all four are
        // cleared.
        onColor = top.color;
        SetColor(Color.clear);
    }

    void SetColor(Color c)
    {
        top.color = c;
        bottom.color = c;
        left.color = c;
        right.color = c;
    }

    public void Configure()
    {
        int x;
        // Half-extents in world units: e.g. size 128 on a 16:9 screen gives y 128 and x 227, then
        // 118 and 217 after the 10-unit inset.
        int y = Mathf.FloorToInt(uiCam.UICam().orthographicSize);
        x = Mathf.FloorToInt((float)Screen.width / (float)Screen.height * y);
       
        x -= EDGE;
        y -= EDGE;
        top.transform.localPosition = new Vector3(0, y, 0);
        bottom.transform.localPosition = new Vector3(0, -y, 0);
        left.transform.localPosition = new Vector3(-x, 0, 0);
        right.transform.localPosition = new Vector3(x, 0, 0);
 
        // Side bars are stretched to y plus thickness, the top and bottom bars to x minus
        // thickness.
        left.transform.localScale = new Vector3(thickness, y + thickness, 1);

        right.transform.localScale = left.transform.localScale;

        top.transform.localScale = new Vector3(x - thickness, thickness, 1);
        bottom.transform.localScale = top.transform.localScale;
    }
 
    void Update ()
    {
        if (lastOrth != uiCam.UICam().orthographicSize)
            Configure();

        if (manager.GetCurrentState() == 0)
        {
            SetColor(Color.Lerp(top.color, onColor, Time.deltaTime * 3));
        }
        else
        {
            SetColor(Color.Lerp(top.color, Color.clear, Time.deltaTime * 3));
        }
    }
}
