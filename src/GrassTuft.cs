/*
 * Sways a sprite tuft around its starting rotation: each frame, products of sine waves over level
 * time give x, y and z offsets, scaled per axis in degrees.
 */
using UnityEngine;

public class GrassTuft : MonoBehaviour {
	Vector3 home;
	Vector3 home_rot;
	int seed;

	public float mag_rx = 45;
	public float mag_ry = 10;
	public float mag_rz = 3;
	SpriteRenderer sr;

	void Awake () {
		home = transform.localPosition;
		home_rot = transform.localEulerAngles;
		seed = gameObject.GetInstanceID();
		sr = GetComponent<SpriteRenderer>();
	}

	void Update () {
		float x = Mathf.Sin((Time.timeSinceLevelLoad)*3.1f)                  *(Mathf.Sin((Time.timeSinceLevelLoad)*2.8f + 16)+1)/2;
		float y = Mathf.Sin((Time.timeSinceLevelLoad)*2.2f)                  *(Mathf.Sin((Time.timeSinceLevelLoad)*2.25f + 16)+1)/2;
		// This envelope spans 0.25 to 1.25, not 0 to 1 as on x and y, so z can reach 1.25 times
		// mag_rz.
		float z = Mathf.Sin((Time.timeSinceLevelLoad)*4.73f)                 *(Mathf.Sin((Time.timeSinceLevelLoad)*2.2f + Mathf.Sin((Time.timeSinceLevelLoad)*3.6f))+1.5f)/2;
		transform.localEulerAngles = home_rot + new Vector3(x*mag_rx, y*mag_ry, z*mag_rz);
	}
}
