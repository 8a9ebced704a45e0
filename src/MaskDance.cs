/*
 * Jitters a sprite mask around its starting local position, moving it to a new random offset
 * inside the min–max box about every 0.06 seconds.
 */
using UnityEngine;


public class MaskDance : MonoBehaviour {

	SpriteMask mask;
	public Vector2 min;
	public Vector2 max;

	public bool forDreamMenu = true;

	Vector3 home;

	// Use this for initialization
	void Start () {
		mask = GetComponent <SpriteMask> ();
		mask.enabled = false;
		home = transform.localPosition;
	}

	float t = 0;
	// Update is called once per frame
	void Update () {
		// The mask stays hidden from Start until the first Update, which also places it, because t
		// starts at zero and drops below zero at once.
		mask.enabled = true;
		t -= Time.deltaTime;
		if (t <= 0) {
			t = 0.06f;
			transform.localPosition = home + new Vector3 (Random.Range (min.x, max.x), Random.Range (min.y, max.y), 0);
		}
	}

}
