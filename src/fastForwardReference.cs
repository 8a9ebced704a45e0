/*
 * Shows a text mesh only during the manager's acting phase, fading it in or out at ten per second,
 * so each change takes about a tenth of a second.
 */
using UnityEngine;

public class fastForwardReference : MonoBehaviour
{
    float a;
    Color c;

    TextMesh tm;

	// Use this for initialization
	void Start ()
    {
        tm = GetComponent<TextMesh>();
        // The authored colour is kept so that only alpha changes.
        c = tm.color;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(manager.GetCurrentState() == manager.ACTING)
        {
            a += Time.deltaTime * 10f;
            if (a > 1)
                a = 1;
        }
        else
        {
            a -= Time.deltaTime * 10f;
            if (a < 0)
                a = 0;
        }

        tm.color = new Color(c.r, c.g, c.b, a);
	}
}
