using UnityEngine;

/// <summary>
/// Label pinned to the screen's top-right corner that reports clicks on itself.
/// </summary>
public class skitBubble : MonoBehaviour
{
    public TextMesh tex;
    bool b;
    Color col;

    void Start()
    {
        col = tex.color;
    }

    void LateUpdate()
    {
        // It is positioned and parented to the camera only once, on the first LateUpdate. After
        // that it follows the camera, and the hover colour below is set every frame.
        if (!b)
        {
            transform.position = tools.RoundVector(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)), Camera.main.transform.position.z + 2);
            transform.parent = Camera.main.transform;
            b = true;
        }

        if (GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(FInput.mousePosition)))
            tex.color = new Color(0.3f, 0.4f, 1f);
        else
            tex.color = col;
    }

    /// <summary>
    /// Returns true only on the frame the mouse is pressed over it, and never while a menu or
    /// cutscene is active.
    /// </summary>
    public bool Click()
    {
        if (systemMenu.active || fgm.cutscene || TotemMenu.active || partyMenu.enabled)
            return false;
        else if (GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(FInput.mousePosition)) && FInput.GetMouseButtonDown(0))
            return true;
        return false;
    }
}
