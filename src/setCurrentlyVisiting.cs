/*
 * At Start, records toVisit both as the location being visited and as the current save's last
 * location.
 */
using UnityEngine;

public class setCurrentlyVisiting : MonoBehaviour {
	public string toVisit = string.Empty;
	// Use this for initialization
	void Start () {
		fgm.currentlyVisiting = toVisit;
        fgm.CurrentSave().lastLoc = toVisit;
	}
}
