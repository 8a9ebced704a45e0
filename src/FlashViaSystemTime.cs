/*
 * Makes a sprite blink by switching between its first sprite and none, once every period_seconds
 * of level time.
 */
using UnityEngine;

public class FlashViaSystemTime : MonoBehaviour {

	SpriteRenderer sr;
	Sprite initsprite;

	public float period_seconds = 0.5f;

	void Awake(){
		sr = GetComponent<SpriteRenderer>();
		initsprite = sr.sprite;
	}

	void Update(){
		// Counts whole periods elapsed since the level loaded; with 0.5, the sprite shows from 0
		// to 0.5 s, hides from 0.5 to 1.0 s, and so on.
		float mod = Time.timeSinceLevelLoad / period_seconds;
		int amt = Mathf.FloorToInt(mod);

		if (amt % 2 == 0)
			sr.sprite = initsprite;
		else
			sr.sprite = null;
	}
}
