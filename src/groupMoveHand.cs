/*
 * Shows a hand cursor only while the group mover is active, with the pressed sprite while the left
 * mouse button is held.
 */
using UnityEngine;

public class groupMoveHand : MonoBehaviour {
	public Sprite onSprite;
	public Sprite offSprite;
	SpriteRenderer sr;
	void Awake () {
		sr = GetComponent<SpriteRenderer>();
		sr.enabled = false;
	}
	void Start () {

	}

	void LateUpdate () {
		sr.enabled = groupMover.Active();
		if(FInput.GetMouseButton(0)) {
			sr.sprite = onSprite;
		}
		else {
			sr.sprite = offSprite;
		}
	}

	void Update () {

	}
}
