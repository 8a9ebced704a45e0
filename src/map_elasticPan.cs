/*
 * Pans the camera toward the mouse past a dead zone, while a pull back toward zero grows with the
 * square of the offset.
 */
using UnityEngine;

public class map_elasticPan : MonoBehaviour
{
	public Vector2 truePos;
	public float percent = 0.75f;
	public float resistancePercent = 2;
	
	private void Update () 
	{
		// Scaling by the magnitude makes the pull proportional to distance squared: an offset of
		// 10 loses 100 units per second.
		truePos -= truePos.magnitude * truePos * Time.deltaTime * 1;

		float orthoWidth = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0,Screen.height)).y - transform.position.y;
		float orthoLimit = orthoWidth;
		
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition) - transform.position;
		float dist = mousePos.magnitude;
		
		if(mousePos.magnitude > orthoWidth*2 || float.IsNaN(mousePos.x) || float.IsNaN(mousePos.y))
		{
			dist = orthoLimit;
			if(float.IsNaN(mousePos.x) || float.IsNaN(mousePos.y)) mousePos = truePos;
		}
		
		
		
		// Beyond 30% of the half-height the camera chases the mouse at five times the excess per
		// second; with half-height 90 and the mouse 47 away, the speed is (47-27)*5 = 100.
		if(dist > orthoLimit * 0.3f)
		{
			truePos = Vector2.MoveTowards(truePos, mousePos, (dist - orthoLimit * 0.3f) * 5 * Time.deltaTime);
		}
	}

	private void LateUpdate () 
	{
		transform.localPosition = tools.RoundVector(truePos,-200);
	}
}
