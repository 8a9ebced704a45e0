/*
 * Makes sprite masks shimmer by swinging each mask's alphaCutoff around its starting value on a
 * sine wave.
 */
using UnityEngine;

public class PulsingBorder : MonoBehaviour {

	public SpriteMask[] masks;
	float[] starts;
	float[] offsets;
	float[] speed;

	float t;
	void Start () {
		starts = new float[masks.Length];
		offsets = new float[masks.Length];
		speed = new float[masks.Length];
		for ( int i = 0; i < masks.Length; i++ ) {
			starts[i] = masks[i].alphaCutoff;
			// Each mask gets a random phase and amplitude. For example, an amplitude of 0.03
			// swings the cutoff ±0.03 over roughly 2.5 seconds.
			offsets[i] = Random.Range(0f,100f);
			speed[i] = Random.Range(0.02f,0.04f);
		}
	}
	
	void Update () {
		t += Time.deltaTime;
		for ( int i = 0; i < masks.Length; i++ ) {
			masks[i].alphaCutoff = starts[i]+Mathf.Sin(offsets[i]+t*2.5f)*speed[i];
		}
	}
}
