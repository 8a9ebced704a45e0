/*
 * Fades the highlight and shine sprites in while the mouse is over this object's collider, seen
 * through overrideCamera or the main camera, and out otherwise. Click reports a left press while
 * hovered.
 */
using UnityEngine;

public class shineButton : MonoBehaviour {

	public SpriteRenderer highlight;
	public SpriteRenderer shine;

	public Camera overrideCamera;

	bool mouseover;
	float a = 0;
	// Use this for initialization
	void Start () {
		if(overrideCamera == null)
			overrideCamera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		// The colour uses the alpha from the previous frame, so the fade lags by one frame.
		Color col = new Color(1f,1f,1f,a);
		highlight.color = col;
		shine.color = col;
		Vector2 mp = overrideCamera.ScreenToWorldPoint(FInput.mousePosition);
		if(GetComponent<Collider2D>().OverlapPoint(mp)) {
			// At 12 per second a full fade in or out takes about 1/12 s; a is clamped to 0..1.
			a += Time.deltaTime*12;
			mouseover = true;
			if(a > 1)
				a = 1;
		 }
		else {
			mouseover = false;
			a -= Time.deltaTime *12;
			if(a < 0)
				a = 0;
		}
	}

	public bool Click()
	{
        // mouseover reflects this object's latest Update, so Click depends on when it is called
        // within the frame.
        return mouseover && FInput.GetMouseButtonDown(0);
	}
}
