using UnityEngine;

/// <summary>
/// The caravan's item menu, seen through caravanCam.
/// </summary>
public class caravanMenu : MonoBehaviour {
	public static caravanMenu inst;
	public Camera caravanCam;

	void Awake() {
		inst = this;
	}
}
