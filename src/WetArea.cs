/*
 * Keeps a static registry of WetArea objects, filled in Start and emptied on destroy. WetHere
 * tests a point against each one's Collider2D and returns true on the first hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class WetArea : MonoBehaviour
{
	public static List<WetArea> wetAreas;

	void Awake()
    {
		wetAreas = new List<WetArea>();
    }

	void Start()
    {
		wetAreas.Add(this);
	}

	void OnDestroy()
    {
		wetAreas.Remove(this);
    }

	public bool OverlapPoint(Vector2 pos)
    {
		return GetComponent<Collider2D>().OverlapPoint(pos);
    }

	public static bool WetHere(Vector2 pos)
    {
		// Before any WetArea has woken the list is null, and no point counts as wet.
		if (wetAreas == null)
        {
			return false;
        }
		foreach(WetArea w in wetAreas)
        {
			if (w.OverlapPoint(pos))
            {
				return true;
			}
        }
		return false;
    }

	public static bool WetAreaPresentInLevel()
    {
		return wetAreas != null && wetAreas.Count > 0;
    }

}
