using UnityEngine;

/// <summary>
/// The camera that draws highlighted units, reachable as highlightCam.cam.
/// </summary>
public class highlightCam : MonoBehaviour {
	public static Camera cam;

	void Awake() {
		cam = GetComponent<Camera>();
	}
}
