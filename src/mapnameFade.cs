/*
 * At startup, scales the object uniformly to 1.6 times the screen's aspect ratio; for example, a
 * 16:9 screen gives about 2.84.
 */
using UnityEngine;

public class mapnameFade : MonoBehaviour {

	void Start () {
		float s = (float) Screen.width / (float)Screen.height * (1.6f);
		transform.localScale = new Vector3 (s,s, 1);
	}
}
