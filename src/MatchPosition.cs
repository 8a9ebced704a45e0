using UnityEngine;
using UnityEngine.UI;

public class MatchPosition : MonoBehaviour {
	public GameObject toMatch;
	public Vector3 displace;
	
	// Update is called once per frame
	void Update () {
		// Uses local positions, so both objects are expected to share a parent space.
		transform.localPosition = toMatch.transform.localPosition + displace;
	}
}
