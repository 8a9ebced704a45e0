/*
 * Edge-scrolls the camera. It keeps an unprocessed position in truePos, moves it toward the mouse
 * when the mouse is far from it, clamps it to min and max, and then writes it to the transform.
 */
using UnityEngine;

public class mapScrollUpDown : MonoBehaviour {
	public Vector2 max;
	public Vector2 min;

	public float maxSpeed = 12;
	public float maxA = 12;
	float xa, ya;
	public Vector2 truePos;
	// Use this for initialization
	void Start () {
		truePos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		bool centered = false;
		Vector2 dist = (Vector2)FInput.mousePosition - (Vector2) new Vector3 (Screen.width / 2f, Screen.height / 2f);
		Vector2 mouseToWorld =(Vector2) GetComponent <Camera> ().ScreenToWorldPoint (FInput.mousePosition);
		// Inside this dead zone of 0.7 × orthographicSize, nothing moves, is clamped or is
		// written.
		if ((mouseToWorld - truePos).magnitude < GetComponent <Camera> ().orthographicSize * 0.7f) {
			return;
		}
		if (Mathf.Abs (mouseToWorld.y - truePos.y) > GetComponent <Camera> ().orthographicSize * 0.5f) {
			// Speed grows with the distance past 0.5 × orthographicSize. For example, with size
			// 100, the mouse 80 units away, maxSpeed 12 and dt 0.02, the step is 12 × 0.02 × 30 /
			// 80 = 0.09 units.
			truePos = Vector2.MoveTowards (truePos, new Vector2(truePos.x, mouseToWorld.y), maxSpeed * Time.deltaTime * (Mathf.Abs(mouseToWorld.y - truePos.y) - GetComponent <Camera> ().orthographicSize * 0.5f)/80);
		} 
		if (Mathf.Abs (mouseToWorld.x - truePos.x) > GetComponent <Camera> ().orthographicSize * 0.5f) {
			truePos = Vector2.MoveTowards (truePos, new Vector2(mouseToWorld.x, truePos.y), maxSpeed * Time.deltaTime * (Mathf.Abs(mouseToWorld.x - truePos.x) - GetComponent <Camera> ().orthographicSize * 0.5f)/80);
		} 
		if(truePos.x > max.x) {
			truePos = new Vector2 (max.x, truePos.y);
		}
		if (truePos.y > max.y) {
			truePos = new Vector2 (truePos.x, max.y);
		}
		if(truePos.x < min.x) {
			truePos = new Vector2 (min.x, truePos.y);
		}
		if (truePos.y < min.y) {
			truePos = new Vector2 (truePos.x, min.y);
		}
		// truePos keeps its own value between frames, while the transform gets it after
		// tools.RoundVector plus a 0.1 offset in x and y.
		transform.position = tools.RoundVector (new Vector2 (truePos.x, truePos.y), -200) + new Vector3 (0.1f, 0.1f, 0);
	}
}
