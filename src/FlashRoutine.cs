/*
 * Coroutine that sets the sprite fully opaque, then fades it each frame toward alpha 0 at speed
 * times frame time until fully transparent.
 */
using UnityEngine;
using System.Collections;

public class FlashRoutine : doRoutine {
    public float speed = 30;
	
    public override IEnumerator Do()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        tools.SetAlpha(sr, 1);
        while (sr.color.a > 0)
        {
            yield return 1;
            tools.MoveAlphaTo(sr, 0, Time.deltaTime * speed);
        }
        yield break;
    }
}
