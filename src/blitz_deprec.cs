/*
 * An ability that hops briefly and then charges fast in a straight line, stopping at the first
 * thing it strikes. The flow through AimUpdate, StartAbility and ActUpdate matches a
 * hop-then-charge sequence: the hop lasts hopLength, then acceleration runs until timer reaches
 * zero. RayTest damages the first attackable unit hit unless the hit is dodged, or stops on any
 * collider that has no unit, and launches the parent backward into a bounce. BounceUpdate carries
 * the parent along that bounce until the drawn body lands, then calls Finish. SetSword swaps the
 * weapon sprite to one of four direction-specific sprites for the charge.
 */
using UnityEngine;
using System;

[Serializable]

public class blitz_deprec:ability{
	public blitz_deprec(){
		code = 1;

		totalCooldown = 1;
		name = "Charge";
		description = "Unit charges at\ngreat speed, across\nvast distances, dealing\nmassive damage.";
	}

	public override void Reset(){
		swordOrigin = new Vector2(0, 6);
		code = 1;

		totalCooldown = 1;
		name = "Charge";

		hitYet = false;
		hit = null;

		timer = fullTimer+hopLength;

		smokeTimer = 0f;

		autoRadius = 48f;
		
		description = "Unit charges at\ngreat speed, across\nvast distances, dealing\nmassive damage.";
	}

	float fullTimer = 0.6f;
	protected override void _SetStats(man m){
		// Range follows only from the fixed speed and duration: 500 * 0.6 = 300. Stats change the
		// damage only.
		range = chargeSpeed*fullTimer;
		damage = 5 + m.strength;
	}
	private bool hitYet;
	unit hit;
	public Vector2 velocity;
	Vector2 swordOrigin = new Vector2(0, 6);
	float timer;
	float chargeSpeed = 500;
	/// <summary>
	/// At 4050 per second², the charge reaches full speed 500 from rest in about 0.12 s.
	/// </summary>
	float acceleration = 4050;
	bool pressing;

	public override void AimUpdate(){
		Vector2 mousePos = (Vector2)(Camera.main.ScreenToWorldPoint(FInput.mousePosition));

		SetReticle(0,0,0);
		if(Vector2.Distance(mousePos,parent.truePos) > 0){
			float maxRange = chargeSpeed * fullTimer;
			if(reticle!=null){
				Vector2 projectedPos = parent.truePos + swordOrigin + (mousePos - (parent.truePos + swordOrigin)).normalized*maxRange;
				RaycastHit2D hit = Physics2D.Linecast(parent.truePos+swordOrigin, projectedPos, abilityPrefabs.inst.obstMask);
				if(hit.collider!=null){
					projectedPos = hit.point;
				}
				reticle.transform.position = tools.RoundVector(projectedPos, -80);
			}
			if(unit.mouseClick && !uiCam.overlapGUI){
				pressing = true;
			}
			if(unit.mouseClick && !uiCam.overlapGUI && pressing){
				velocity = (mousePos - parent.truePos).normalized;
				FinishAiming();
				pressing = false;
			}else if(unit.mouseClick){
				pressing = false;
			}
		}else{
			if(reticle!=null){
				reticle.transform.position = new Vector3(-10000,0,0);
			}
		}
	
	}

	float drawBodyBaseHeight;
	float drawBodyHeight;
	float drawBodyVelocity;
	float drawBodyBaseVelocity = 90;
	float drawBodyAcceleration;
	/// <summary>
	/// A short hop: the arc below uses a = -90 * 2 / 0.1 = -1800, so the body is back at base
	/// height after 0.1 s.
	/// </summary>
	float hopLength = 0.1f;
	float smokeTimer;
	float stepTimer;
	float noDamageTimer;
	private float currentSpeed = 0f;
	bool b = false;
	GameObject valkParticles;
	public float hitVelocity = 0f;

	public override void StartAbility(){
		b = false;
		if(useAutoTrack && tracking != null){

			
			unit u = tracking;
			if(u!=null){
				Vector2 trackPoint;
				if(u.queuePoints > 2 && u.currentPoint < u.queuePoints){
					// This predicts the target's position after distance / chargeSpeed seconds,
					// using its queued path when more than two points are queued, otherwise its
					// last-frame motion.
					trackPoint = u.truePos +  (u.queue[u.currentPoint].position - u.truePos).normalized*u.moveSpeed*((u.truePos-parent.truePos).magnitude/chargeSpeed);
				}else{
					trackPoint = u.truePos + ((u.truePos - u.prevPos)/unit.fdt())*((u.truePos-parent.truePos).magnitude/chargeSpeed);
				}
				velocity = (trackPoint-parent.truePos).normalized;
			}
		}else{
			velocity = (clickPos - parent.truePos).normalized;
		}



		if(velocity.y>0){
			parent.facingUp = true;
			parent.drawer.currentState = 1;
		}else{
			parent.facingUp = false;
			parent.drawer.currentState = 0;
		}

		if(velocity.x>0){
			parent.facingLeft = false;
		}else{
			parent.facingLeft = true;
		}
		parent.drawer.SetDisplacement();
		parent.drawer.animScale = 4;
		// The directional sprite is set only when the parent carries a weapon.
		if(GetParentMan().currentWeapon!=null)SetSword();
		drawBodyBaseHeight = parent.drawer.drawBody.localPosition.y;
		drawBodyHeight = drawBodyBaseHeight;
		drawBodyVelocity = drawBodyBaseVelocity;
		drawBodyAcceleration = -drawBodyVelocity*(2/hopLength);
		if(parent.moving){
			currentSpeed = parent.moveSpeed;
		}else{
			currentSpeed = 0;
		}
	}
	void SetSword(){
		parent.drawer.wep.transform.localScale = Vector3.one;
		parent.drawer.dontSetWeapon = true;
		Sprite s;
		// The larger velocity component picks the sprite. For example, (0.6, -0.8) is mostly
		// vertical and downward, so it uses index 3.
		if(Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y)){
			if(velocity.x>0){
				s = abilityPrefabs.inst.chargeWeapons[0];
			}else{
				s = abilityPrefabs.inst.chargeWeapons[2];
			}
		}else{
			if(velocity.y > 0){
				s = abilityPrefabs.inst.chargeWeapons[1];
			}else{
				s = abilityPrefabs.inst.chargeWeapons[3];
			}
		}

		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = s;

	}
	
	public override void ActUpdate(){
		if(hitYet){
			BounceUpdate();
			return;
		}
		timer-=unit.fdt();
		// The charge phase begins once the hop time has been spent.
		if(timer < fullTimer){
			if(!b){
				soundPlayer.PlayFromResources("sounds/valkyrie01",1f,1f);
				valkParticles = Instantiate(Resources.Load("valkyrieParticles")) as GameObject;
				valkParticles.transform.parent = parent.drawer.drawBody;
				valkParticles.transform.localPosition = new Vector3(0,0,-5);
				b = true;
			}
			drawBodyHeight = drawBodyBaseHeight;
			// Speed rises only while the timer is positive. Afterward it falls at the same rate,
			// and reaching zero speed ends the charge.
			if(currentSpeed < chargeSpeed && timer > 0){
				currentSpeed += unit.fdt()*acceleration;
			}
			if(currentSpeed > chargeSpeed){
				currentSpeed = chargeSpeed;
			}
			if(currentSpeed > currentSpeed*0.65f){
				parent.drawer.animScale = 2;
			}else{
				parent.drawer.animScale = 1;
			}
			smokeTimer-=unit.fdt();
			if(smokeTimer<0){
				GameObject g = Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
				g.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle*5 + parent.truePos, parent.truePos.y*0.01f);
				smokeTimer = 0.05f;
			}
			stepTimer-=unit.fdt();
			if(stepTimer<0){
				stepTimer = 0.16f;
			}
			// The sweep runs before the move, so the unit stops short of what it would hit this
			// frame.
			if(RayTest(parent.truePos + new Vector2(0,6))){
				Finish();
				return;
			}
			parent.truePos += velocity * currentSpeed * unit.fdt();
			if(timer <= 0){
				currentSpeed -= unit.fdt()*acceleration;
				if(currentSpeed <= 0){
					Finish();
				}
			}

		}else{
			drawBodyVelocity += drawBodyAcceleration*unit.fdt();
			drawBodyHeight += drawBodyVelocity*unit.fdt();
		}
		parent.drawer.drawBodyHeight = drawBodyHeight;
	}

	/// <summary>
	/// This sweeps a radius-4 circle from sword height along the direction of travel, covering this
	/// frame's travel plus 5. It handles only the first hit that qualifies and returns true when
	/// the charge should stop.
	/// </summary>
	bool RayTest(Vector2 origin){
		// Unlike blitz, the countdown does not skip the sweep. Obstacles still stop the charge
		// while unit hits are paused.
		if(noDamageTimer>0){
			noDamageTimer-=unit.fdt();
		}

		RaycastHit2D[] allHits = Physics2D.CircleCastAll(parent.truePos+swordOrigin, 4, velocity.normalized, currentSpeed*unit.fdt() + 5, abilityPrefabs.inst.obstHitboxMask);
		if(allHits.Length > 0){
			for(int i = 0; i < allHits.Length; i ++){
				unit u = allHits[i].collider.transform.parent.GetComponent<unit>();
				if(u!=null && noDamageTimer>0){
					continue;
				}
				if(u!=null && parent.CanAttack(u)){
					// The full damage stat applies here, and the hit plays an explosion effect and
					// sound at the contact point.
					unit.DamageReturn ret = u.Damage(this, damage, parent);
					GameObject g = Instantiate(Resources.Load("valkyrieSplode")) as GameObject;
					g.transform.position = tools.RoundVector(allHits[i].point, -25);
					soundPlayer.PlayFromResources("sounds/valkyrie02",2f,1f);

					if(ret == unit.DamageReturn.damaged){
						abilityPrefabs.SpawnHitEffect(1, u);
					}
					
					// A dodged hit does not end the charge. The 0.5 s pause on unit hit tests stops
					// the same target from being hit again on the next frames.
					if(ret != unit.DamageReturn.dodged){
						// On a real hit, the target is pushed 60 away from the parent, and the
						// parent is pushed 80 back and 120 up. The charge then stops.
						hitYet = true;
						camScript.inst.StartRumble(3f, 0.4f, 30);
						hit = u;
						drawBodyHeight = drawBodyBaseHeight;
						u.AddKnockBackVelocity((hit.truePos-parent.truePos).normalized * 60);
						parent.AddKnockBackVelocity((parent.truePos-hit.truePos).normalized * 80);
						parent.AddKnockUpVelocity(120);
					}else{
						noDamageTimer = 0.5f;
						return false;
					}
					return true;
				}
				// A collider with no unit above it is treated as a wall, and the parent bounces
				// straight back along the charge line.
				if(u == null){
					hitYet = true;
					camScript.inst.StartRumble(3f, 0.4f, 30);
					parent.AddKnockBackVelocity((-velocity).normalized * 80);
					parent.AddKnockUpVelocity(120);

					drawBodyHeight = drawBodyBaseHeight;
					return true;
				}


			}
			
		}
		return false;
	}



	public override void AIEvaluateChild(int queuePoint){
		unit track;
		Vector2 target = aiTools.TargetForAbility(parent, queuePoint, out track, 5f);
		if(track == null){
			return;
		}
		target = aiTools.TargetForAbility(parent, 1 + queuePoint + Mathf.RoundToInt((target - parent.GetCurrentDragPoint()).magnitude*track.moveSpeed/(5f * chargeSpeed)), out track, 5f);
		// The AI aims only at targets within full charge distance whose line from sword height is
		// free of obstacles. Committing sets the aim, direction and spendingLeft, then confirms.
		if(target != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(), target) < chargeSpeed*fullTimer){
			RaycastHit2D hit = Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0,6), target, abilityPrefabs.inst.obstMask);
			if(hit.collider == null){
				parent.aimingPower = this;
				velocity = (target - parent.GetCurrentDragPoint()).normalized;
				parent.spendingLeft = 0;
				FinishAiming();
			}else{
				return;
			}
		}
	}
	

	/// <summary>
	/// The parent keeps sliding at its current speed while the drawn body follows the arc. When the
	/// body dips below base height, two smoke puffs mark the landing, the body snaps to base and
	/// the ability ends.
	/// </summary>
	void BounceUpdate(){
		parent.truePos += velocity * currentSpeed * unit.fdt();
		drawBodyVelocity += drawBodyAcceleration*unit.fdt();
		drawBodyHeight += drawBodyVelocity*unit.fdt();
		if(drawBodyHeight < drawBodyBaseHeight){

			GameObject g = Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
			g.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle*7 + parent.truePos, parent.truePos.y*0.01f);
			g = Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
			g.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle*7 + parent.truePos, parent.truePos.y*0.01f);
			drawBodyHeight = drawBodyBaseHeight;
			Finish();
		}
		// This writes the body offset directly, rounded through tools.RoundVector.
		parent.drawer.drawBody.localPosition = tools.RoundVector(new Vector2(0,drawBodyHeight), 0);
	}
	void Finish(){
		// Both the root system and every child system are stopped so the trail ends together.
		valkParticles.GetComponent<ParticleSystem>().Stop();
		foreach(ParticleSystem ps in valkParticles.GetComponentsInChildren<ParticleSystem>()){
			ps.Stop();
		}
		parent.drawer.animScale = 1;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing = false;
		ResetWeaponSprite();
	}

}
