/*
 * Lowers a sprite's alpha by dAdT per unit time step, clamped to 0 through 1 and keeping the
 * starting colour. By default it does so only in the manager's acting phase.
 */
using UnityEngine;

public class fadeDuringTurns : MonoBehaviour
{
    public float dAdT;
    float a;
    Color c;

    public bool onlyOnActingPhase = true;

	// Use this for initialization
	void Start ()
    {
        c = GetComponent<SpriteRenderer>().color;
        a = c.a;
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(!onlyOnActingPhase || manager.GetCurrentState() == manager.ACTING)
        {
            // A negative dAdT makes the sprite fade in instead.
            a -= dAdT * unit.dt();
            if (a < 0)
                a = 0;
            if (a > 1)
                a = 1;
            GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, a);
        }
	}
}
