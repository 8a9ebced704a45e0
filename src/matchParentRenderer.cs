using UnityEngine;
using UnityEngine.UI;

public class matchParentRenderer : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Only the enabled flag is copied; the parent must have a Renderer.
		GetComponent<Renderer>().enabled = transform.parent.GetComponent<Renderer> ().enabled;
	}
}
