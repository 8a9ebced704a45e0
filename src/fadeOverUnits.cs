/*
 * Dims a sprite toward 60% alpha while a unit overlaps its trigger or the mouse is over its
 * collider, and restores full alpha otherwise, moving two per second on the physics step.
 */
using UnityEngine;

public class fadeOverUnits : MonoBehaviour
{
    float a;
    public bool fading;
    Color c;

    // Use this for initialization
    void Start ()
    {
        a = 1f;
        c = GetComponent<SpriteRenderer>().color;
    }
	
	void FixedUpdate ()
    {
		if(fading && a > 0.6f)
        {
            a -= Time.fixedDeltaTime * 2f;
        }
        else if(!fading && a < 1f)
        {
            a += Time.fixedDeltaTime * 2f;
        }
        if (a > 1f)
            a = 1f;
        if (a < 0.6f)
            a = 0.6f;

        // The flag is cleared each step and set again by the mouse test or by OnTriggerStay2D, so
        // the dimming lasts only while an overlap continues.
        fading = false;

        if (GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(FInput.mousePosition)))
        {
            fading = true;
        }

        GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, a);
    }

    private void OnTriggerStay2D(Collider2D c)
    {
        if (c.gameObject.tag == "unit")
            fading = true;
    }
}
