using UnityEngine;
using UnityEngine.UI;

public class MatchScale : MonoBehaviour {
	public GameObject toMatch;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Local scale only; differing parents give different world sizes.
		transform.localScale = toMatch.transform.localScale;
	}
}
