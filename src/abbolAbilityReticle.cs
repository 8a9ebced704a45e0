/*
 * Places the object at the world mouse position on start and every frame until the first
 * left-button release, after which it stays where it is.
 */
using UnityEngine;

public class AbbolAbilityReticle : MonoBehaviour {
	bool dragging = true;
	public float radius = 24f;

	radialReticle rr;
	void Awake () {
		rr = GetComponentInChildren<radialReticle>();
	}

	void Start () {
		dragging = true;
		Vector2 mpos = camScript.GetMousePos(false);
		transform.position = mpos;
	}

	void Update () {
		if (dragging) {

			Vector2 mpos = camScript.GetMousePos(false);
			transform.position = mpos;
		}
		
		if (FInput.GetMouseButtonUp(0)){
			
			dragging = false;
		}
	}
}
