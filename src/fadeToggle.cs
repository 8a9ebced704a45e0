/*
 * Toggles a sprite's visibility by fading: a visible sprite fades to zero alpha, an invisible one
 * up to 1, at fadeSpeed per second, one step per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fadeToggle : doRoutine
{
    SpriteRenderer sr;
    public float fadeSpeed = 4;

    public override IEnumerator Do()
    {
        if (sr == null)
            sr = GetComponent<SpriteRenderer>();
        if(sr.color.a > 0)
        {
            // The loop stops on the first frame alpha reaches zero or below, so the final value
            // can be slightly negative.
            while (sr.color.a > 0)
            {
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a - Time.deltaTime * fadeSpeed);
                yield return 1;
            }

            yield break;
        }

        while(sr.color.a < 1)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a + Time.deltaTime * fadeSpeed);
            yield return 1;
        }
        yield break;
    }
}
