/*
 * On start, shows this renderer only when the indexed map location is discovered and its status is
 * not Objective.
 */
using UnityEngine;

public class showIfComplete : MonoBehaviour {
    public int locationIndex;
	// Use this for initialization
	void Start () {
        this.GetComponent<Renderer>().enabled = currentMap.inst.states[locationIndex].discovered && currentMap.inst.states[locationIndex].currentStatus != locationState.locationStatus.Objective;
        // GetComponentsInChildren also returns this object's own renderer, so every renderer ends
        // up with the same visibility.
        foreach(Renderer r in this.GetComponentsInChildren<Renderer>())
        {
            r.enabled = this.GetComponent<Renderer>().enabled;
        }
	}
	
}
