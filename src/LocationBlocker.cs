/*
 * Keeps a static list of every LocationBlocker and answers whether a map location's position falls
 * inside any blocker's Collider2D.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationBlocker : MonoBehaviour {
    public static List<LocationBlocker> blockers;
    public static LocationBlocker firstInst;

	void Awake ()
    {
        // The list is created only when firstInst is still null, so later instances add themselves
        // to the existing list.
        if (firstInst == null)
        {
            firstInst = this;
            blockers = new List<LocationBlocker>();
        }
        blockers.Add(this);
	}
	
	public static bool Blocked(mapLocation ml)
    {
        // Before any blocker has woken there is no list, and every location counts as unblocked.
        if (blockers == null) { return false; }
        foreach (LocationBlocker lb in blockers)
        {
            if (lb.GetComponent<Collider2D>().OverlapPoint(ml.transform.position))
            {
                return true;
            }
        }
        return false;
    }
}
