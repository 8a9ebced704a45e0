/*
 * Keeps the object snapped every LateUpdate to whole-unit coordinates derived from its Start
 * position.
 */
using UnityEngine;

public class setPiece : MonoBehaviour {

	Vector2 truePos;
	void Start () {
		truePos = 16*new Vector2(transform.position.x/16f,transform.position.y/16f);
	}
	
	void LateUpdate () {
		// y is drawn 14 units higher and z is taken from y for depth. Example: truePos (10.4, 200)
		// gives position (10, 214, 2).
		transform.position = new Vector3(Mathf.RoundToInt(truePos.x),Mathf.RoundToInt(truePos.y+14),truePos.y*.01f);
	}
}
