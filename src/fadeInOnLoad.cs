/*
 * Fades a sprite up from its authored alpha at two per unit time step and then back down; with
 * fadeOut set it starts on the falling leg. Nothing happens unless onStart is set.
 */
using UnityEngine;

public class fadeInOnLoad : MonoBehaviour
{
    float a = -0.5f;
    Color c;
    public bool fadeOut = false;

    bool up = true;

    public bool onStart = true;
    bool fading;
	// Use this for initialization
	void Start ()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        up = !fadeOut;
        c = GetComponent<SpriteRenderer>().color;
        a = c.a;
        fading = onStart;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!fading)
            return;

        GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, a);
        if (up)
        {
            a += unit.dt() * 2f;
            if(a >= 1.5f)
            {
                up = false;
                // From alpha 0 the rise reaches 1.5 after 0.75 time units; the jump to 2 means
                // another full unit of falling passes before alpha drops below 1 again.
                a = 2;
            }
        }
        else
        {
            a -= unit.dt() * 2f;
        }
	}
}
