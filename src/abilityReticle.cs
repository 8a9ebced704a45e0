/*
 * Draws an aiming reticle for the object in parent. The reticle is pushed out along the aim
 * direction to FullRange and can be stopped at the first obstacle. A pooled line of fading dots
 * scrolls from the parent toward it. Dots are created once in Start and parked at def when not
 * needed. LateUpdate places an optional second reticle at secondRange along the same direction.
 */
using UnityEngine;

public class abilityReticle : MonoBehaviour
{
	public GameObject dotObject;

	GameObject[] dots;
	public int numDots = 50;
	public float dotDist = 10;
	public Vector2 parentDisp;

	public float dotScale = 1;

	public MonoBehaviour parent;

	public float secondRange = -1;
	Vector2 origin = Vector2.zero;
	/// <summary>
	/// The parking position for unused dots.
	/// </summary>
	Vector2 def = new Vector2(-10000, 00);

	public bool ricochet;
	public float mainRange = -1;
	public bool blockedByObstacles = true;
	public bool blockedByObstFireable = true;

	public Vector2 desiredPosition = Vector2.zero;
	public float speed = 50;
	float t;

	public float dotHeight = -75;

	/// <summary>
	/// The alpha of the dots. Note that this is multiplied with their fading
	/// to make them fade out in midair, so they can have less alpha.
	/// </summary>
	public float dotAlpha = .7f;

	/// <summary>
	/// A second reticle that tracks with the position of the other reticle, but at a given distance.
	/// </summary>
	public SpriteRenderer secondReticle;

	SpriteRenderer sr;
	void Start()
	{
		sr = GetComponent<SpriteRenderer>();
		parentDisp = Vector2.zero;
		// The pool size is fixed here from numDots.
		dots = new GameObject[numDots];
		for (int i = 0; i < numDots; i++)
		{
			dots[i] = Instantiate(dotObject);
			dots[i].transform.position = (def);
			dots[i].layer = gameObject.layer;
			dots[i].transform.parent = transform;
			dots[i].GetComponent<BlipPointer>().explicitDirection = true;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (parent != null && parent.gameObject.activeSelf)
		{
			DoUpdate();
		}
		else
		{
			EraseDots();
		}
		
	}
	void DoUpdate()
	{
		if (sr != null)
		{
			tools.SetAlpha(sr, dotAlpha);
		}
		if (secondReticle != null && secondRange > 0)
		{
			tools.SetAlpha(secondReticle, dotAlpha);
		}

		if (parent != null)
		{
			transform.right = (Vector2)(transform.position - parent.transform.position);
		}
		// A zero desiredPosition leaves the reticle where it is.
		if (desiredPosition != Vector2.zero)
		{
			// Projects the target to exactly FullRange from the parent and stores it back; for
			// example, parent (0,0), target (3,4) and range 20 give (12,16).
			desiredPosition = parent.transform.position + ((Vector3)desiredPosition - parent.transform.position).normalized * FullRange();
			if(blockedByObstacles)
			{
				LayerMask lm = abilityPrefabs.inst.justObstMask;
				if (blockedByObstFireable)
				{
					// With blockedByObstFireable set, the fuller mask is used so more obstacles
					// block; a hit moves the reticle to the contact point.
					lm = abilityPrefabs.inst.fullObstMask;
				}
				RaycastHit2D r2d = Physics2D.Linecast(parent.transform.position, desiredPosition, lm);
				if (r2d.collider == null)
				{
					transform.position = (desiredPosition);
				}
				else
				{
					transform.position = (r2d.point);
				}
			}
			else
			{
				transform.position = (desiredPosition);

			}
		}
		// The scroll phase of the dots, wrapping at dotDist so the pattern repeats every
		// dotDist/speed of unit.dt() time.
		t += unit.dt() * speed;
		if (t > dotDist)
		{
			t -= dotDist;
		}
		if (parent != null)
		{
			Vector2 sp = Vector2.MoveTowards(parent.transform.position + (Vector3)parentDisp, transform.position, t);
			int iter = 0;
			// Places a dot every dotDist, starting at the phase offset, until within 2 units of
			// the reticle or until the pool runs out.
			while ((sp - (Vector2)transform.position).magnitude > 2 && iter < dots.Length)
			{
				dots[iter].transform.position = new Vector3(sp.x, sp.y, dotHeight);
				dots[iter].GetComponent<BlipPointer>().direction = (Vector2)transform.position - (Vector2)parent.transform.position;
				Vector2 fromUnit = dots[iter].transform.position - parent.transform.position;
				float alpha = fromUnit.magnitude;
				Vector2 fromTarget = dots[iter].transform.position - transform.position;
				float fromTargetFloat = fromTarget.magnitude;
				fromTargetFloat -= 2; //Used to keep the dots from appearing right on top of the target.
				if (fromTargetFloat < alpha)
				{
					alpha = fromTargetFloat;
				}
				// Fades the dots near both ends: min(distance from unit, distance from target
				// minus 2)/5, capped at 1. Example: 3 from the unit and 20 from the target gives
				// 0.6, which times a dotAlpha of 0.7 is 0.42.
				alpha = alpha / 5;
				if (alpha > 1)
				{
					alpha = 1;
				}
				tools.SetAlpha(dots[iter].GetComponent<SpriteRenderer>(), alpha * dotAlpha);
				iter++;
				sp = Vector2.MoveTowards(sp, transform.position, dotDist);
			}
			for (int i = iter; i < numDots; i++)
			{
				dots[i].transform.position = (def);
			}
		}
		else
		{ 
			for (int i = 0; i < numDots; i++)
			{
				dots[i].transform.position = (def);
			}
		}
	}

	/// <summary>
	/// secondRange adds to the reach only when it is positive; -1 means there is no second range.
	/// </summary>
	public float FullRange()
	{
		if(secondRange > 0)
		{
			return mainRange + secondRange;
		}
		return mainRange;
	}
	void LateUpdate()
	{
		// secondReticle must be assigned whenever secondRange is not -1.
		if (secondRange != -1 && parent != null)
		{
			secondReticle.enabled = true;
			Vector2 disp = (Vector2)transform.position - (Vector2)parent.transform.position;
			secondReticle.transform.position = tools.RoundVector((Vector2)parent.transform.position + disp.normalized * secondRange, transform.position.z);
			secondReticle.transform.right = transform.right;
		}
		else if (secondReticle != null)
		{
			secondReticle.enabled = false;
		}

	}
	void EraseDots()
	{
		for (int i = 0; i < numDots; i++)
		{
			dots[i].transform.position = def;
		}
	}
}
