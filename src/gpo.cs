/*
 * Static registry for prefab references set in the Inspector; each accessor reads the instance set
 * in Awake, so calling one before that Awake throws a NullReferenceException.
 */
using UnityEngine;


public class gpo : MonoBehaviour {

	public static gpo inst;
	public GameObject battleTrigger;
	public GameObject battleParticles;
	public GameObject arrow;
	public GameObject visionCircle;
	public GameObject unitSelector;


	void Awake () {
		inst = this;
	}

	public static GameObject GetBattleTrigger () {
		return inst.battleTrigger;
	}
	public static GameObject GetBattleParticles () {
		return inst.battleParticles;
	}

	public static GameObject GetArrowObject () {
		return inst.arrow;
	}

	public static GameObject VisionCircle () {
		return inst.visionCircle;
	}

	public static GameObject UnitSelector () {
		return inst.unitSelector;
	}
	
}
