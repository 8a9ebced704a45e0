/*
 * Map button: hovering fades its title and sprite up, and a left click loads mapCallString with
 * the castle icon shown.
 */
using UnityEngine;

public class locationButton : MonoBehaviour
{
    public string mapCallString;
    public string name;
    bool active;
    public TextMesh title;
    public Sprite highlight;
    public Sprite regular;
    float a;

    void Start()
    {
        title.text = name;
    }

    void Update()
    {
        Vector2 mPos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        active = GetComponent<Collider2D>().OverlapPoint(mPos);
        // Hover is ignored while the system menu is open, so the button fades out and cannot be
        // clicked.
        if (systemMenu.active) { active = false; }
        title.color = new Color(1, 1, 1, a);
        // Sprite alpha runs from 0.3 at a = 0 up to 1.0 at a = 1, so an idle button stays faintly
        // visible.
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f + a * 0.7f);
        if (active)
        {
            // Fades in or out at 4 per second, reaching full brightness from zero in a quarter
            // second.
            a += Time.deltaTime * 4;
            if (a > 1) { a = 1; }
            GetComponent<SpriteRenderer>().sprite = regular;
            if (FInput.GetMouseButtonDown(0))
            {
                loadingScreen.LoadLevel(-1, mapCallString, 0, true);
            }
        } else
        {
            a -= Time.deltaTime * 4;
            if (a < 0) { a = 0; }
            GetComponent<SpriteRenderer>().sprite = regular;
        }
    }
}
