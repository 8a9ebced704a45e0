/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class mapLocationOLDLoader : MonoBehaviour {

	void Start () {

	}

	void Update () {
	}


}
