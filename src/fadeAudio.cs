/*
 * Toggles an AudioSource by fading: any audible volume ramps down to zero, otherwise it ramps up
 * to maxVolume, one step per frame at fadeSpeed per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fadeAudio : doRoutine
{
    AudioSource aud;
    public float fadeSpeed = 4;
    public float maxVolume = 1;

    public override IEnumerator Do()
    {
        if (aud == null)
            aud = GetComponent<AudioSource>();

        if (aud.volume > 0)
        {
            while (aud.volume > 0)
            {
                // With fadeSpeed 4, fading down from volume 1 takes about a quarter second.
                aud.volume -= Time.deltaTime * fadeSpeed;
                yield return 1;
            }

            yield break;
        }

        while (aud.volume < maxVolume)
        {
            aud.volume += Time.deltaTime * fadeSpeed;
            yield return 1;
        }

        yield break;
    }
}
