using UnityEngine;
using UnityEngine.UI;

public class matchParentOrth : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Read again each frame in Update and LateUpdate, so zoom changes made in either phase are
		// followed.
		GetComponent<Camera>().orthographicSize = transform.parent.GetComponent<Camera> ().orthographicSize;
	}
	void LateUpdate () {
		GetComponent<Camera>().orthographicSize = transform.parent.GetComponent<Camera> ().orthographicSize;
	}
}
