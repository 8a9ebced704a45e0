using UnityEngine;

/// <summary>
/// Empty component with no behavior.
/// </summary>
public class EntrancePreview : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
