/*
 * Every frame, moves the object to the nearest grid-map cell and then rounds its local x and y to
 * whole units.
 */
using UnityEngine;

public class snapToGrid : MonoBehaviour {
	public int res=16;
	void Update () {
		 Coord2 loc = Gridmap.GetGridMap().ClosestCoord(transform.position);
		transform.position = Gridmap.GetGridMap().CoordToVector(loc);
		transform.localPosition = new Vector3 (Mathf.RoundToInt (transform.localPosition.x), Mathf.RoundToInt (transform.localPosition.y), transform.position.z);
	}
	void Start () {
	}
}
