/*
 * Sets the time of each of the effect's three trails so it covers about dist units of travel:
 * moving 2 units in a 0.02-second frame with dist 5 gives 0.05 seconds.
 */
using UnityEngine;

public class groupMoverBlip : MonoBehaviour {
	spawnerBlipEffect eff;
	Vector2 prevPos;
	public float dist = 5;
	Vector2 prevParentPos;

	void Awake () {
		eff = GetComponent<spawnerBlipEffect>();
	}

	void LateUpdate () {
		float spd = Vector2.Distance(transform.position, prevPos);
		float time = spd/dist;
		float t = Time.deltaTime/time;
		prevPos = transform.position;
		prevParentPos = transform.parent.transform.position;
		eff.trail1.time = t;
		eff.trail2.time = t;
		eff.trail3.time = t;
	}
}
