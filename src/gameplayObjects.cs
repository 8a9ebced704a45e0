using UnityEngine;

/// <summary>
/// Empty component, probably used only as a marker on objects.
/// </summary>
public class gameplayObjects : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
