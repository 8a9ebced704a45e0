using UnityEngine;

/// <summary>
/// The item-get notice; it counts as active while it is in the scene.
/// </summary>
public class itemNotifier : MonoBehaviour {
	public static itemNotifier inst;

	void Awake() {
		inst = this;
	}

	public static bool CurrentlyActive() {
		return inst != null;
	}
}
