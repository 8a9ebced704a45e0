using UnityEngine;

public class mapAvatar : MonoBehaviour
{
	public Vector2 moveLoc;
	public Vector2 truePos;
	public float runSpeed = 10;
	public SpriteRenderer forestCover;
	private Vector2 mapHigh;
	private Vector2 mapLow;
	
	private Vector2 prevPos;
	private bool facingUp;
	private bool inForest;
	private bool moving;
	
	private mapLocationOLD targetLoc;
	
	private void Awake () 
	{
		if(currentGame.IsPresent())
		{
		}
	}
	
	public void DoStart()
	{
		targetLoc = null;
		moveLoc = transform.position;
		truePos = moveLoc;
		mapLow  = worldMap.GetMapOrigin();
		mapHigh = mapLow + worldMap.GetMapBounds();
	}
	
	private void FixedUpdate () 
	{
		// Switches to the run animation only on the first frame of a move.
		if(moveLoc != truePos && !moving)
		{
			GetComponent<unitDrawer>().SetRunInstant();
		}
		moving = moveLoc != truePos;
		if(prevPos.y < truePos.y)
		{facingUp = true;}
		if(prevPos.y > truePos.y)
		{facingUp = false;}
				
		prevPos = truePos;
		
		// inForest is cleared here and set again by OnTriggerStay2D, so the cover shows only while
		// a forest trigger keeps firing.
		forestCover.GetComponent<anim2D>().animating = moving;
		forestCover.GetComponent<Renderer>().enabled = inForest;
		inForest = false;
		
		// unitDrawer states: 0 idle down, 1 idle up, 2 run down, 3 run up.
		if(moving)
		{
			if(facingUp)
			{
				GetComponent<unitDrawer>().currentState = 3;
			}
			else
			{
				GetComponent<unitDrawer>().currentState = 2;
			}
		}
		else
		{
			if(facingUp)
			{
				GetComponent<unitDrawer>().currentState = 1;
			}
			else
			{
				GetComponent<unitDrawer>().currentState = 0;
			}
		}
	}

	private void Update () 
	{
		if(FInput.GetMouseButtonDown(0))
		{
			Vector2 mPos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
			// Clicks within 8 units of the left, right or bottom edge, or 14 of the top, leave the
			// target where it was.
			if(!(mPos.x > mapHigh.x - 8 || mPos.y > mapHigh.y - 14 || mPos.x < mapLow.x + 8 || mPos.y < mapLow.y + 8))
			{
				moveLoc = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
			}
			// Any click cancels an arrival at a location, even one outside the allowed area, but the one that
			// picked it, seen here a frame after worldMap's LateUpdate.
			if(targetLoc != null && !targetLoc.GetComponent<Collider2D>().OverlapPoint(mPos))
			{targetLoc = null;}
		}
		
		truePos = Vector2.MoveTowards(truePos, moveLoc, runSpeed * unit.dt());
		
		// Snaps to whole units for pixel-aligned drawing, with z fixed at -40.
		transform.position = new Vector3(Mathf.Round(truePos.x),Mathf.Round(truePos.y),-40);
	}
	
	public void GoToLoc(mapLocationOLD m)
	{
		targetLoc = m;
		moveLoc = m.transform.position;
	}
	
	private void OnTriggerStay2D (Collider2D c) 
	{
		if(c.gameObject.tag == "forest")
		{inForest = true;}
		// Entering a location happens only if it was picked through GoToLoc, and once (each new load request
		// restarts the loading screen's wait).
		if(c.gameObject.tag == "mapLoc" && c.GetComponent<mapLocationOLD>() == targetLoc)
		{
			currentGame.GoToLocation(targetLoc);				
			targetLoc = null;
		}
	}
}
