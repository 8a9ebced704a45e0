/*
 * Defines an empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class interactBehavior : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	}
}
