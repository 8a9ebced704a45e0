/*
 * Once, on its first frame, recentres the nearest grid cell on itself and forbids diagonal moves
 * there.
 */
using UnityEngine;

public class gridOpener : MonoBehaviour {
	bool firstUpdate = true;
	void Update () {
		if(firstUpdate) {
			Grid g = Gridmap.inst.ClosestGrid(transform.position);
			g.center = transform.position;
			g.noDiagonal = true;
			firstUpdate = false;
		}
	}
}
