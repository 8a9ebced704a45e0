/*
 * Dashes the unit along a line and stabs the first thing in its path. Aiming previews the end
 * point one dash length away, cut short by obstacles. StartAbility turns current stealth into a
 * backstab flag, aims at the click or leads a tracked target, and sets facing and the sword
 * sprite. ActUpdate accelerates for 0.15 s, moves the unit and raycasts ahead. The first
 * attackable unit or obstacle ends the dash with knockback. Otherwise the unit slows to a stop
 * after the timer runs out.
 */
using UnityEngine;

[System.Serializable]
public class stab : ability {
	private Vector2 swordOrigin =new Vector2(0,6);
	float chargeSpeed = 300;
	float acceleration = 3500;
	public stab() {
		name = "Stab";
		description = "Unit stabs in a\ndirection, dealing extra damage from stealth.";

	}
	protected override void _SetStats (man m) {
		totalCooldown = 2;
		// Integer division: for example, strength 7 gives 1 + 3 = 4.
		damage = 1+m.strength/2;
		dmg_formulae="%STR/2 + 1";
		range = 30+m.range*10;
		rng_formulae="%RNGx10 + 30";
		// Speed is chosen so a full-speed dash over fullTimer covers exactly range. For example,
		// range stat 2 gives range 50 and speed 50 / 0.15 ≈ 333.
		chargeSpeed = range/fullTimer;
		numHits = 1;

	}

	private bool hitYet=false;
	private unit hit;
	private float timer = 0;
	private float fullTimer = 0.15f;
	public Vector2 velocity;
	private bool pressing =false;
	private float currentSpeed;
	private bool backstab =false;
	private float smokeTimer = 0;
	private float stepTimer = 0;
	
	public override void Reset() {
		swordOrigin = new Vector2(0,6);
		code = 4;
		hitYet=false;
		unstealths = false;
		hit=null;
		// timer holds the powered phase of the dash. Acceleration is allowed only while it is
		// positive.
		timer = fullTimer;
		smokeTimer =0;
		autoRadius=32;
		noDamageTimer=0;
	}
	private float hitVelocity = 0;
	private float noDamageTimer = 0;
	public override void AimUpdate () {
		Vector2 mouseCamPos = (Vector2)Camera.main.ScreenToWorldPoint (FInput.mousePosition);
		SetReticle (0,0);
		if (Vector2.Distance (mouseCamPos, parent.truePos) > 0) {
			// chargeSpeed × fullTimer equals range, so the preview length matches the dash length.
			float v = chargeSpeed*fullTimer;
			if (reticle != null) {
				Vector2 hit = parent.truePos+swordOrigin + ((mouseCamPos - parent.truePos-swordOrigin).normalized*v);
				RaycastHit2D ray = Physics2D.Linecast (parent.truePos + swordOrigin, hit, abilityPrefabs.inst.obstMask);
				if (ray.collider != null) {
					hit = ray.point;
				}
				reticle.transform.position = tools.RoundVector(hit,-80);
			}

			if (unit.mouseClick && !uiCam.overlapGUI) {
				pressing = true;
			}
			if (unit.mouseClick && !uiCam.overlapGUI && pressing) {
				velocity = (mouseCamPos - parent.truePos).normalized;
				if (reticle != null) {
					reticle.transform.position = new Vector3 (-10000, 0, 0);
				}
				FinishAiming();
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

	public override void StartAbility() {
		backstab = parent.stealthed;
		parent.stealthed=false;
		if (useAutoTrack && tracking != null) {
			unit target = tracking;
			if (target != null) {
				// Leads the target. Its speed is estimated from one frame's movement, then
				// multiplied by the time to reach it at full speed. For example, a target that
				// moved 1 in a 0.02 s frame is doing 50/s. At distance 100 and speed 333, the
				// travel time is 0.3 s, so the aim point shifts 15 ahead.
				Vector2 targetPos = target.truePos + (((target.truePos - target.prevPos) / unit.fdt ()) * ((target.truePos - parent.truePos).magnitude / chargeSpeed));
				velocity = (targetPos - parent.truePos).normalized;
			}
		} else {
			velocity = (clickPos - parent.truePos).normalized;
		}
		soundPlayer.PlaySound (25);
		if (velocity.y > 0) {
			parent.facingUp =true;
			parent.drawer.currentState=1;
		} else {
			parent.facingUp =false;
			parent.drawer.currentState=0;

		}
		// A purely vertical direction has x of 0 and counts as facing left.
		if(velocity.x>0) {
			parent.facingLeft=false;
		} else {
			parent.facingLeft=true;
		}
		parent.drawer.SetDisplacement();
		parent.drawer.stopDisplacing=true;
		parent.drawer.animScale=4;

		if (GetParentMan ().currentWeapon != null) {
			SetSword ();
		}


		// A moving unit starts from its move speed. A standing one starts from zero and, at
		// 3500/s², reaches 333 in about 0.1 s.
		if (parent.moving) {
			currentSpeed = parent.moveSpeed;
		} else {
			currentSpeed = 0;
		}
	}

	private void SetSword () {
		parent.drawer.wep.transform.localScale = Vector3.one;
		parent.drawer.dontSetWeapon = true;
		Sprite sp;
		// Picks the sprite by the dominant axis: index 0 right, 1 up, 2 left, 3 down. When both
		// axes are equal in size, the vertical branch wins.
		if (Mathf.Abs (velocity.x) > Mathf.Abs (velocity.y)) {
			if (velocity.x > 0) {
				sp = abilityPrefabs.inst.chargeWeapons [0];
			} else {
				sp = abilityPrefabs.inst.chargeWeapons [2];
			}
		} else {
			if (velocity.y > 0) {
				sp = abilityPrefabs.inst.chargeWeapons [1];
			} else {
				sp = abilityPrefabs.inst.chargeWeapons [3];
			}
		}
		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = sp;
	}

	public override void ActUpdate() {
		if (hitYet) {
			Finish ();
			return;
		}
		timer-=unit.fdt();
		if (currentSpeed < chargeSpeed && timer > 0) {
			currentSpeed += unit.fdt () * acceleration;
		}
		if (currentSpeed > chargeSpeed) {
			currentSpeed = chargeSpeed;
		}
		// The animation plays faster once the dash passes 65% of full speed.
		if (currentSpeed > chargeSpeed * 0.65f) {
			parent.drawer.animScale=2;
		} else {
			parent.drawer.animScale=1;
		}
		smokeTimer -=unit.fdt();
		if (smokeTimer <0) {
			GameObject obj = Instantiate(abilityPrefabs.inst.kickSmoke);
			obj.transform.position = tools.RoundVector(Random.insideUnitCircle *5+ parent.truePos,parent.truePos.y * 0.01f);
			smokeTimer=0.05f;
		}
		stepTimer -= unit.fdt ();
		if (stepTimer < 0) {
			soundPlayer.PlaySound(16);
			stepTimer=0.16f;
		}
		if (RayTest (parent.truePos + new Vector2 (0, 6))) {
			Finish ();
			return;
		}
		// Moving only after the ray test means a hit stops the unit before it passes into the
		// target.
		parent.truePos += velocity * currentSpeed * unit.fdt ();
		// After the powered phase, speed falls by the same acceleration each frame until it
		// reaches zero.
		if (timer <= 0) {
			currentSpeed -= unit.fdt () * acceleration;
			if (currentSpeed <= 0) {
				Finish ();
			}
		}
	}
	private bool RayTest (Vector2 origin) {
		if (noDamageTimer > 0) {
			noDamageTimer -= unit.fdt();
		}
		// The ray reaches one frame of travel plus 5, so nothing is skipped between frames.
		RaycastHit2D[] cols = Physics2D.RaycastAll (parent.truePos + swordOrigin, velocity.normalized, currentSpeed * unit.fdt () + 5,abilityPrefabs.inst.obstHitboxMask);
		if (cols.Length > 0) {
			for (int x = 0; x < cols.Length; x++) {
				// Obstacles have no unit on their parent. They give u as null and end the dash
				// with a bounce even while unit hits are paused.
				unit u = cols [x].collider.transform.parent.GetComponent<unit>();
				if (u != null && noDamageTimer > 0) {
					continue;
				}
				// Units that cannot be attacked are passed over, and the loop moves on to the next
				// hit.
				if (u != null && parent.CanAttack(u)) {
					unit.DamageReturn dmgRt;
					if (backstab) {
						// The backstab doubles damage and also steals items. With damage 4, a
						// backstab does 8, and a normal stab does 1 + 4/2 = 3.
						dmgRt=u.Damage (this, damage * 2, parent, default (Vector2), false);
						u.StealAllItems (parent);
					} else {
						dmgRt=u.Damage (this, 1 + damage / 2, parent, default (Vector2), false);
					}
					// An immune result still ends the dash like a hit and adds an effect. Only a
					// dodge lets the dash continue.
					if (dmgRt == unit.DamageReturn.immune) {
						abilityPrefabs.SpawnHitEffect(1,u);
					}
					// A dodge does not end the dash; unit hits are paused for 0.5 s so the same
					// unit is not tested again on the next frames.
					if (dmgRt != unit.DamageReturn.dodged) {
						hitYet = true;
						hit = u;
						u.AddKnockBackVelocity ((hit.truePos - parent.truePos).normalized * 20);
						parent.AddKnockBackVelocity ((parent.truePos - hit.truePos).normalized * 40);
						parent.AddKnockUpVelocity (70);
					} else {
						noDamageTimer=0.5f;
						return false;
					}

					return true;
				} else if (u == null) {
					hitYet = true;
					// Hitting an obstacle throws the unit back along its path at 50 and up at 70.
					parent.AddKnockBackVelocity (((Vector2)(-velocity)).normalized * 50);
					parent.AddKnockUpVelocity (70);
					return true;
				}
			}
		}
		return false;
	}

	public override void AIEvaluateChild (int queuePoint) {
		unit tr;
		Vector2 target = aiTools.TargetForAbility(parent,queuePoint,out tr,5,false);
		// The AI gives up when no target unit is found for the current queue point.
		if (tr == null) {
			return;
		}
		// Aims again at a later queue point, further ahead for faster and farther targets, to lead
		// the target.
		target = aiTools.TargetForAbility(parent,1+queuePoint+Mathf.RoundToInt(((target- parent.GetCurrentDragPoint()).magnitude*tr.moveSpeed)/(5*chargeSpeed)),out tr,5,false);
		// A zero vector from the targeting call is treated as no target. The AI stabs only within
		// 80% of the dash length. For example, with range 50, that is under 40.
		if (target !=Vector2.zero  && Vector2.Distance (parent.GetCurrentDragPoint (), target) < chargeSpeed * fullTimer * 0.8f) {
			if (Physics2D.Linecast (parent.GetCurrentDragPoint () + new Vector2 (0, 6), target, abilityPrefabs.inst.obstMask).collider == null) {
				parent.aimingPower = this;
				clickPos = target;
				parent.spendingLeft = 0;
				FinishAiming ();
			}
		}
	}
	/// <summary>
	/// Undoes StartAbility's changes to the drawer: animation scale, displacement and the sword
	/// sprite, which is reset from the current weapon type.
	/// </summary>
	private void Finish () {
		parent.drawer.animScale=1;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing=false;
		if (GetParentMan ().currentWeapon != null) {
			parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetWeapon(false,false,GetParentMan().currentWeapon.wepType);
		}
	}
}
