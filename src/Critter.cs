/*
 * A scenery critter that idles, turns alert when a unit comes within alertRange, and on a unit
 * within skidaddleRange hops, slides along skidaddleVector while fading out, then destroys itself.
 * The Rtn coroutine scans manager.allUnits each frame and writes state (0 idle, 1 alert, 2
 * skidaddle). LateUpdate swaps the anim2D frame set when state changes and turns truePos into the
 * rounded transform position. Start must run first, since it creates the anim2D and seeds truePos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Critter : MonoBehaviour
{
	public float idleFrameLengthMS = 150;
	public SpriteRenderer body, shadow;
	
	public Sprite[] idle;
	/// <summary>
	/// When true, switching to this set restarts the animation through anim.Reset(). The loop point
	/// is the frame index that looping returns to.
	/// </summary>
	public bool  idleFrameReset;
	public int   idleLoopPoint;
	
	public float alertFrameLengthMS = 150;
	public Sprite[] alert;
	public bool  alertFrameReset;
	public int   alertLoopPoint;
	public float alertRange = 200;
	
	public float skidaddleFrameLengthMS = 150;
	public Sprite[] skidaddle;
	public bool  skidaddleFrameReset;
	public int   skidaddleLoopPoint;
	public float skidaddleRange = 100;
	public Vector2 skidaddleVector;
	public float skidaddleHeight;
	public float skidaddleHop = 10;
	public float hopGravity = 50;
	public float skidaddleSpeed = 40;
	
	/// <summary>
	/// Rtn writes state and LateUpdate compares it with prevState, so each change reaches the
	/// animation once, on the following LateUpdate.
	/// </summary>
	int state = 0, prevState = 0;
	
	
	void Start()
	{
		truePos = transform.position;
		prevPos = truePos;
		
		anim = body.gameObject.AddComponent<anim2D>();
		anim.loop = true;
		anim.autoKill = false;
		anim.endWithNull = false;
		
		anim.frames = idle;
		
		anim.frames = idle;
		anim.loopPoint = idleLoopPoint;
		anim.frameLengthMs = idleFrameLengthMS;
		
		
		StartCoroutine(Rtn());
	}
	
	IEnumerator Rtn()
	{
		state = 0; prevState = 0;
		
		while(true)
		{
			yield return 1;
			
			// While the manager reports state 0, the unit scan is skipped for that frame.
			if(state != 2 && manager.GetCurrentState() == 0) continue;
			
			unit alertU = null;
			unit triggerU = null;
			
			// When several units are in range, the last one in allUnits is kept. Only whether one
			// was found matters below.
			for(int i = 0; i < manager.numUnits; ++i)
			{
				if(manager.allUnits[i] != null)
				{
					Vector2 v = manager.allUnits[i].truePos - truePos;
					if(v.magnitude < alertRange)
						alertU = manager.allUnits[i];
					
					Vector2 s = manager.allUnits[i].truePos - truePos;
					if(s.magnitude < skidaddleRange)
						triggerU = manager.allUnits[i];
				}
			}
			
			// A unit inside skidaddleRange wins over alert, so a unit close enough for both gives
			// state 2.
			if(alertU == null && triggerU == null)
				state = 0;
			else if(triggerU == null)
				state = 1;
			else
			{
				state = 2;
				
				//do skidaddle
					if(skidaddleVector.x > 0) body.flipX = false;
					else if(skidaddleVector.x < 0) body.flipX = true;
					
					if(skidaddleHop > 0)
					{
						float vy = skidaddleHop;
						float ground = (body.transform.localPosition).y;
						float y = ground;
						
						// This is a simple ballistic hop: vy starts at skidaddleHop and drops by
						// hopGravity per second. With 10 and 50 the body rises for 0.2 s to about
						// 1 unit and lands about 0.2 s later. y is rounded to whole units.
						while(vy > 0 || y > ground)
						{
							yield return 1;
							
							y += vy * Time.deltaTime;
							vy -= hopGravity * Time.deltaTime;
							
							if(y < ground)
								y = ground;
							
							Vector3 tempVector3 = body.transform.localPosition;
							tempVector3.y = Mathf.Round(y);
							body.transform.localPosition = tempVector3;
						}
					}
					
					Vector2 goal = truePos + skidaddleVector;
					float firstDist = skidaddleVector.magnitude;
					
					float shadowA = shadow.color.a;
					float y2 = body.transform.localPosition.y;
					
					while(truePos != goal)
					{
						yield return 1;
						truePos = Vector2.MoveTowards(truePos, goal, skidaddleSpeed * Time.deltaTime);
						y2 = tools.FloatMoveTo(y2, skidaddleHeight, skidaddleSpeed * Time.deltaTime);
						
						// Alpha is the remaining fraction of the trip: with an 80-unit vector it
						// is 0.5 after 40 units and 0 on arrival. The shadow is scaled from its
						// own starting alpha.
						float a = (truePos - goal).magnitude / firstDist;
						
						tools.SetAlpha(body, a);
						tools.SetAlpha(shadow, a * shadowA);
						
						Vector3 tempVector3 = body.transform.localPosition;
						tempVector3.y = Mathf.Round(y2);
						body.transform.localPosition = tempVector3;
					}
					
					Destroy(gameObject);
					yield break;
			}
			
			
		}
	}
	
	Vector2 prevPos;
	Vector2 truePos;
	anim2D anim;
	
	void LateUpdate()
	{
		if(state != prevState)
		{
			prevState = state;
			
			switch(state)
			{
				case 0:
					anim.frames = idle;
					if(idleFrameReset) anim.Reset();
					anim.loopPoint = idleLoopPoint;
					anim.frameLengthMs = idleFrameLengthMS;
					break;
				
				case 1:
					anim.frames = alert;
					if(alertFrameReset) anim.Reset();
					anim.loopPoint = alertLoopPoint;
					anim.frameLengthMs = alertFrameLengthMS;
					break;
					
				case 2:
					anim.frames = skidaddle;
					if(skidaddleFrameReset) anim.Reset();
					anim.loopPoint = skidaddleLoopPoint;
					anim.frameLengthMs = skidaddleFrameLengthMS;
					break;
			}
		}
		
		if(truePos.x > prevPos.x) body.flipX = false;
		else if(truePos.x < prevPos.x) body.flipX = true;
		prevPos = truePos;
		
		// truePos stays unrounded while the transform gets the rounded value. The second argument
		// is derived from y, so y 250 gives 2.5.
		transform.position = tools.RoundVector(truePos, truePos.y * .01f);
	}
}
