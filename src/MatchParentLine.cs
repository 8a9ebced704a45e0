/*
 * Mirrors the parent's LineRenderer onto this object's LineRenderer in each LateUpdate, shifting
 * every point by displace.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchParentLine : MonoBehaviour {
	public Vector3 displace;
	LineRenderer plr, lr;
	void Awake(){
		plr=transform.parent.GetComponent<LineRenderer> ();
		lr=GetComponent<LineRenderer> ();
	}
	void LateUpdate(){
		// Resize only on a mismatch, so the SetPosition indices stay in range.
		if (plr.positionCount != lr.positionCount)
			lr.positionCount = plr.positionCount;
		for (int i = 0; i < plr.positionCount; i++) {
			lr.SetPosition (i, plr.GetPosition (i) + displace);
		}
	}
}
