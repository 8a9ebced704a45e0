/*
 * Implements a short straight charge that strikes the first unit or obstacle it meets, then stops.
 * A player click in AimUpdate or a target found by AIEvaluateChild fixes the direction.
 * StartAbility turns that into the unit vector velocity, turns the unit, and swaps in a
 * directional weapon sprite. ActUpdate then runs every frame: it ramps currentSpeed, spawns smoke
 * and step sounds, and calls RayTest before each move. It calls Finish when a hit lands or the
 * speed falls back to zero. Reset refills timer and clears the hit state, so the charge relies on
 * Reset running before each use.
 */
using UnityEngine;

[System.Serializable]
public class cleave : ability{

	/// <summary>
	/// Unit direction of the charge. AimUpdate and StartAbility both normalize it, and RayTest
	/// casts along it.
	/// </summary>
	public Vector2 velocity;
	bool hitYet;
	unit hit;

	/// <summary>
	/// Top charge speed in world units per second. Together with fullTimer it sets the reach: 300 ×
	/// 0.15 = 45.
	/// </summary>
	float chargeSpeed = 300;
	/// <summary>
	/// Speed change per second, used both to ramp up and to brake. From rest the charge reaches 300
	/// in about 300 / 3500 ≈ 0.086 s.
	/// </summary>
	float acceleration = 3500;

	/// <summary>
	/// Counts down from fullTimer during the charge. While it is positive the charge accelerates;
	/// after that it brakes.
	/// </summary>
	float timer;

	float fullTimer = 0.15f;

	bool pressing;

	float currentSpeed;

	/// <summary>
	/// Offset from the unit's position to the sword. The aim preview and the hit casts start from
	/// this point.
	/// </summary>
	Vector2 swordOrigin = new Vector2(0,6);

	float smokeTimer;

	float stepTimer;

	float hitVelocity;

	/// <summary>
	/// While this is positive, RayTest ignores units but still reacts to obstacles.
	/// </summary>
	float noDamageTimer;

	public cleave(){
		name = "Cleave";
		code = 1;
		totalCooldown = 4;
		description = "Unit stabs in " +
			"\na direction," +
			"\nnegating all guards" +
			"\nand defense.";
	}

	protected override void _SetStats(man m){
		numHits = 1;
		totalCooldown = 4;
		damage = 1 + m.strength / 2;
	}

	public override void Reset(){

		swordOrigin = new Vector2(0,6);

		hitYet = false;
		hit = null;
		timer = fullTimer;
		smokeTimer = 0;

		autoRadius = 32;

		noDamageTimer = 0;
		// Reported range equals the aim preview's reach, 45 units.
		range = chargeSpeed * fullTimer;


	}

	public override void AimUpdate(){
		Vector2 MP = (Vector2)(Camera.main.ScreenToWorldPoint(FInput.mousePosition));
		SetReticle(0,0,0);


		// Aims only when the cursor is off the unit's own position, since a zero offset has no
		// direction.
		if (Vector2.Distance(MP, parent.truePos) > 0){

			float maxDist = chargeSpeed * fullTimer;

			if (reticle != null){
				Vector2 castOrigin = parent.truePos + swordOrigin;
				// Preview end point is 45 units from the sword toward the cursor, pulled back to
				// the first obstacle on that line.
				Vector2 targetPoint = castOrigin + (MP - (parent.truePos + swordOrigin)).normalized * maxDist;

				RaycastHit2D rh = Physics2D.Linecast(parent.truePos + swordOrigin, targetPoint, abilityPrefabs.inst.obstMask);

				if (rh.collider != null){
					targetPoint = rh.point;
				}

				reticle.transform.position = tools.RoundVector(targetPoint, -80);
			}

			// A click that is not over the GUI sets pressing and fires in the same frame. A click
			// over the GUI clears pressing instead.
			if (unit.mouseClick && !uiCam.overlapGUI){
				pressing = true;
			}

			if (unit.mouseClick && !uiCam.overlapGUI && pressing){
				// The direction is measured from the unit's position, not from the sword origin
				// used by the preview.
				velocity = (MP - parent.truePos).normalized;

				if (reticle != null){
					reticle.transform.position = new Vector3(-10000,0,0);
				}

				FinishAiming();
				pressing = false;
			}
			else if (unit.mouseClick){
				pressing = false;
			}


		}
		else{
			if (reticle != null){
				reticle.transform.position = new Vector3(-10000,0,0);
			}
		}

	}

	public override void StartAbility(){

		// Auto-track leads the target by its per-second velocity (last frame's displacement over
		// frame time) times the travel time at full speed. Example: a target 90 away moving 60 per
		// second sideways gives a 0.3 s lead, so the aim point is 18 units ahead.
		if (useAutoTrack && tracking != null){
			unit trackUnit = tracking;
			if (trackUnit != null){
				Vector2 targetPos = trackUnit.truePos + (trackUnit.truePos - trackUnit.prevPos)/unit.fdt() * ((trackUnit.truePos - parent.truePos).magnitude/chargeSpeed);


				velocity = (targetPos - parent.truePos).normalized;
			}
		}
		else{
			velocity = (clickPos - parent.truePos).normalized;
		}

		soundPlayer.PlaySound(25);

		// A y of exactly 0 counts as facing down, and an x of exactly 0 counts as facing left.
		if (velocity.y > 0){
			parent.facingUp = true;
			parent.drawer.currentState = 1;
		}
		else{
			parent.facingUp = false;
			parent.drawer.currentState = 0;
		}

		if (velocity.x > 0){
			parent.facingLeft = false;
		}
		else{
			parent.facingLeft = true;
		}

		parent.drawer.SetDisplacement();
		parent.drawer.stopDisplacing = true;
		parent.drawer.animScale = 4;

		if (GetParentMan().currentWeapon != null){
			SetSword();
		}

		// A moving unit starts the charge from its walking speed, so the ramp to 300 is shorter.
		if (parent.moving){
			currentSpeed = parent.moveSpeed;
		}
		else{
			currentSpeed = 0;
		}

	}

	void SetSword(){
		parent.drawer.wep.transform.localScale = Vector3.one;
		parent.drawer.dontSetWeapon = true;

		Sprite wepSprite;

		// The dominant axis picks the sprite: 0 for right, 1 for up, 2 for left, 3 for down. Equal
		// magnitudes fall to the vertical branch.
		if (Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y)){
			if (velocity.x > 0){
				wepSprite = abilityPrefabs.inst.chargeWeapons[0];
			}
			else{
				wepSprite = abilityPrefabs.inst.chargeWeapons[2];
			}
		}
		else{
			if (velocity.y > 0){
				wepSprite = abilityPrefabs.inst.chargeWeapons[1];
			}
			else{
				wepSprite = abilityPrefabs.inst.chargeWeapons[3];
			}
		}

		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = wepSprite;

	}

	public override void ActUpdate(){

		if (hitYet){
			Finish();
			return;
		}


		timer -= unit.fdt();

		// Accelerates only while timer runs; the following clamp trims the last step's overshoot.
		if (currentSpeed < chargeSpeed && timer > 0){
			currentSpeed += unit.fdt() * acceleration;
		}

		if (currentSpeed > chargeSpeed){
			currentSpeed = chargeSpeed;
		}

		// Above 195 (65% of 300) the animation plays at double scale.
		if (currentSpeed > chargeSpeed * 0.65f){
			parent.drawer.animScale = 2;
		}
		else{
			parent.drawer.animScale = 1;
		}

		smokeTimer -= unit.fdt();

		// Drops a smoke puff every 0.05 s, scattered within 5 units of the unit.
		if (smokeTimer < 0){
			
			GameObject newSmoke = Object.Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
			newSmoke.transform.position = tools.RoundVector((Vector2)(Random.insideUnitCircle * 5 + parent.truePos), parent.truePos.y * 0.01f);

			smokeTimer = 0.05f;

		}

		stepTimer -= unit.fdt();
		if (stepTimer < 0){
			soundPlayer.PlaySound(16);
			stepTimer = 0.16f;

		}

		// Tests before moving, so a hit or wall found this frame ends the charge without stepping
		// into it.
		if (RayTest(parent.truePos + new Vector2(0,6))){
			Finish();
			return;
		}


		parent.truePos += velocity * currentSpeed * unit.fdt();

		// Once timer expires, the charge brakes at the same rate. From 300 it stops in about 0.086
		// s and then finishes.
		if (timer <= 0){
			currentSpeed -= unit.fdt() * acceleration;

			if (currentSpeed <= 0){
				Finish();
			}
		}


	}

	bool RayTest(Vector2 origin){

		// After a dodge, unit hit tests pause for half a second so the charge passes through
		// instead of retrying on every frame; walls still stop it.
		if (noDamageTimer > 0){

			noDamageTimer -= unit.fdt();
		}

		// The ray covers this frame's travel plus 5. At 300 speed and a 1/60 s frame that is 10
		// units.
		RaycastHit2D[] rh = Physics2D.RaycastAll(parent.truePos + swordOrigin, velocity.normalized, currentSpeed * unit.fdt() + 5, abilityPrefabs.inst.obstHitboxMask);

		if (rh.Length > 0){

			for (int i = 0; i < rh.Length; i++){
				// Colliders with no parent are skipped because the unit is looked up on the
				// parent.
				if (rh[i].collider == null || rh[i].collider.transform.parent == null){
					continue;
				}
				else{

					unit u = rh[i].collider.transform.parent.GetComponent<unit>();

					// When onlyAggro is set, every other unit's collider is passed over.
					if (parent.onlyAggro != null && parent.onlyAggro != u)
						continue;

					if (u != null && noDamageTimer > 0)
						continue;


					if (u != null && parent.CanAttack(u)){

						// Marks defense as cleaved and ends any guard ability before dealing
						// damage.
						u.defenseCleaved = true;

						ability pow = u.usingPower;
						if (pow != null){
							if (pow.guard){
								u.FinishActAbility(false);
							}
						}

						if (u.usingPower != null && u.usingPower.guard){
							u.FinishActAbility(false);
						}

						unit.DamageReturn dr = u.Damage(this,damage, parent, velocity, true);

						if (dr == unit.DamageReturn.killed){
							abilityPrefabs.SpawnHitEffect(1, u);
						}

						// Any result except dodged knocks the target 20 away and recoils the
						// charger 40 back and 70 up. Returning true makes ActUpdate finish the
						// charge.
						if (dr != unit.DamageReturn.dodged){
							hitYet = true;
							hit = u;
							u.AddKnockBackVelocity(((Vector2)hit.truePos - parent.truePos).normalized * 20);

							parent.AddKnockBackVelocity(((Vector2)parent.truePos - hit.truePos).normalized * 40);
							parent.AddKnockUpVelocity(70);
						}
						else{
							noDamageTimer = 0.5f;
							return false;
						}


						return true;

					}
					else if (u == null){
						// Any other parented collider in the mask is treated as an obstacle: it
						// takes damage, and the charger recoils 50 back and 70 up.
						HitObstacle(rh[i].collider.gameObject, damage);
						hitYet = true;

						parent.AddKnockBackVelocity((-1 * velocity).normalized * 50);
						parent.AddKnockUpVelocity(70);

						return true;

					}
				}

			}

		}
			
		return false;

	}

	public override void AIEvaluateChild(int queuePoint){
		unit target;

		Vector2 targetPos = aiTools.TargetForAbility(parent, queuePoint, out target, 5);

		if (target == null){
			return;
		}

		// Estimates how many frames ahead to predict the target, scaling with the target's speed
		// and its distance, then re-queries the target at that point.
		int simulatedFrames = 1 + queuePoint + Mathf.RoundToInt((targetPos - parent.GetCurrentDragPoint()).magnitude * target.moveSpeed / (5 * chargeSpeed));
		targetPos = aiTools.TargetForAbility(parent, simulatedFrames, out target, 5);
		// The AI fires only within 80% of reach (36 units) and with a clear line from sword
		// height.
		if (targetPos != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(), targetPos) < chargeSpeed * fullTimer * 0.8f){
			RaycastHit2D obstHit = Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0,6), targetPos, abilityPrefabs.inst.obstMask);
			if (obstHit.collider == null){
				parent.aimingPower = this;
				clickPos = targetPos;
				parent.spendingLeft = 0;
				FinishAiming();
			}
		}
	}

	/// <summary>
	/// Undoes the drawer changes made in StartAbility and restores the weapon sprite for the
	/// current weapon type.
	/// </summary>
	void Finish(){

		parent.drawer.animScale = 1;

		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing = false;

		if (GetParentMan().currentWeapon != null){

			parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetWeapon(false, false, GetParentMan().currentWeapon.wepType);
		}

	}



}
