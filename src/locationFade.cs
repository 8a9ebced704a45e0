/*
 * Fades a TextMesh in, holds it, then fades it out. Alpha rises by Time.deltaTime until it reaches
 * 1. Then t counts down from 2 seconds, after which alpha falls. Reset restarts the cycle from
 * transparent.
 */
using UnityEngine;

public class locationFade : MonoBehaviour {

	Color c;
	float a;
	public void Reset() {
		a = 0;
		t = 2;
		c = GetComponent<TextMesh>().color;
		GetComponent<TextMesh>().color = new Color(c.r,c.g,c.b,a);
	}

	float t = 2;

	// Use this for initialization
	void Start () {
		c = GetComponent<TextMesh>().color;
		GetComponent<TextMesh>().color = new Color(c.r,c.g,c.b,a);
	}
	public void SetText(string s) {
		GetComponent<TextMesh>().text = s;
	}
	
	// Update is called once per frame
	void Update () {
		// The colour is written before alpha changes, so the shown alpha lags one frame behind.
		GetComponent<TextMesh>().color = new Color(c.r,c.g,c.b,a);
		if(t > 0) {
			a += Time.deltaTime;
			if(a >= 1) {
				t-= Time.deltaTime;
				a = 1;
			}
		} else {
			a-= Time.deltaTime;
		}
	}
}
