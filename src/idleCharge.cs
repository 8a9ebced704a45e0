/*
 * Performs a hop-then-charge attack. Aiming or the AI fixes a direction in velocity, and
 * StartAbility turns the unit, swaps in a directional weapon sprite and seeds the hop arc.
 * ActUpdate plays the hop by animating the drawn body's height. It then accelerates the unit along
 * the direction, optionally steering toward a tracked unit, and checks ahead through RayTest each
 * frame. Striking a unit or an obstacle switches to BounceUpdate until the unit lands, and Finish
 * ends the act. Without a hit, the charge slows to a stop once its timer runs out.
 */
using UnityEngine;

[System.Serializable]
public class idleCharge : ability
{
	bool hitYet = false;
	Vector2 swordOrigin = new Vector2(0, 6);
	unit hit;
	float chargeSpeed = 100f;
	public Vector2 velocity;
	float timer = 0f;
	bool pressing = false;
	float currentSpeed = 0f;
	float acceleration = 550f;
	float noDamageTimer = 0f;
	Vector2 originalDirection = Vector2.zero;
	Vector2 moveDir = Vector2.zero;
	/// <summary>
	/// fullTimer is the length of the charge phase in seconds; with chargeSpeed 100 it gives the
	/// 100-unit reach used by range, the reticle and the AI.
	/// </summary>
	float fullTimer = 1f;

	float drawBodyBaseVelocity = 90;
	float drawBodyBaseHeight;
	float drawBodyHeight;
	float drawBodyVelocity;
	float drawBodyAcceleration;
	float hopLength = 0.3f;

	float smokeTimer = 0f;
	float stepTimer = 0f;
	bool b;
	public float hitVelocity;
	public idleCharge()
	{
		code = 1;
		totalCooldown = 1;
		name = "Charge";
		description = "Unit hops, then \ncharges in a line.";
		noMoveAfterCast = false;
	}
	public override void Reset()
	{
		swordOrigin = new Vector2(0, 6);
		code = 1;
		totalCooldown = 1;
		name = "Charge";

		hitYet = false;
		hit = null;
		// The timer counts down both phases: starting from 1.3, the first 0.3 s is the hop and the
		// remaining second is the charge.
		timer = fullTimer + hopLength;
		smokeTimer = 0f;
		autoRadius = 48f;
		range = chargeSpeed * fullTimer;
		noMoveAfterCast = false;
		damage = GetParentMan ().strength;
		description = "Unit hops, then \ncharges in a line.";
	}

	public override void AimUpdate()
	{
		Vector2 mp = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
		SetReticle (0, 0, 0);
		if (Vector2.Distance (mp, parent.truePos) > 0) {
			float chargeDist = chargeSpeed * fullTimer;
			if (reticle != null) {
				Vector2 reticlePos = parent.truePos + swordOrigin;
				Vector2 direction = (mp - (parent.truePos + swordOrigin));
				// The reticle is placed chargeSpeed*fullTimer from the sword origin toward the
				// mouse, and is pulled back to the first obstacle the line meets.
				reticlePos += direction.normalized * chargeDist;


				RaycastHit2D hit = Physics2D.Linecast (parent.truePos + swordOrigin, reticlePos, (int)abilityPrefabs.inst.obstMask);
				if (hit.collider != null) {
					reticlePos = hit.point;
				}

				reticle.transform.position = tools.RoundVector (reticlePos, -80);
			}
			if (unit.mouseClick && !uiCam.overlapGUI) {
				pressing = true;
			}
			if (unit.mouseClick && !uiCam.overlapGUI && pressing) {//full click
				// A click outside the GUI stores the aim direction and ends aiming; a click over
				// the GUI only clears pressing.
				velocity = (mp - parent.truePos).normalized;

				FinishAiming ();
				pressing = false;
			} else if (unit.mouseClick) {
				pressing = false;
			}
		} else {
			if (reticle != null) {
				reticle.transform.position = new Vector3 (-10000, 0, 0);
			}
		}

	}
	public override void StartAbility()
	{
		b = false;


		// An auto-tracked target sets the direction toward its current position. That direction is
		// saved as originalDirection, the reference for later steering limits.
		if (useAutoTrack && tracking != null) {
			unit t = tracking;
			tracking = t;
			if (t != null) {
				Vector2 pos;
				if (t.queuePoints > 2 && t.currentPoint < t.queuePoints) {
					pos = t.truePos;
				} else {
					pos = t.truePos;
				}
				velocity = (pos - parent.truePos).normalized;
				originalDirection = velocity.normalized;

				if (t.status.knockedUp && t.status.knockUpVelocity < 0) {
					Vector3 v = t.GetDrawBody ().localPosition;
					if (v.y < 15f) {
						pos = t.truePos;
					}
				}
			}
		} else {
			velocity = (clickPos - parent.truePos).normalized;
		}

		// Facing follows the signs of the direction: a zero y counts as facing down and a zero x
		// as facing left.
		if (velocity.y > 0) {
			parent.facingUp = true;
			parent.drawer.currentState = 1;
		} else {
			parent.facingUp = false;
			parent.drawer.currentState = 0;
		}
		if (velocity.x > 0) {
			parent.facingLeft = false;
		} else {
			parent.facingLeft = true;
		}
		parent.drawer.SetDisplacement ();
		parent.drawer.animScale = 4f;

		if (GetParentMan ().currentWeapon != null) {
			SetSword ();
		}
		drawBodyBaseHeight = parent.drawer.drawBody.localPosition.y;
		drawBodyHeight = drawBodyBaseHeight;
		drawBodyVelocity = drawBodyBaseVelocity;
		// The hop is a symmetric arc. It starts upward at 90 with acceleration -90*(2/0.3) = -600,
		// so after 0.3 s the velocity is -90 and the body is back near its base height as the
		// charge begins.
		drawBodyAcceleration = -drawBodyVelocity * (2 / hopLength);

		if (parent.moving) {
			currentSpeed = parent.moveSpeed;
		} else {
			currentSpeed = 0;
		}
	}
	void SetSword()
	{

		parent.drawer.wep.transform.localScale = Vector3.one;
		parent.drawer.dontSetWeapon = true;
		Sprite s;
		// The dominant axis picks the sprite: index 0 is right, 2 left, 1 up and 3 down. Equal
		// magnitudes take the vertical branch.
		if (Mathf.Abs (velocity.x) > Mathf.Abs (velocity.y)) {
			if (velocity.x > 0) {
				s = abilityPrefabs.inst.chargeWeapons[0];
			} else {
				s = abilityPrefabs.inst.chargeWeapons[2];
			}
		} else {
			if (velocity.y > 0) {
				s = abilityPrefabs.inst.chargeWeapons[1];
			} else {
				s = abilityPrefabs.inst.chargeWeapons[3];
			}
		}
		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = s;
	}

	public override void ActUpdate()
	{
		if (hitYet) {
			BounceUpdate ();
		} else {
			timer -= unit.fdt ();
			if (timer < fullTimer) {
				if (!b) {
					b = true;
				}
				drawBodyHeight = drawBodyBaseHeight;
				// Speed rises at 550 per second only while the charge timer runs, so from rest it
				// reaches the 100 cap in about 0.18 s.
				if (currentSpeed < chargeSpeed && timer > 0f) {
					currentSpeed += unit.fdt () * acceleration;
				}
				if (currentSpeed > chargeSpeed) {
					currentSpeed = chargeSpeed;
				}
				if (currentSpeed > chargeSpeed * 0.65f) {
					parent.drawer.animScale = 2f;
				} else {
					parent.drawer.animScale = 1f;
				}
				smokeTimer -= unit.fdt ();
				if (smokeTimer < 0) {
					GameObject r = GameObject.Instantiate (abilityPrefabs.inst.kickSmoke);
					r.transform.position = tools.RoundVector (Random.insideUnitCircle * 5 + parent.truePos, parent.truePos.y * 0.01f);
					smokeTimer = 0.05f;
				}
				stepTimer -= unit.fdt ();
				if (stepTimer < 0) {
					soundPlayer.PlaySound (16);
					stepTimer = 0.16f;
				}

				Vector2 dir = velocity;
				if (tracking != null) {
					dir = (tracking.truePos - parent.truePos).normalized;
					// Steering toward the tracked unit is dropped for good once its bearing strays
					// more than 45 degrees from the original direction or past ninety. The charge
					// then falls back to its fixed direction.
					if (tools.GetAngleRadians (dir, originalDirection) > Mathf.PI / 4 || tools.AngleOverNinety (dir, originalDirection)) {
						tracking = null;
						dir = velocity;
					}
				}

				moveDir = dir;
				if (RayTest (parent.truePos + new Vector2(0, 6))) {
					Finish ();
					return;
				}

				parent.truePos += dir.normalized * currentSpeed * unit.fdt ();

				// After the timer ends, the unit decelerates at the same 550 per second and
				// finishes when its speed reaches zero.
				if (timer <= 0) {
					currentSpeed -= unit.fdt () * acceleration;
					if (currentSpeed <= 0f) {
						Finish ();
					}
				}
			} else {
				drawBodyVelocity += drawBodyAcceleration * unit.fdt ();
				drawBodyHeight += drawBodyVelocity * unit.fdt ();
			}
			parent.drawer.drawBodyHeight = drawBodyHeight;
		}

	}
	bool RayTest(Vector2 origin)
	{
		if (noDamageTimer > 0) {
			noDamageTimer -= unit.fdt ();
		}
		// The ray runs from the sword origin along this frame's move plus 5 units, so it reaches
		// whatever the unit is about to pass.
		RaycastHit2D[] rr = Physics2D.RaycastAll (parent.truePos + swordOrigin, moveDir.normalized, currentSpeed * unit.fdt () + 5, (int)abilityPrefabs.inst.obstHitboxMask);
		if (rr.Length > 0) {

			for (int i = 0; i < rr.Length; i++) {

				if (rr [i].collider == null || rr [i].collider.transform.parent == null) {
					continue;
				}
				unit u = rr [i].collider.transform.parent.GetComponent<unit> ();
				if (u != null && noDamageTimer > 0) {
					continue;
				}
				// Targets other than parent.onlyAggro are skipped. A unit the parent cannot attack
				// matches no branch, so the loop moves to the next ray hit.
				if (u != null && parent.CanAttack (u)) {
					if (parent.onlyAggro != null && parent.onlyAggro != u) {
						continue;
					}
					unit.DamageReturn s = u.Damage (this, damage, parent, new Vector2());
					if (s == unit.DamageReturn.hit) {
						abilityPrefabs.SpawnHitEffect (1, u);
					}
					if (s != unit.DamageReturn.dodged) {
						hitYet = true;
						hit = u;
						drawBodyHeight = drawBodyBaseHeight;

						if (u.status != null) {
							u.AddKnockBackVelocity ((hit.truePos - parent.truePos).normalized * 20);
						}

						// A strike that is not dodged bounces the charger back at 40 and up at 70,
						// while the target is pushed away at 20.
						parent.AddKnockBackVelocity ((parent.truePos - hit.truePos).normalized * 40);
						parent.AddKnockUpVelocity (70);
					} else {
						// A dodge pauses unit hit checks for half a second, letting the charge pass the
						// dodger instead of retrying every frame.
						noDamageTimer = 0.5f;
						return false;
					}

					return true;
				} else if (u == null) {

					// A collider with no unit also ends the charge, bouncing the charger opposite
					// its direction at 50.
					hitYet = true;
					parent.AddKnockBackVelocity ((-velocity).normalized * 50);
					parent.AddKnockUpVelocity (70);
					drawBodyHeight = drawBodyBaseHeight;

					return true;
				}
			}			

		}


		return false;
	}

	public override void AIEvaluateChild(int queuePoint)
	{
		unit t;
		Vector2 pos = aiTools.TargetForAbility (parent, queuePoint, out t, 5f, false);
		if (t == null) {
			return;
		}

		// Estimates how many queue points ahead to lead the target, from its speed relative to the
		// charge and the distance.
		int mod = Mathf.RoundToInt((pos - parent.GetCurrentDragPoint ()).magnitude * t.moveSpeed / (5 * chargeSpeed));
		pos = aiTools.TargetForAbility (parent, 1 + queuePoint + mod, out t, 5f, false);

		if (pos != Vector2.zero && Vector2.Distance (parent.GetCurrentDragPoint (), pos) < chargeSpeed * fullTimer) {

			RaycastHit2D r = Physics2D.Linecast (parent.GetCurrentDragPoint () + new Vector2(0, 6), pos, (int)abilityPrefabs.inst.obstMask);
			if (r.collider == null) {

				parent.aimingPower = this;
				velocity = (pos - parent.GetCurrentDragPoint ()).normalized;
				parent.spendingLeft = 0;
				FinishAiming ();

			}
		}
	}

	void BounceUpdate()
	{
		parent.truePos += velocity * currentSpeed * unit.fdt ();
		drawBodyVelocity += drawBodyAcceleration * unit.fdt ();
		drawBodyHeight += drawBodyVelocity * unit.fdt ();
		// Once the drawn body drops below its base height, two smoke puffs mark the landing and
		// the act ends.
		if (drawBodyHeight < drawBodyBaseHeight) {
			GameObject r = GameObject.Instantiate (abilityPrefabs.inst.kickSmoke);
			r.transform.position = tools.RoundVector (Random.insideUnitCircle * 7 + parent.truePos, parent.truePos.y * 0.01f);
			r = GameObject.Instantiate (abilityPrefabs.inst.kickSmoke);
			r.transform.position = tools.RoundVector (Random.insideUnitCircle * 7 + parent.truePos, parent.truePos.y * 0.01f);
			drawBodyHeight = drawBodyBaseHeight;
			Finish ();
		}
		parent.drawer.drawBody.localPosition = tools.RoundVector (new Vector2 (0, drawBodyHeight), 0);
	}
	void Finish()
	{
		parent.drawer.animScale = 1f;
		parent.FinishActAbility (false);
		parent.drawer.stopDisplacing = false;
		ResetWeaponSprite ();
	}
}
