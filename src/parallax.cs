/*
 * Moves the object against the camera's travel since Start, scaled by camResist; for example,
 * camResist 0.5 with the camera 10 units right puts it 5 units left of home. It runs in Update and
 * LateUpdate and rounds through tools.RoundVector when snap is set.
 */
using UnityEngine;

public class parallax : MonoBehaviour {

    public float camResist;
    private Vector2 camHome;
    private Vector2 meHome;

    public bool snap = true;

    // Use this for initialization
	void Start () {
        camHome = Camera.main.transform.position;
        meHome = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        _Update();
	}

    void LateUpdate()
    {
        _Update();
    }

    void _Update() {
        Vector2 camMove = (Vector2)Camera.main.transform.position - camHome;
        if (snap)
            transform.position = tools.RoundVector(meHome - camMove * camResist, transform.position.z);
        else {
            Vector3 v = (Vector3)(meHome - camMove * camResist);
            v.z = transform.position.z;
            transform.position = v;
        }
            
    }
}
