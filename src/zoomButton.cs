using UnityEngine;

/// <summary>
/// Battle camera zoom button: each click steps the zoom out until the farthest step, then back in
/// until the closest, and so on.
/// </summary>
public class zoomButton : MonoBehaviour {
	public static zoomButton inst;

	menuButton mb;
	bool closer;

	void Awake() {
		inst = this;
		mb = GetComponent<menuButton>();
	}

	void Update() {
		if (mb.ClickOff()) {
			if (closer ? !camScript.CanZoomIn() : !camScript.CanZoomOut()) {
				closer = !closer;
			}
			camScript.Zoom(closer);
		}
	}
}
