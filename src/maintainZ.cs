using UnityEngine;

public class maintainZ : MonoBehaviour
{
	public float z = 0;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void LateUpdate () {
		// Runs in LateUpdate so the fixed depth wins over any movement made earlier in the frame.
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
	}
}
