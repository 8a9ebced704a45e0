/*
 * Blink ability: a guard that, while active, dodges the next hit from an attacker, stealths the
 * unit and dashes toward clickPos. StartAbility opens the guard window for fullTimer seconds and
 * shows the aura. OnDamage closes the window, sets stealth and calls StartMove, after which
 * ActUpdate runs MoveUpdate. MoveUpdate accelerates, cruises and brakes along velocity, with smoke
 * puffs and step sounds. RayTest stops the dash with knockback when an obstacle lies within one
 * frame's travel.
 */
using UnityEngine;

[System.Serializable]
public class blink : ability
{
	float timer= 7f;
	/// <summary>
	/// Length of the guard window in seconds; a dodge restarts it.
	/// </summary>
	float fullTimer = 15f;

	float moveTimer;
	/// <summary>
	/// Powered phase of the dash: speed rises toward chargeSpeed only while moveTimer is positive,
	/// then falls at the same acceleration.
	/// </summary>
	float moveFullTimer = 0.2f;

	float sweetTimer;
	float sweetFullTimer = 1f;

	SpriteRenderer sr;
	bool alreadyFired = false;

	SpriteRenderer aura;

	bool acting = false;

	float currentSpeed;

	float knockBackVelocity = 50f;
	float knockUpVelocity = 20f;

	float chargeSpeed = 400f;
	/// <summary>
	/// At 3500 per second squared, reaching 400 takes about 0.11 s. From rest, the dash covers
	/// roughly 23 units speeding up, 34 cruising until 0.2 s and 23 braking, about 80 in all, which
	/// matches the reticle distance of chargeSpeed * moveFullTimer.
	/// </summary>
	float acceleration = 3500f;

	bool pressing= false;

	Vector2 velocity;

	bool hitYet = false;

	bool moving = false;

	float smokeTimer;
	float stepTimer;

	public blink()
	{
		totalCooldown = 3;
		name = "Blink";
		description = "Unit evades next\nattack, and stealths.";
	}

	protected override void _SetStats(man m)
	{
		guard = true;
		totalCooldown = 3;
		canUseAuto = false;
		noMoveAfterCast = false;
	}

	public override void Reset()
	{
		moveTimer = moveFullTimer;
		ignoreForContinue = true;
		acting = false;
		alreadyFired = false;
		pressing = false;
		moving = false;
		hitYet = false;
		if (sr == null)
		{
			// The reticle sprite and the aura are created once and kept; both are hidden at the
			// end of every Reset.
			sr = GameObject.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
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

		if (aura == null)
		{
			aura = GameObject.Instantiate(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
			if (parent.drawer.drawBody != null)
			{
				aura.transform.parent = parent.drawer.drawBody;
			}
			else
			{
				aura.transform.parent = parent.transform;
			}
			aura.transform.localPosition = new Vector3(0f, 6f, 0f);
		}



		sr.GetComponent<Renderer>().enabled = false;
		aura.GetComponent<Renderer>().enabled = false;
	}

	protected override void _CancelAim()

	{
		sr.GetComponent<Renderer>().enabled = false;

		SetReticle (0, 0f, 0);
	}

	public override void AimUpdate()
	{
		sr.GetComponent<Renderer>().enabled = true;

		// A click finishes aiming at once and hides the sprite; the preview below still runs on
		// this frame.
		if (unit.mouseClick && !uiCam.overlapGUI)
		{
			FinishAiming();
			sr.GetComponent<Renderer>().enabled = false;
		}

		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

		SetReticle (0, 0f, 0);
		if (Vector2.Distance(mousePos, parent.truePos) > 0f)
		{
			// The preview distance is 400 * 0.2 = 80, cut short where the line meets an obstacle
			// on obstMask.
			float dist = chargeSpeed * moveFullTimer;

			if (reticle != null)
			{
				Vector2 target = parent.truePos + (mousePos - parent.truePos).normalized * dist;
				RaycastHit2D hit = Physics2D.Linecast(parent.truePos, target, (int)abilityPrefabs.inst.obstMask);
				if (hit.collider != null) target = hit.point;
				reticle.transform.position = tools.RoundVector(target, -80f);
			}

			if (unit.mouseClick && !uiCam.overlapGUI)
			{
				pressing = true;
			}
		}
	}

	public void StartMove()
	{
		// The dash direction is the unit vector toward clickPos; facing and drawer state follow
		// its sign on each axis.
		velocity = (clickPos - parent.truePos).normalized;
		moveTimer = moveFullTimer;
		soundPlayer.PlaySound(33);
		if (velocity.y > 0f)
		{
			parent.facingUp = true;
			parent.drawer.currentState = 1;
		}
		else
		{
			parent.facingUp = false;
			parent.drawer.currentState = 0;
		}
		if (velocity.x > 0f)
		{
			parent.facingLeft = false;
		}
		else
		{
			parent.facingLeft = true;
		}


		parent.drawer.SetDisplacement();
		// The drawer stops displacing and crouches while the dash runs; Finish restores
		// stopDisplacing and Stop ends the crouch.
		parent.drawer.stopDisplacing = true;
		parent.drawer.animScale = 4f;
		moving = true;
		parent.drawer.crouched = true;
	}

	public override void StartAbility()
	{
		acting = true;
		timer = fullTimer;
		sweetTimer = sweetFullTimer;
		aura.GetComponent<Renderer>().enabled = true;
	}

	public override void ActUpdate()
	{
		if (moving)
		{
			MoveUpdate();
		}
		else
		{
			// While not dashing, the guard window runs down and ends the action once it passes
			// zero.
			timer -= unit.fdt();
			sweetTimer -= unit.fdt();

			if (timer < 0f)
			{
				timer = 0f;
				acting = false;
				aura.GetComponent<Renderer>().enabled = false;



				parent.FinishActAbility(false);
			}
		}
	}

	public void MoveUpdate()
	{
		// A hit on an earlier frame ends the dash before any further movement.
		if (hitYet)
		{
			Finish();
		}
		else
		{
		moveTimer -= unit.fdt();

		if (currentSpeed < chargeSpeed && moveTimer > 0f)
		{
			currentSpeed += unit.fdt() * acceleration;
		}

		if (currentSpeed > chargeSpeed)
		{
			currentSpeed = chargeSpeed;
		}

		// The animation plays at double rate above 65% of chargeSpeed, which is 260.
		if (currentSpeed > chargeSpeed * 0.65f)
		{
			parent.drawer.animScale = 2f;
		}
		else
		{
			parent.drawer.animScale = 1f;
		}

			smokeTimer -= unit.fdt();

			if (smokeTimer < 0f)
			{
				GameObject smokePuff = GameObject.Instantiate(abilityPrefabs.inst.kickSmoke);
				smokePuff.transform.position = tools.RoundVector(Random.insideUnitCircle * 5f + parent.truePos, parent.truePos.y * 0.01f);
				smokeTimer = 0.05f;
			}

			stepTimer -= unit.fdt();
			if (stepTimer < 0f)
			{
				soundPlayer.PlaySound(16);
				stepTimer = 0.16f;
			}

		// The move is tested before it is applied, so the unit stops short of the obstacle instead
		// of entering it.
		if (RayTest(parent.truePos + new Vector2(0f, 6f)))
		{
			Finish();
		}
		else
		{
			parent.truePos += velocity * currentSpeed * unit.fdt();


			if (moveTimer <= 0f)
		{
			currentSpeed -= unit.fdt() * acceleration;
			if (currentSpeed <= 0f)
			{
				Finish();
			}
		}
		}
		}
			
	}

	bool RayTest(Vector2 origin)
	{
		RaycastHit2D[] hits;
		// Casts from the unit's position along the dash for one frame's travel plus 5 units; at
		// speed 400 and 1/60 s, that is about 11.7 units. Any hit bounces the unit back 50
		// opposite the dash and up 20 * 3.5 = 70.
		hits = Physics2D.RaycastAll(parent.truePos, velocity.normalized, currentSpeed * unit.fdt() + 5f, (int)abilityPrefabs.inst.obstMask);
		if (hits.Length > 0)
		{
			for (int i = 0; i < hits.Length; i++)
			{
				//terrain hit
				hitYet = true;

				parent.AddKnockBackVelocity((-velocity).normalized * knockBackVelocity);
				parent.AddKnockUpVelocity(knockUpVelocity * 3.5f);

				return true;
			}
		}
		return false;


	}

	void Finish()
	{
		parent.drawer.animScale = 1f;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing = false;
	}

	public override void Stop()
	{
		// Zeroes the guard timer, hides the aura and ends the crouch that StartMove set.
		timer = 0f;
		aura.GetComponent<Renderer>().enabled = false;
		parent.drawer.crouched = false;
	}

	override protected unit.DamageReturn OnDamage(int dmg, unit attacker)
	{
		if (!acting)
		{
			// Outside the guard window, hits are dodged while moveTimer is positive, which covers
			// the dash's powered phase; Reset also sets it to 0.2.
			if (moveTimer > 0f)
			{
				return unit.DamageReturn.dodged;
			}
			else
			{
				return unit.DamageReturn.damaged;
			}
		}
		else
		{
			// Hits without an attacker get through and leave the guard open.
			if (attacker == null)
			{
				return unit.DamageReturn.damaged;
			}
			// A real attack closes the guard, adds two turns of stealth, restarts timer and starts
			// the dash, and the hit itself is dodged.
			acting = false;
			aura.GetComponent<Renderer>().enabled = false;
			GameObject newSlash = (GameObject.Instantiate(Resources.Load("sneakSmoke")) as GameObject);
			newSlash.transform.position = parent.drawer.drawBody.position + new Vector3(0f, 4f, 0f);
			soundPlayer.PlayFromResources("sounds/sneak");
			parent.stealthed = true;
			timer = fullTimer;
			parent.turnsToUnstealth+=2;
			StartMove();
			return unit.DamageReturn.dodged;
		}

	}
}
