/*
 * Active reports whether the registered instance exists and is active in the hierarchy.
 */
using UnityEngine;

public class preventExitToMap : MonoBehaviour {
	public static preventExitToMap inst;
	void Start () {
		inst = this;
	}
	void Update () {
		
	}

	public static bool Active() {
		return inst != null && inst.gameObject.activeInHierarchy;
	}
}
