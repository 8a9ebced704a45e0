using UnityEngine;

public class netListCam : MonoBehaviour {

	/// <summary>
	/// Holds the most recently awakened instance.
	/// </summary>
	public static netListCam inst;
	// Use this for initialization
	void Awake () {
		inst = this;
	}
}
