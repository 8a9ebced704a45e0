/*
 * Jitters the object's local position around a home point. Every 0.03 s it picks a random offset
 * of length up to mag, while mag decays linearly to zero at magFallOff per second.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {

    public float mag;

    Vector3 home;

    float t;

    public float magFallOff = 0.5f;
	// Use this for initialization
	void Awake () {
        // Home is captured once here; SetHome replaces it, for example after the parent moves the
        // object.
        home = transform.localPosition;
	}

    public void SetHome(Vector3 v)
    {
        home = v;
    }
	
	// Update is called once per frame
	void Update () {

        mag -= Time.deltaTime * magFallOff;
        t -= Time.deltaTime;

        if (mag < 0f)
        {
            mag = 0f;
        }

        // On a long frame the loop catches up several 0.03 s steps, but only the last offset is
        // visible.
        while(t < 0)
        {
            t += .03f;
            transform.localPosition = home + (Vector3)Random.insideUnitCircle * mag;
        }
	}
}
