/*
 * Holds an order target: a position, with the unit target cleared.
 */
using UnityEngine;

public class queueAction:MonoBehaviour{

	public unit targetUnit;
	public Vector2 targetPosition;

	public queueAction( Vector2 v ) {
		targetUnit = null;
		targetPosition = v;
	}
}
