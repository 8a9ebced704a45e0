using UnityEngine;

/// <summary>
/// Scrolls horizontally and wraps within -range..range, so the sprite should tile over a width of 2
/// * range.
/// </summary>
public class backScroll : MonoBehaviour
{
	public float speed ;
	public bool right ;
	public float range = 400;
	private float codeRange = 360*2;
	Vector2 truePos;
	// Use this for initialization
	void Start ()
	{
		Time.timeScale = 1;
		truePos = (Vector2)transform.localPosition;
		if (codeRangeOverride) {
			range = codeRange;
		}
	}
	public bool codeRangeOverride = false;
	// Update is called once per frame
	void Update ()
	{
		if (right) {
			truePos += new Vector2 (speed * unit.dt (), 0);
			if (truePos.x > range) {
				// Jumps back by 2 * range and keeps the overshoot. The y value is kept here.
				truePos = new Vector2 (truePos.x - range * 2, truePos.y);
			}
		} else {
			truePos -= new Vector2 (speed * unit.dt (), 0);
			if (truePos.x < -range) {
				truePos = new Vector2 (truePos.x + range * 2, truePos.y);
			}
		}
	
	}
	void LateUpdate(){
		// Rounded only for display, so truePos keeps its fractions and slow speeds still move.
		transform.localPosition = new Vector3 (Mathf.Round (truePos.x), Mathf.Round (truePos.y), transform.localPosition.z);
	}
}
