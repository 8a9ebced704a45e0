/*
 * Blast ability: a gun that fires one slug in the aimed direction, which travels up to range
 * units. Reset attaches a weapon sprite to the unit's body. AimUpdate turns that sprite with the
 * mouse and shows a reticle at full range, cut short by obstacles; a click stores the direction
 * and finishes aiming. StartAbility fixes the direction from the tracked unit or from clickPos.
 * ActUpdate waits out timer, calls Fire to spawn the bullet and muzzle effect, then waits 0.5 s
 * more before ending the action.
 */
using UnityEngine;

[System.Serializable]
public class blast : ability
{
	bool pressing = false;

	SpriteRenderer sr;
	bool alreadyFired = false;

	float arrowVelocity = 600f;
	float arrowTimer = 5f;

	public Vector2 direction = Vector2.one;

	float timer = 1f;
	float fullTimer = 1f;

	/// <summary>
	/// Offset from the unit's position used as the start of line-of-sight checks, so walls are
	/// tested from 6 above the feet.
	/// </summary>
	Vector2 origin = new Vector2(0f, 6f);

	public blast()
	{
		code = 5;

		totalCooldown = 3;

		autoRadius = 64f;

		name = "Blast";
		description = "Unit fires a slug a short distance.";

		expendsMove = false;
		canUseAbilityAfterward = true;
		noMoveAfterCast = false;
		noMoveDuringCast = false;
	}

	public override void Reset()
	{
		firesOver = true;
		alreadyFired = false;
		// The sprite object is fetched only once and then reused; the reparenting below runs on
		// every Reset, so it follows drawBody when one is present.
		if (sr == null)
		{
			sr = spriteRef.GetSpriteObject ("spriteObject").GetComponent<SpriteRenderer> ();
			sr.transform.position = parent.transform.position + new Vector3(0f, 8f, 0f);
		}

		if (parent.drawer.drawBody != null)
		{
			sr.transform.parent = parent.drawer.drawBody;
		}
		else
		{
			sr.transform.parent = parent.transform;
		}

		sr.sprite = null;
		code = 5;
		autoRadius = 64f;
		// With fullTimer at zero, StartAbility starts the countdown at zero, so Fire runs on the
		// first ActUpdate in which time advances.
		fullTimer = 0f;

	}

	protected override void _SetStats(man m)
	{
		// Range grows by 16 per point of m.range, so 3 gives 50 + 48 = 98. Damage halves strength
		// with integer division, so strength 5 gives 2 + 2 = 4.
		range = 50f + m.range * 16;

		name = "Blast";

		damage = 2 + m.strength / 2;
		expendsMove = false;
		canUseAbilityAfterward = true;
		canUseAuto = false;
		noMoveAfterCast = false;

		description = "Unit fires a slug a short distance.";
	}

	public override void AimUpdate()
	{
		SetWeaponSprite(null);
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mousePos - parent.truePos));

		SetReticle (0, 0f, 0);

		if (Vector2.Distance(mousePos, parent.truePos) > 0f)
		{

			// The reticle sits at full range in the mouse's direction rather than at the mouse,
			// unless an obstacle stops the line first.
			float dist = range;

			if (reticle != null)
			{
				Vector2 target = parent.truePos + (mousePos - parent.truePos).normalized * dist;
				RaycastHit2D hit = Physics2D.Linecast(parent.truePos + origin, target, (int)abilityPrefabs.inst.justObstMask);
				if (hit.collider != null) target = hit.point;
				reticle.transform.position = tools.RoundVector(target, -80f);
			}
				
			// A click sets pressing, which lets the next test pass on the same frame, so one click
			// commits the shot; a click over the GUI clears pressing instead.
			if (unit.mouseClick && !uiCam.overlapGUI)
			{
				pressing = true;
			}

			if (unit.mouseClick && !uiCam.overlapGUI && pressing)
			{
				direction = (mousePos - parent.truePos).normalized;

				if (reticle != null)
				{
					reticle.transform.position = new Vector3(-10000f, 0f, 0f);
				}

				ResetWeaponSprite();

				FinishAiming();

				sr.sprite = null;

				pressing = false;
			}
			else if (unit.mouseClick)
			{
				pressing = false;
			}
		}
		else
		{
			if (reticle != null)
			{
				reticle.transform.position = new Vector3(-10000f, 0f, 0f);
			}
		}

		// Aiming above the unit sets facingUp and puts the sprite at local z 1, while aiming below
		// puts it at -1, which places the sprite on the other side of the body in depth.
		if (mousePos.y > parent.truePos.y)
		{
			sr.transform.localPosition = new Vector3(0f, -1f, 1f);
			parent.facingUp = true;
		}
		else
		{
			sr.transform.localPosition = new Vector3(0f, -1f, -1f);
			parent.facingUp = false;
		}

	}

	public override void ActUpdate()
	{
		if (!alreadyFired)
		{
			timer -= unit.fdt();

			if (timer < 0f)
			{
				Fire();
				// After the shot, the second branch counts this 0.5 s down before ending the
				// action and restoring the weapon sprite.
				timer = 0.5f;
			}
		}
		else
		{
			timer -= unit.fdt();
			if (timer < 0f)
			{
				sr.sprite = null;
				parent.FinishActAbility(false);
				ResetWeaponSprite();
			}
		}
	}

	public override void StartAbility()
	{
		alreadyFired = false;
		// With auto-tracking the shot points at the tracked unit's current position; otherwise it
		// points at clickPos, which the AI also fills in.
		if (useAutoTrack && tracking != null)
		{
			unit trackWhat = tracking;

			if (trackWhat != null)
			{
				Vector2 target;

				if (trackWhat.queuePoints > 2 && trackWhat.currentPoint < trackWhat.queuePoints)
				{
					target = trackWhat.truePos;
				}
				else
				{
					target = trackWhat.truePos;
				}
				direction = (target - parent.truePos).normalized;
			}
		}
		else
		{
			direction = (clickPos - parent.truePos).normalized;
		}
		SetWeaponSprite(null);

		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction));

		timer = fullTimer;

		// The sprite's local height depends on its parent: 6 when it hangs directly under the
		// unit's transform, -1 when it hangs under drawBody.
		float dist = -1f;

		//preview mode places the mesh lower
		if (sr.transform.parent.GetComponent<unit>() != null)
		{
			dist = 6f;
		}

		if (direction.y > 0f)
		{
			sr.transform.localPosition = new Vector3(0f, dist, 1f);
			parent.facingUp = true;
		}
		else
		{
			sr.transform.localPosition = new Vector3(0f, dist, -1f);
			parent.facingUp = false;
		}
	}

	void Fire()
	{
		alreadyFired = true;
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);
		GameObject newArrow = GameObject.Instantiate(Resources.Load("blastBullet")) as GameObject;

		// The bullet takes its speed (600 along direction), start position, team, damage, owner
		// and tracking target from this ability; rangeOut is set to range after OverrideStart.
		newArrow.GetComponent<arrow>().velocity = direction * arrowVelocity;
		newArrow.GetComponent<arrow>().truePos = parent.truePos;
		newArrow.GetComponent<arrow>().team = parent.team;
		newArrow.GetComponent<arrow>().damage = damage;
		newArrow.GetComponent<arrow>().parent = parent;
		newArrow.GetComponent<arrow>().tracking = tracking;

		soundPlayer.PlayFromResources("sounds/gunshot");

		GameObject fireEffect = GameObject.Instantiate(Resources.Load("blastFire")) as GameObject;
		// Uses drawer.drawBody, or the unit's transform when there is none, like Reset.
		fireEffect.transform.position = (parent.drawer.drawBody != null ? parent.drawer.drawBody.position : parent.transform.position) + (Vector3)direction.normalized * 3f;
		// The muzzle effect sits 3 units ahead of the body with its forward axis along the shot.
		fireEffect.transform.forward = direction;

		newArrow.GetComponent<arrow>().OverrideStart();
		newArrow.GetComponent<arrow>().radiusForCollision = 3f;
		newArrow.GetComponent<arrow>().rangeOut = range;
	}

	public override void AIEvaluateChild(int queuePoint)
	{
		unit u = aiTools.FindClosestEnemy(parent, 500f, false);
		if (u == null) {return;}
		if (u != null)
		{
			// The AI reach test uses range, the distance the slug travels before it stops.
			if (Vector2.Distance(parent.GetCurrentDragPoint(), u.GetHome()) < range)
			{
				if (Physics2D.Linecast(parent.GetCurrentDragPoint() + origin, u.GetHome(), (int)abilityPrefabs.inst.justObstMask).collider == null)
				{
					parent.aimingPower = this;
					// Both direction and clickPos are set from the enemy's home, because
					// StartAbility recomputes direction from clickPos when it is not tracking.
					direction = (u.GetHome() - parent.GetCurrentDragPoint()).normalized;
					clickPos = u.GetHome();
					parent.spendingLeft = 0f;
					FinishAiming();
				}
			}
		}

	}
}
