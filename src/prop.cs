/*
 * Optionally sets z once from height; for example, y 100 with offset -20 gives z 0.8.
 */
using UnityEngine;

public class prop : MonoBehaviour {
	public bool setZ;
	public float displaceOnYAxis;
	void Start() {
		if ( setZ ) {
			transform.position = new Vector3(transform.position.x,transform.position.y,(transform.position.y+displaceOnYAxis)*0.01f );
		}
	}
}
