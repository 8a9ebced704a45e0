using UnityEngine;

public class interactRangeCircle : MonoBehaviour
{
    float a;
    /// <summary>
    /// Caps the circle's alpha at 0.35.
    /// </summary>
    float b = 0.35f;
    Color c; //The wrong sort of C, mind you.

    // Start is called before the first frame update
    void Start()
    {
        c = Color.white;
        if (blipColorOverride.inst != null)
        {
            c = blipColorOverride.inst.overrideColor;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (player.inst.selected != null)
        {
            // Fades in or out at 12 per second depending on whether a character is selected; final
            // alpha is a*b.
            a += Time.deltaTime*12;
            if (a > 1)
            {
                a = 1;
            }
        }
        else
        {
            a -= Time.deltaTime*12;
            if (a < 0)
            {
                a = 0;
            }
        }
        GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, (a*b));
    }
}
