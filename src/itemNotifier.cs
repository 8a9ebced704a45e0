using UnityEngine;

/// <summary>
/// The item-get notice; like allyGetNotifier, it counts as active until its notice is over.
/// </summary>
public class itemNotifier : MonoBehaviour {
	public static itemNotifier inst;
	public bool active = true;

	void Awake() {
		inst = this;
	}

	public static bool CurrentlyActive() {
		return inst != null && inst.active;
	}
}
