/*
 * Sets an AudioSource's volume from the 2D distance between the main camera and this object,
 * easing toward that target instead of jumping.
 */
using UnityEngine;

public class ProximitySound : MonoBehaviour {
	public float volumeAtMaxDist;
	public float volumeAtZeroDist = 1;
	public float maxDist = 256;
	void Start () {
		AudioSource ad = GetComponent<AudioSource>();
		ad.volume = 0;
	}
	void Update () {
		float f = Vector2.Distance( (Vector2) Camera.main.transform.position , (Vector2) transform.position );
		AudioSource ad = GetComponent<AudioSource>();
		ad.volume = Mathf.Lerp(ad.volume,tools.FloatMoveTo(volumeAtZeroDist,volumeAtMaxDist,f/maxDist),Time.deltaTime*2);
	}
}
