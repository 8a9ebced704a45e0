/*
 * Drives an ambient animal that grazes or watches while the player avatar is far, hops away in a
 * short burst when the avatar comes close, or hops without end along waypoints when given a path.
 * One coroutine started in Start moves truePos. Update reads each change in truePos to set facing
 * and flip, and LateUpdate writes the rounded truePos to the transform. The Look, Eat and Jump
 * helpers pick fixed sheet indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class peacefulAnimal : MonoBehaviour
{

	public bool dontRun;
	//the sprite sheet of this animal
	public Sprite[] sheet;
	//it's position
	Vector2 truePos;
	
	//it's renderer
	public SpriteRenderer sr;

	//if the animal shouldn't be idly grazing
	public bool noEat;
	
	//representation for whether animal's going up or not, for layering
	public bool facingUp;

	//the waypoints the animal hops along
	public GameObject[] path;
	public bool looping;

	int pathIndex;
	public float rangeToLook = 150.0f;


	public float rangeToRun = 75;

	Vector2 prevPos;


	public LayerMask obstMask;


	//it's movement speed
	public float moveSpeed = 32;


	
	
	void Awake ()
	{
		//set the position before it moves
		truePos = transform.position;
		prevPos = truePos;
		
	}
	void Start(){

		StartCoroutine (AnimalRoutine ());

	}


	IEnumerator AnimalRoutine ()
	{
		LookSprite ();
		peacefulAvatar pa = peacefulAvatar.inst;

		//our movement routine!

		while (true) {

			yield return 1;
			// A path needs at least two waypoints; HopOnPath never returns, so such an animal
			// stays on its path and never grazes or flees.
			if (path != null && path.Length > 1) {
				yield return StartCoroutine (HopOnPath ());
			} else {
				while (Dist() > rangeToLook) {
					if (noEat) {
						yield return 1;
						LookSprite ();
					} else {
						yield return 1;
						EatSprite (0);
						yield return new WaitForSeconds (0.5f);
						EatSprite (1);
						yield return new WaitForSeconds (0.5f);
					}
				}

				// Between the two ranges grazing stops and the looking sprite is held.
				while (Dist() <= rangeToLook && Dist() > rangeToRun) {
					yield return 1;
					LookSprite ();
				}
			}

			if (Dist () <= rangeToRun && !dontRun) {
				yield return StartCoroutine (HopAway ());
			}
			
		}



	}

	
	void Update ()
	{

		// Equal coordinates change nothing, so a still animal keeps its last flip and facing.
		if (prevPos.x < truePos.x) {
			sr.transform.localScale = new Vector3 (1, 1, 1);	
			
		}

		if (prevPos.x > truePos.x) {
			sr.transform.localScale = new Vector3 (-1, 1, 1);	
			
		}

		if (prevPos.y > truePos.y) {
			facingUp = false;
			
			
		}

		if (prevPos.y < truePos.y) {
			facingUp = true;
			
		}

		prevPos = truePos;
		

	}
	/// <summary>
	/// The sprite transform does the rounding, so that it lines up!
	/// </summary>
	void LateUpdate(){

		
		Vector3 v = tools.RoundVector(truePos, truePos.y * 0.01f);

		transform.position = v;
	}

	float Dist(){
		return (peacefulAvatar.inst.TruePos(false)-truePos).magnitude;
	}


	IEnumerator HopAway()
	{
		if (fgm.cutscene)
			yield break;
		
		int bounces = 3;
		Vector3 pos = sr.transform.localPosition;
		float h = pos.y;

		float jumpSpeed = 77;
		float grav = 333;
		float hv = jumpSpeed;
		float speed = 32;

		Vector2 af = (truePos - peacefulAvatar.inst.TruePos(false));
		Vector2 move = af.normalized;
		// A 0.35 random nudge spreads the flight direction; if an obstacle lies within 22 units, a
		// fully random direction is used instead, without a second check.
		move += Random.insideUnitCircle.normalized * 0.35f;
		move = move.normalized;

		RaycastHit2D r2 = Physics2D.Raycast (truePos, move, 22, obstMask);
		if (r2.collider != null) {
			move = Random.insideUnitCircle.normalized;
		}

		JumpSprite ();
		while (bounces > 0) {
		
			yield return 1;
			JumpSprite ();
			// With 77 upward and 333 gravity, each bounce lasts about 2 × 77 / 333 ≈ 0.46 s and
			// peaks near 9 units, so three bounces cover roughly 44 units at speed 32 when
			// unblocked.
			hv -= grav * Time.deltaTime;
			h += hv * Time.deltaTime;
			if (h <= 0) {
				hv = -hv;
				h = 0;
				bounces--;

			}


			sr.transform.localPosition = new Vector2 (sr.transform.localPosition.x, h);


			float checkDist = 12;
			// The ray always reaches at least this frame's step.
			if (checkDist < Time.deltaTime * speed) {
				checkDist = Time.deltaTime * speed;
			}
			RaycastHit2D hit = Physics2D.Raycast (truePos, move, checkDist, obstMask);


			if (hit.collider == null) {
				truePos += move * Time.deltaTime * speed;
			}

		}
		LookSprite ();
	}

	IEnumerator HopOnPath()
	{
		Vector2 targetPos = path [pathIndex].transform.position;

		Vector3 pos = sr.transform.localPosition;
		float h = pos.y;

		float jumpSpeed = 77;
		float grav = 333;
		float hv = jumpSpeed;

		float speed = moveSpeed;

		while (true) {

			Vector2 af = (targetPos - truePos);
			Vector2 move = af.normalized;

			// The obstacle check runs once per segment; a blocked start zeroes move, and the
			// per-frame ray below keeps that fixed direction.
			RaycastHit2D r2 = Physics2D.Raycast (truePos, move, 22, obstMask);
			if (r2.collider != null) {
				move = Vector2.zero;
			}

			JumpSprite ();

			bool run = true;

			while (run) {

				yield return 1;
				JumpSprite ();
				hv -= grav * Time.deltaTime;
				h += hv * Time.deltaTime;
				if (h <= 0) {
					// Landing restarts at full jumpSpeed instead of bouncing back, so hopping
					// lasts the whole segment.
					hv = jumpSpeed;
					h = 0;

				}


				sr.transform.localPosition = new Vector2 (sr.transform.localPosition.x, h);
			

				float checkDist = 6;
				if (checkDist < Time.deltaTime * speed) {
					checkDist = Time.deltaTime * speed;
				}

				if (run) {
					Vector2 movar = ((targetPos - truePos).normalized * Time.deltaTime * speed);
					// When the gap is shorter than this frame's step, the animal lands exactly on
					// the waypoint and the segment ends.
					if (Vector2.Distance (targetPos, truePos) < movar.magnitude) {
						movar = (targetPos - truePos);
						run = false;
					}
					RaycastHit2D hit = Physics2D.Raycast (truePos, move, checkDist, obstMask);

					if (hit.collider == null) {
						truePos += movar;
					}
				}
			}
			pathIndex++;
			// After the last waypoint the index wraps to 0.
			if (pathIndex >= path.Length) {
				pathIndex = 0;
			}
			targetPos = path [pathIndex].transform.position;
		}
	
	}



	void SetSprite(int i)
	{
		sr.sprite = sheet [i];
	}

	/// <summary>
	/// Facing down maps eat frames 0 and 1 to sheet 1 and 2, facing up to 4 and 5; with look at 0
	/// and 3 and jump at 6 and 7, the sheet needs eight sprites.
	/// </summary>
	void EatSprite(int i)
	{
		if (facingUp) {
			i += 4;
		} else
			i++;

		SetSprite (i);
	}


	void LookSprite()
	{
		if (facingUp)
			SetSprite (3);
		else
			SetSprite (0);
	}

	void JumpSprite()
	{
		if (facingUp)
			SetSprite (7);
		else
			SetSprite (6);

	}

}
