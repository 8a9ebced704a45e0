/*
 * Sprite button that hit-tests the mouse against its own Collider2D through a chosen camera.
 * ButtonUpdate runs from Update when updateOnOwn is set, or from other code otherwise. It swaps
 * the sprite on hover and calls player.PermitClick. Click reports a press over the button,
 * independent of the hover state.
 */
using UnityEngine;

public class button : MonoBehaviour
{
    public Sprite dark;
    public Sprite lighter;

    Vector2 mousePosition;
    public bool mouseOver = false;

    public Camera overrideCam;
    public bool updateOnOwn = false;

    void Awake()
    {
        // Falls back to the UI camera and then to the main camera, so an unset camera still
        // resolves.
        if (overrideCam == null)
        {
            overrideCam = uiCam.UICam();
        }
        if (overrideCam == null)
        {
            overrideCam = Camera.main;
        }
    }

    private void Update()
    {
        if(updateOnOwn)
            ButtonUpdate();
    }

    public void ButtonUpdate()
    {
        mouseOver = false;
        mousePosition = overrideCam.ScreenToWorldPoint(FInput.mousePosition);
        if (GetComponent<Collider2D>().OverlapPoint(mousePosition))
        {
            mouseOver = true;
        }
        if (mouseOver)
        {
            GetComponent<SpriteRenderer>().sprite = dark;
        } else
        {
            GetComponent<SpriteRenderer>().sprite = lighter;
        }

        // A release anywhere permits clicks, not only a release over this button.
        if((mouseOver && FInput.GetMouseButtonDown(0)) || FInput.GetMouseButtonUp(0))
        {
            player.PermitClick();
        }
    }

    public bool Click()
    {
        if (FInput.GetMouseButtonDown(0))
        {
            mousePosition = overrideCam.ScreenToWorldPoint(FInput.mousePosition);
            if (GetComponent<Collider2D>().OverlapPoint(mousePosition))
            {
                return true;
            }
        }
        return false;
    }
}
