/*
 * Fades a sprite in or out when Fade is called, moving alpha at fadeSpeed per second and stopping
 * once it reaches 1 or 0.
 */
using UnityEngine;

public class fadeOnCommand : MonoBehaviour
{
    bool fading;
    float a;
    public bool appearing = true;
    public float fadeSpeed = 1;

	// Use this for initialization
	void Start ()
    {
        // Alpha starts from the sprite's current value, so the first fade begins from what is
        // already shown.
        a = GetComponent<SpriteRenderer>().color.a;
	}
	
	// Update is called once per frame
	void Update ()
    {
		if(fading)
        {
            if (appearing)
            {
                a += Time.deltaTime * fadeSpeed;
                if(a > 1)
                {
                    a = 1;
                    fading = false;
                }
            }
            else
            {
                a -= Time.deltaTime * fadeSpeed;
                if (a < 0)
                {
                    a = 0;
                    fading = false;
                }
            }
            // The live RGB is reused, so tint changes made elsewhere survive the fade.
            Color c = GetComponent<SpriteRenderer>().color;
            GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, a);
        }
	}

    /// <summary>
    /// Calling again mid-fade reverses direction from the current alpha without resetting it.
    /// </summary>
    public void Fade(bool appear)
    {
        appearing = appear;
        fading = true;
    }
}
