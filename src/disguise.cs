//Unit hits target and attempts to disguise themselves
using UnityEngine;
using System;

[System.Serializable]
public class disguise : ability
{
	/// <summary>
	/// Seconds of acceleration; because chargeSpeed is range / fullTimer, full speed held for this
	/// long covers exactly range.
	/// </summary>
	private float fullTimer = .15f;
	private float chargeSpeed = 300f;
	private float acceleration = 3500f;

	/// <summary>
	/// Offset from the unit's position where the blade starts; aiming and the ray tests cast from
	/// it.
	/// </summary>
	private Vector2 swordOrigin = new Vector2(0, 6);

	private bool hitYet;
	private unit hit;
	public Vector2 velocity;

	private float timer;

	private bool pressing;

	private float currentSpeed;

	private bool backstab;

	public disguise()
	{
		this.name = "Disguise";
		this.description = "Unit stabs in a direction, stealing the identity of an enemy or ally. Does not work on non-humans.";
	}

	protected override void _SetStats(man m)
	{
		this.totalCooldown = 2;
		this.canUseAuto = true;
		// Example: strength 6 and range stat 2 give damage 1 + 6/3 = 3, range 50 and chargeSpeed
		// 50 / .15 ≈ 333.
		this.damage = 1 + m.strength / 3;
		dmg_formulae = "%STR/2 + 1";
		this.range = 30f + m.range * 10f;
		this.rng_formulae = "%RNGx10 + 30";

		chargeSpeed = range / fullTimer;
		numHits = 1;
	}

	public override void Reset()
	{
		swordOrigin = new Vector2(0, 6);
		code = 4;
		hitYet = false;
		unstealths = false;

		hit = null;

		// Reset on each use so the acceleration window starts again.
		timer = fullTimer;

		smokeTimer = 0;

		autoRadius = 32f;

		noDamageTimer = 0f;
	}

	public override void AimUpdate()
	{
		Vector2 pos = UnityEngine.Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		SetReticle(0, 0, 0);

		// A cursor exactly on the unit gives no direction, so the reticle is moved far off to x =
		// -10000 instead.
		if (Vector2.Distance(pos, parent.truePos) > 0)
		{
			float distAllowed = chargeSpeed * fullTimer;
			if (reticle != null)
			{
				// The reticle marks where the charge would end: range units from the blade origin
				// toward the cursor, cut short at the first obstacle.
				Vector2 endPoint = parent.truePos + swordOrigin + (pos - (parent.truePos + swordOrigin)).normalized * distAllowed;
				RaycastHit2D obstHit = Physics2D.Linecast(parent.truePos + swordOrigin, endPoint, abilityPrefabs.inst.obstMask);
				if (obstHit.collider != null)
				{
					endPoint = obstHit.point;
				}
				reticle.transform.position = tools.RoundVector(endPoint, -80f);
			}

			if (unit.mouseClick && !uiCam.overlapGUI)
			{
				pressing = true;
			}

			// pressing is set just above, so any click outside the GUI finishes aiming that same
			// frame; a click over the GUI only clears pressing.
			if (unit.mouseClick && !uiCam.overlapGUI && pressing)
			{
				// velocity holds a unit direction; the speed is applied separately through
				// currentSpeed.
				velocity = (pos - (Vector2)parent.truePos).normalized;
				if (reticle != null)
				{
					reticle.transform.position = new Vector3(-10000, 0, 0);
				}
				FinishAiming();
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
				reticle.transform.position = new Vector3(-10000, 0, 0);
			}
		}
	}

	public override void StartAbility()
	{
		// Stealth is spent here: a stealthed start makes this charge a backstab, which adds damage
		// to the hit in RayTest.
		backstab = parent.stealthed;
		parent.stealthed = false;

		if (useAutoTrack && tracking != null)
		{
			unit un = tracking;
			if (un != null)
			{
				// Leads a tracked target by its per-second velocity (last step / fdt) times the
				// time to close the gap at chargeSpeed. E.g. 2 units per frame at fdt 1/60 is 120
				// units/s; a 100-unit gap at 333 units/s takes .3 s, so the aim point is 36 units
				// ahead.
				Vector2 predicted = un.truePos + (un.truePos - un.prevPos) / unit.fdt() * ((un.truePos - parent.truePos).magnitude / chargeSpeed);
				velocity = (predicted - parent.truePos).normalized;
			}
		}
		else
		{
			velocity = (clickPos - (Vector2)parent.truePos).normalized;
		}

		soundPlayer.PlaySound(25);

		// Facing follows the charge: up when y > 0, and left when x is 0 or negative.
		if (velocity.y > 0)
		{
			parent.facingUp = true;
			parent.drawer.currentState = 1;
		}
		else
		{
			parent.facingUp = false;
			parent.drawer.currentState = 0;
		}

		if (velocity.x > 0)
		{
			parent.facingLeft = false;
		}
		else
		{
			parent.facingLeft = true;
		}

		parent.drawer.SetDisplacement();
		parent.drawer.stopDisplacing = true;

		parent.drawer.animScale = 4;

		if (GetParentMan().currentWeapon != null)
		{
			SetSword();
		}

		// A unit that is already moving starts the charge from its move speed instead of from 0.
		if (parent.moving)
		{
			currentSpeed = parent.moveSpeed;
		}
		else
		{
			currentSpeed = 0;
		}
	}

	void SetSword()
	{
		parent.drawer.wep.transform.localScale = Vector3.one;
		parent.drawer.dontSetWeapon = true;
		Sprite s;
		// Picks a charge sprite by the dominant axis: index 0 right, 2 left, 1 up, 3 down; when
		// |x| equals |y| the vertical branch is taken.
		if (Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y))
		{
			if (velocity.x > 0)
			{
				s = abilityPrefabs.inst.chargeWeapons[0];
			}
			else
			{
				s = abilityPrefabs.inst.chargeWeapons[2];
			}
		}
		else
		{
			if (velocity.y > 0)
			{
				s = abilityPrefabs.inst.chargeWeapons[1];
			}
			else
			{
				s = abilityPrefabs.inst.chargeWeapons[3];
			}
		}
		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = s;
	}

	float smokeTimer;
	float stepTimer;
	float hitVelocity;

	float noDamageTimer;

	public override void ActUpdate()
	{
		if (hitYet)
		{
			Finish();
			return;
		}

		timer -= unit.fdt();

		// Accelerates at 3500 per second only during the first fullTimer seconds; from 0, a
		// chargeSpeed of 333 is reached in about .095 s.
		if (currentSpeed < chargeSpeed &&timer>0)
		{
			currentSpeed += unit.fdt() * acceleration;
		}

		if (currentSpeed > chargeSpeed)
		{
			currentSpeed = chargeSpeed;
		}

		if (currentSpeed > chargeSpeed *.65f)
		{
			parent.drawer.animScale = 2f;
		}
		else
		{
			parent.drawer.animScale = 1;
		}

		smokeTimer -= unit.fdt();
		if (smokeTimer < 0)
		{
			GameObject k = (GameObject)GameObject.Instantiate(abilityPrefabs.inst.kickSmoke);
			k.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle * 5 + parent.truePos, parent.truePos.y * .01f);
			smokeTimer = .05f;
		}

		stepTimer -= unit.fdt();
		if (stepTimer < 0)
		{
			soundPlayer.PlaySound(16);
			stepTimer = .16f;
		}

		// The ray test runs before the move, so a unit or wall ahead stops the charge before the
		// unit steps past it.
		if (RayTest(parent.truePos + new Vector2(0, 6)))
		{
			Finish();
			return;
		}


		parent.truePos += velocity * currentSpeed * unit.fdt();

		// After the timer runs out, the charge slows at the same 3500 per second and ends once
		// speed reaches 0 or less.
		if (timer <= 0)
		{
			currentSpeed -= unit.fdt() * acceleration;
			if (currentSpeed <= 0)
			{
				Finish();
			}
		}
	}

	bool RayTest(Vector2 origin)
	{
		// After a dodged hit, unit hits are ignored for 0.5 s, so the charge goes through the
		// dodging unit instead of hitting it again each frame; walls still stop it.
		if (noDamageTimer > 0)
		{
			noDamageTimer -= unit.fdt();
		}
		// Casts from the blade origin over this frame's travel plus 5 units, so anything within
		// the coming step is found before the move.
		RaycastHit2D[] hits = Physics2D.RaycastAll(parent.truePos + swordOrigin, velocity.normalized, currentSpeed * unit.fdt() + 5, abilityPrefabs.inst.obstHitboxMask);
		if (hits.Length > 0)
		{
			for (int i = 0; i < hits.Length; i++)
			{
				unit u = hits[i].collider.transform.parent.GetComponent<unit>();
				if (u != null && noDamageTimer > 0)
				{
					continue;
				}
				if (u != null && u != parent)
				{
					// Starts as dodged, so a unit the parent cannot attack is treated like a dodge
					// and the charge passes through it.
					unit.DamageReturn got = unit.DamageReturn.dodged;

					if (parent.CanAttack(u)) {
						if (backstab)
						{
							got = u.Damage(this, 1 + damage, parent);
						}
						else
						{
							got = u.Damage(this, 1, parent);
						}
					}
					// Runs for any other unit reached while noDamageTimer is not running, whatever
					// the damage result.
					parent.DisguiseSelf(u);
					if (got == unit.DamageReturn.damaged)
					{
						abilityPrefabs.SpawnHitEffect(1, u);
					}

					// Any result other than dodged ends the charge: the target is pushed 20 away,
					// and the charging unit bounces back 40 and up 70.
					if (got != unit.DamageReturn.dodged)
					{
						hitYet = true;
						hit = u;

						hit.AddKnockBackVelocity((hit.truePos - parent.truePos).normalized * 20);
						parent.AddKnockBackVelocity((parent.truePos - hit.truePos).normalized * 40);

						parent.AddKnockUpVelocity(70);

					}
					else
					{
						// Returning false lets the charge continue through the dodging unit.
						noDamageTimer = .5f;
						return false;
					}

					return true;
				}
				else if (u == null)
				{
					hitYet = true;

					parent.AddKnockBackVelocity((-velocity).normalized * 50);
					parent.AddKnockUpVelocity(70);

					return true;
				}
			}
		}

		return false;
	}

	public override void AIEvaluateChild(int queuePoint)
	{
		unit u;
		Vector2 v = aiTools.TargetForAbility(parent, queuePoint, out u, 5);

		if (u == null) return;

		// Re-targets at a later queue point to allow for the target's movement while the charge
		// travels. E.g. 100 units away, moveSpeed 40 and chargeSpeed 333 give round(4000 / 1666) =
		// 2, so the lookup uses queuePoint + 3.
		v = aiTools.TargetForAbility(parent, 1 + queuePoint + Mathf.RoundToInt((v - parent.GetCurrentDragPoint()).magnitude * u.moveSpeed / (5*chargeSpeed)), out u, 5);

		// Commits only if the aim point is nonzero, lies within 80% of the charge distance, and
		// has no obstacle on the line from 6 units above the drag point.
		if (v != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(), v) < chargeSpeed * fullTimer * .8f)
		{
			if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), v, abilityPrefabs.inst.obstMask).collider == null)
			{
				{
					parent.aimingPower = this;
					this.velocity = (v - parent.GetCurrentDragPoint()).normalized;
					// Uses up the remaining move budget when the AI commits to the charge.
					parent.spendingLeft = 0;
					FinishAiming();
				}
			}
		}
	}

	/// <summary>
	/// Undoes the drawer changes made by StartAbility and SetSword, and puts back the normal sprite
	/// for the current weapon type.
	/// </summary>
	void Finish()
	{
		parent.drawer.animScale = 1;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing = false;
		if (GetParentMan().currentWeapon != null)
		{
			parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetWeapon(false, false, GetParentMan().currentWeapon.wepType);
		}
	}
}
