/*
 * Recentres the map camera on the map avatar each LateUpdate, then clamps it so the view stays
 * inside the world map's rectangle. Half the visible size is cached in bound whenever the
 * resolution changes. Adjust may shrink bound near the edges.
 */
using UnityEngine;

public class mapCam : MonoBehaviour
{
	private bool panning;
	private Vector2 anchor;
	private Vector2 prevPos;
	public Vector2 bound;
	private Vector2 prevRes;
	
	private void Start () 
	{
	
	}
	
	private void Update () 
	{
		// bound is the world offset from the camera centre to the screen's top-right corner, that
		// is half the visible width and height.
		if(prevRes != new Vector2(Screen.width,Screen.height))
		{
			//recalculate ortho size
			bound = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width,Screen.height)) - transform.position;
			prevRes = new Vector2(Screen.width,Screen.height);
		}
		
		float res = Screen.height / (GetComponent<Camera>().orthographicSize * 2);
		
		Vector2 newMousePos = FInput.mousePosition;
	}

	private void LateUpdate () 
	{
		float res = Screen.height / (GetComponent<Camera>().orthographicSize * 2);
		
		Vector2 newMousePos = FInput.mousePosition;
		
		Vector3 camPos = worldMap.GetMapAvatar().transform.position;
		camPos = new Vector3(camPos.x,camPos.y,-150);
		transform.position = camPos;
		Adjust();
		// Adjust writes positions with z 0, so z is put back to -150 afterwards.
		transform.position = new Vector3(transform.position.x, transform.position.y, -150);
	}
	
	private void Adjust()
	{
		
		Vector2 rightTop = bound + (Vector2)transform.position;
		Vector2 leftBottom = (Vector2)transform.position - bound;
		
		// boundOrigin is the map's top-right corner: origin plus size.
		Vector2 boundOrigin = worldMap.GetMapOrigin() + worldMap.GetMapBounds();
									     
		Vector2 trueOrigin = worldMap.GetMapOrigin();
		
		//adjust based on current bound
		if(rightTop.x > boundOrigin.x)
		{transform.position = new Vector3(boundOrigin.x - bound.x, transform.position.y);}
		if(rightTop.y > boundOrigin.y)
		{transform.position = new Vector3(transform.position.x, boundOrigin.y - bound.y);}
		if(leftBottom.x < trueOrigin.x)
		{transform.position = new Vector3(trueOrigin.x + bound.x, transform.position.y);}
		if(leftBottom.y < trueOrigin.y)
		{transform.position = new Vector3(transform.position.x, trueOrigin.y + bound.y);}
		
		//check if current bound is correct, adjust based on that.
		rightTop = bound + (Vector2)transform.position;
		leftBottom = (Vector2)transform.position - bound;
		
		// When the map is narrower than the view, the clamps above still leave one edge outside,
		// so bound shrinks to fit. For a map x from 0 to 100, bound.x 60 and camera x 50: the left
		// clamp puts x at 60, the right edge then reaches 120, and bound.x becomes 40.
		if(rightTop.x > boundOrigin.x)
		{bound.x = boundOrigin.x - transform.position.x;}
		if(rightTop.y > boundOrigin.y)
		{bound.y = boundOrigin.y - transform.position.y;}
		if(leftBottom.x < trueOrigin.x)
		{bound.x = transform.position.x - trueOrigin.x;}
		if(leftBottom.y < trueOrigin.y)
		{bound.y = transform.position.y - trueOrigin.y;}
		
	}
}
