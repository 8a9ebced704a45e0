using UnityEngine;

public class overlayMapCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.parent = Camera.main.transform;
        // z of 5 puts it in front of the main camera as its child.
        transform.localPosition = new Vector3(0, 0, 5);
	}
	
	// Update is called once per frame
	void Update () {
        // Scales the overlay with the orthographic size. At size 358 it is 1 tall and aspect-ratio
        // wide, so at 1920x1080 the x scale is about 1.78.
        float w = ((float)Screen.width) / ((float)Screen.height);
        float s = Camera.main.orthographicSize / 358;

        transform.localScale = new Vector3(s * w, s, 1);
        
	}
}
