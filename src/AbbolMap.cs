/*
 * Stores the most recently awakened instance in a static field so that Active can report whether
 * one exists.
 */
using UnityEngine;

public class AbbolMap : MonoBehaviour {
	public static AbbolMap inst;
	void Awake(){
		inst = this;
	}

	void Start () {
	
	}

	public static bool Active(){
		return (inst != null && inst.gameObject != null);
	}
}
