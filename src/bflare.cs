/*
 * Flare ability: while aiming, a reticle follows the mouse at a clamped distance from the unit and
 * stops at the first obstacle, and a click stores that point in targetPos. StartAbility launches a
 * vial object toward targetPos on an arc. Its ground speed is chosen so that it comes down near
 * the target. ActUpdate steps that arc each frame until the vial lands, then places the flare
 * object there and ends the action. For the AI, the ability either aims at the closest enemy in
 * reach or moves toward the commander's heal target.
 */
using UnityEngine;

[System.Serializable]
public class bflare : ability
{
	bool hit = false; //ends up always being false

	public Vector2 targetPos;
	float minDist;
	Vector2 vialVelocity;
	float vialY;
	float vialYVelocity;

	SpriteRenderer vial;
	SpriteRenderer vialShadow;
	Vector2 vialPos;
	
	/// <summary>
	/// Both the constructor and Reset set this to 24, so the 32 here is overwritten before any
	/// aiming.
	/// </summary>
	float radius = 32f;
	float maxDist = 300f;
	/// <summary>
	/// Initial upward speed of the vial's height; together with knockUpGravity it fixes the flight
	/// time used in StartAbility.
	/// </summary>
	float jumpVelocity = 200f;
	unit wantToHeal;

	public bflare()
	{
		code = 13;

		totalCooldown = 2;
		radius = 24f;

		name = "Flare";
		description = "Unit illuminates an\narea until the end of\n the next turn.";
	}

	public float Range()
	{
		return maxDist;
	}

	public override void Reset()
	{
		firesOver = true;
		hit = false;
		code = 13;
		totalCooldown = 2;
		radius = 24f;
		autoRadius = 64f;
		canUseAuto = false;
		isHeal = true;
	}

	protected override void _CancelAim()
	{
		if (reticle != null)
		{
			reticle.gameObject.SetActive(false);
			// Parks the reticle far outside the play area so it drops out of view.
			reticle.transform.position = new Vector3(-10000f, 0f, 0f);
			reticle.GetComponent<radialReticle>().parent = null;
			reticle.GetComponent<radialReticle>().radius = radius;
		}
	}

	public override void AimUpdate()
	{
		if (reticle != null) reticle.gameObject.SetActive(true);

		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

		SetReticle (1, radius, 0);

		// A zero distance leaves no direction to normalize, so the reticle is only placed when the
		// mouse is away from the unit.
		if (Vector2.Distance(mousePos, parent.truePos) > 0f)
		{
			float dist = Vector2.Distance(mousePos, parent.truePos);
			// Clamps the aim distance to minDist..maxDist; with maxDist 300, a mouse 450 away puts
			// the reticle 300 away along the same direction.
			if (dist > maxDist) dist = maxDist;
			if (dist < minDist) dist = minDist;

			if (reticle != null)
			{
				reticle.transform.position = tools.RoundVector(parent.truePos + (mousePos - parent.truePos).normalized * dist, -80f);
				reticle.GetComponent<radialReticle>().parent = parent;
				reticle.GetComponent<radialReticle>().radius = radius;
			}

			if (reticle != null)
			{
				Vector2 target = parent.truePos + (mousePos - parent.truePos).normalized * dist;
				// The reticle is then pulled back to where the line from the unit first meets an
				// obstacle, and a click copies this clipped position into targetPos.
				RaycastHit2D hit = Physics2D.Linecast(parent.truePos, target, (int)abilityPrefabs.inst.justObstMask);
				if (hit.collider != null) target = hit.point;
				reticle.transform.position = tools.RoundVector(target, -80f);
				reticle.GetComponent<radialReticle>().parent = parent;
			}
			if (unit.mouseClick && !uiCam.overlapGUI)
			{
				targetPos = reticle.transform.position;

				//replaces end turn button;
				if (reticle != null)
				{
					reticle.transform.position = new Vector3(-10000f, 0f, 0f);
					reticle.GetComponent<radialReticle>().parent = null;
				}
				FinishAiming();
			}
		}
		else
		{
			if (reticle != null)
			{
				reticle.transform.position = new Vector3(-10000f, 0f, 0f);
			}
		}
	}

	public override void StartAbility()
	{
		float g = parent.status.knockUpGravity;
		// Flight time of a launch at jumpVelocity that falls back to its start height, since rise
		// and fall each take v/g. If knockUpGravity were 800, e would be 2*200/800 = 0.5 s, and a
		// target 100 away would give a ground speed of 200.
		float e = jumpVelocity * 2f / g;

		float spd = Vector2.Distance(targetPos, parent.truePos) / e;

		vial = (GameObject.Instantiate(Resources.Load("bflareObj"), parent.truePos, Quaternion.identity) as GameObject).GetComponent<SpriteRenderer>();

		vialVelocity = -(parent.truePos - targetPos).normalized * spd;

		vialYVelocity = jumpVelocity;
		vialPos = parent.truePos;
		// The vial starts 7 above the ground and lands at 1, so the flight lasts close to the time
		// computed above.
		vialY = 7f;
		soundPlayer.PlayFromResources("bowFire", 1f, 1f);
	}

	public override void ActUpdate()
	{
		// Ground position and height are integrated separately: the height slows and falls under
		// gravity while the ground motion stays constant.
		vialPos += vialVelocity * unit.fdt();
		vialYVelocity -= parent.status.knockUpGravity * unit.fdt();
		vialY += vialYVelocity * unit.fdt();

		// Drawn at ground position plus height, with depth taken from the ground y so the arc does
		// not change its sorting.
		vial.transform.position = tools.RoundVector(vialPos + new Vector2(0f, vialY), 0.01f * vialPos.y);

		// The landing point is the vial's ground position, and the flare object is placed there.
		if (vialY <= 1f)
		{
			GameObject newFlarePlace = (GameObject.Instantiate(Resources.Load("flare")) as GameObject);
			soundPlayer.PlayFromResources("felinaWoosh", 1f, 1f);
			newFlarePlace.transform.position = vialPos;
			GameObject.Destroy(vial);
			parent.FinishActAbility(false);
		}
	}

	public override void AIEvaluateChild(int queuePoint)
	{
		unit u = aiTools.FindClosestEnemy(parent, 500f, false);

		if (u != null)
		{
			// The AI only fires within 90% of maxDist (270 with the default 300), measured from
			// the spot the unit is dragged to, and it needs a clear line from 6 above that spot to
			// the enemy's home.
			if (Vector2.Distance(parent.GetCurrentDragPoint(), u.GetHome()) < maxDist * 0.9f)
			{
				if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0f, 6f), u.GetHome(), (int)abilityPrefabs.inst.justObstMask).collider == null)
				{
					float checkSize = 8f;
					Vector2 aimSize = new Vector2(checkSize, checkSize);

					// It also requires the 16 by 16 box around the drag point to be free of
					// obstacles.
					if (Physics2D.OverlapArea(parent.GetCurrentDragPoint() - aimSize, parent.GetCurrentDragPoint() + aimSize, (int)abilityPrefabs.inst.justObstMask) == null)
					{
						parent.aimingPower = this;
						targetPos = u.GetHome();
						parent.spendingLeft = 0f;
						FinishAiming();
					}
				}
			}
		}

	}

	public override Vector2 AIDesiredPosition()
	{
		Debug.Log(name);
		wantToHeal = null;
		if (parent.commander == null)
		{
			return Vector2.zero;
		}

		// Returns the home of the commander's heal target, or the zero vector when there is no
		// commander or no target; wantToHeal is cleared first on each call.
		unit u = parent.commander.FindHealTarget(parent);

		if (u != null)
		{
			return u.GetHome();
		}
		else
		{
			return Vector2.zero;
		}
	}

}
