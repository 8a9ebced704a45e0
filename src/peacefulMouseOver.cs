/*
 * Hover marker singleton. Other code writes overThis, and Update shows the marker there and then
 * resets overThis to zero, so the marker stays up only while something keeps setting it.
 * Vector2.zero means nothing is hovered. The marker is hidden during cutscenes, menus and while
 * civilianDialogueBox.reading is set. Flash turns it white briefly.
 */
using UnityEngine;

public class peacefulMouseOver : MonoBehaviour
{
    public static Vector2 overThis = Vector2.zero;

    public static peacefulMouseOver inst;

    SpriteRenderer sr;

    Color baseColor;

    void Start()
    {
        inst = this;
        sr = GetComponent<SpriteRenderer>();
        baseColor = sr.color;
    }

    float flashTimer;

    void Update()
    {
        if (fgm.cutscene || manager.MenuOrCutscene()) {
            GetComponent<SpriteRenderer>().enabled = false;
            return;
        }
        // The base colour returns once flashTimer has gone below zero, at least 0.05 s after
        // Flash.
        if (flashTimer < 0) {
            sr.color = baseColor;
        }
        GetComponent<anim2D>().frameLengthMs = 80f;
        flashTimer -= Time.deltaTime;
        if (civilianDialogueBox.reading) {
            overThis = Vector2.zero;
        }
        if (overThis == Vector2.zero) {
            GetComponent<SpriteRenderer>().enabled = false;
        } else {
            GetComponent<SpriteRenderer>().enabled = true;
            // z -50 is passed to tools.RoundVector with the hover point.
            transform.position = tools.RoundVector(overThis, -50);
        }
        overThis = Vector2.zero;
    }

    public void Flash() {
        sr.color = Color.white;
        flashTimer = 0.05f;
    }
}
