/*
 * Flashes a sprite on a repeating schedule. The coroutine waits each timers[i] seconds in turn and
 * then sets flashing to timeOn. Update eases the colour toward the sprite's original colour while
 * flashing is positive, and toward the same colour at zero alpha otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LerpFlasher : MonoBehaviour {
    public float[] timers;
    public float timeOn = 0.06f;
    public float flashAlpha = 1.0f;
    public float buildUp;
    public float fallOff;
    float flashing;

    Color c;
    Color clear;
    SpriteRenderer sr;

    // Use this for initialization
    void Start () {
        sr = GetComponent<SpriteRenderer>();
        StartCoroutine(FlashRtn());
        // c is read before the alpha is zeroed, so it keeps the authored colour. clear is that
        // same colour with alpha 0.
        c = sr.color;
        tools.SetAlpha(sr, 0);
        clear = sr.color;
    }

    // Update is called once per frame
    void Update () {
        if (flashing > 0)
        {
            flashing -= Time.deltaTime;
            sr.color = Color.Lerp(sr.color, c, Time.deltaTime * buildUp);
        } else
        {
            flashing = 0;
            sr.color = Color.Lerp(sr.color, clear, Time.deltaTime * fallOff);
        }
	}

    IEnumerator FlashRtn()
    {
        while (true)
        {
            for (int i = 0; i < timers.Length; i++)
            {
                // Counts a per-frame wait down from timers[i]; a timer of zero or less fires on
                // the same frame.
                for (float t = timers[i]; t > 0; t -= Time.deltaTime) { yield return true; }
                flashing = timeOn;
            }
            // Makes every pass of the outer loop yield at least once, so an empty or all-zero
            // timers array cannot spin forever inside one frame.
            yield return null;
        }
    }
}
