using UnityEngine;

/// <summary>
/// An arrow with no added behaviour.
/// </summary>
public class marksmanArrow : arrow {

	// Use this for initialization
	void Start () {
		
	}
}
