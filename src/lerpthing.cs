using UnityEngine;

public class lerpthing : MonoBehaviour {
    public Vector3 destination;
	// Update is called once per frame
	void Update () {
        // Frame-rate-dependent easing: it closes about 5*deltaTime of the remaining distance each
        // frame and never lands exactly.
        transform.position = Vector3.Lerp(transform.position, destination, Time.deltaTime * 5);
	}
}
