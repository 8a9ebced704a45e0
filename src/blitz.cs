/*
 * A unit ability that hops in place and then charges in a straight line. Enemy units it passes are
 * knocked aside, and it ends when it meets a collider that has no unit or slows to a stop.
 * AimUpdate (player) or AIEvaluateChild (AI) fixes the direction in velocity. StartAbility sets
 * the direction, facing and hop arc. ActUpdate then runs once per frame, calling RayTest during
 * the charge and Finish to hand control back to the parent. timer and hitYet are restored only by
 * Reset and _SetStats, so one of them has to run before the next use.
 */
using UnityEngine;
using System;

[Serializable]

public class blitz:ability{
	public blitz(){
	}

	public override void Reset(){
		swordOrigin = new Vector2(0, 6);
		code = 16;

		totalCooldown = 3;
		name = "Blitz";

		hitYet = false;
		hit = null;

		// The timer also covers the hop: 0.8 + 0.3 = 1.1 s. ActUpdate hops until timer drops below
		// fullTimer, then charges, and keeps accelerating until timer reaches zero.
		timer = fullTimer+hopLength;

		smokeTimer = 0f;

		autoRadius = 48f;
		
		damage = 2;
		description = "Unit hops, then \ncharges in a line.";
	}

	private float fullTimer = 0.8f;
	protected override void _SetStats(man m){

		totalCooldown = 3;
		name = "Stampede";

		hitYet = false;
		hit = null;

		timer = fullTimer+hopLength;

		smokeTimer = 0f;

		autoRadius = 48f;

		// For example, range 2 and speed 3 give 50 + 36 + 110 = 196.
		range = m.range*25 + m.speed*12 + 110;
		rng_formulae = "%RNGx25 + %SPDx12+110";
		// The speed is derived from range, so AimUpdate's maxRange (chargeSpeed * fullTimer)
		// equals range. For a range of 196 it is 196 / 0.8 = 245 per second.
		chargeSpeed = range/(fullTimer);
		damage = 1+m.strength;
		description = "Unit charges, knocking any enemies out of its way.";
	}
	private bool hitYet;
	private unit hit;
	public Vector2 velocity;
	Vector2 swordOrigin = new Vector2(0, 6);
	float timer;
	float chargeSpeed = 450;
	float acceleration = 550f;
	bool pressing;

	public override void AimUpdate(){
		Vector2 mousePos = (Vector2)(Camera.main.ScreenToWorldPoint(FInput.mousePosition));

		SetReticle(0,0,0);
		// The reticle sits at full charge distance along the mouse direction from sword height. It
		// is pulled back to the first obstacle on that line.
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
			// A click off the GUI sets pressing and then passes the next test in the same frame,
			// which confirms the aim. A click over the GUI only clears pressing.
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
	float hopLength = 0.3f;
	float smokeTimer;
	float stepTimer;
	float noDamageTimer;
	private float currentSpeed = 0f;
	bool b = false;
	public float hitVelocity = 0f;

	unit[] hitAlready;
	int numHit = 0;

	GameObject valkParticles;
	public override void StartAbility(){
		b = false;
		numHit = 0;
		// A fresh list for each charge lets RayTest strike each enemy at most once per use.
		hitAlready = new unit[100];
		if(useAutoTrack && tracking != null){

			
			unit u = tracking;
			if(u!=null){
				Vector2 trackPoint;
				// This leads the target by the time the charge needs to reach it (distance /
				// chargeSpeed, e.g. 200 / 245 ≈ 0.82 s). It follows the target's current queued
				// point if more than two are queued, otherwise its last-frame motion.
				if(u.queuePoints > 2 && u.currentPoint < u.queuePoints){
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
		drawBodyBaseHeight = parent.drawer.drawBody.localPosition.y;
		drawBodyHeight = drawBodyBaseHeight;
		drawBodyVelocity = drawBodyBaseVelocity;
		// The hop's vertical speed goes from +90 to -90 over hopLength: a = -90 * 2 / 0.3 = -600.
		// So 90 * 0.3 - 300 * 0.09 = 0, and the body lands back at base height as the hop ends.
		drawBodyAcceleration = -drawBodyVelocity*(2/hopLength);
		// A unit that is already walking starts the charge from its move speed instead of from
		// rest.
		if(parent.moving){
			currentSpeed = parent.moveSpeed;
		}else{
			currentSpeed = 0;
		}
	}
	void SetSword(){
	}

	GameObject particles;
	public override void ActUpdate(){
		if(hitYet){
			if(particles!=null){
				particles.GetComponent<ParticleSystem>().Pause();
			}
			BounceUpdate();
			return;
		}
		timer-=unit.fdt();
		if(timer < fullTimer){
			if(particles == null && !hitYet){
				particles = Instantiate(Resources.Load("stampedeSmoke")) as GameObject;
				particles.transform.parent = parent.drawer.drawBody;
				particles.transform.position = parent.transform.position;
			}
			// b makes the trail particles spawn once per use; registering them with
			// destroy_on_reset removes them when the parent resets.
			if(!b){
				valkParticles = Instantiate(Resources.Load("valkyrieParticles")) as GameObject;
				valkParticles.transform.parent = parent.drawer.drawBody;
				valkParticles.transform.localPosition = new Vector3(0,0,-5);
				parent.destroy_on_reset.Add(valkParticles);
				b = true;
			}
			drawBodyHeight = drawBodyBaseHeight;
			// At 550 per second², reaching 245 from rest takes about 0.45 s.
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
				camScript.inst.StartRumble(1f, 0.1f, 30);
				soundPlayer.PlaySound(39);
				stepTimer = 0.08f;
			}
			// The sweep runs before the move, so a blocking collider ends the charge before the
			// unit steps into it.
			if(RayTest(parent.truePos + new Vector2(0,6))){
				Finish();
				return;
			}
			parent.truePos += velocity * currentSpeed * unit.fdt();
			// After the timer runs out, speed falls at the same rate, so the charge outlasts
			// fullTimer until speed reaches zero.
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
	bool AlreadyHit(unit u){
		for(int i = 0; i < numHit; i ++){
			if(u == hitAlready[i]) return true;
		}
		return false;
	}
	/// <summary>
	/// This sweeps a radius-5 circle from sword height along the direction of travel, covering this
	/// frame's travel plus 5. Each attackable enemy not yet struck takes 1 damage, a stun, a random
	/// knockback of 80 and a knock-up of 90, and the charge goes on. Hits are handled in the
	/// array's order, so units met before an obstacle in the same sweep are still struck.
	/// </summary>
	bool RayTest(Vector2 origin){
		// While noDamageTimer is positive, the whole sweep is skipped.
		if(noDamageTimer>0){
			noDamageTimer-=unit.fdt();
			return false;
		}

		RaycastHit2D[] allHits = Physics2D.CircleCastAll(parent.truePos+swordOrigin, 5, velocity.normalized, currentSpeed*unit.fdt() + 5, abilityPrefabs.inst.obstHitboxMask);
		if(allHits.Length > 0){
			for(int i = 0; i < allHits.Length; i ++){
				unit u = null;
				if(allHits[i].collider.transform.parent!=null){

					u = allHits[i].collider.transform.parent.GetComponent<unit>();
				}
				if(u!=null && parent.CanAttack(u) && !AlreadyHit(u)){
					unit.DamageReturn ret = u.Damage(this, 1, parent, default(Vector2), false, false);
					hitAlready[numHit] = u;
					numHit++;

					
					if(ret == unit.DamageReturn.damaged){
						abilityPrefabs.SpawnHitEffect(1, u);
					}
					Vector2 randDir = UnityEngine.Random.insideUnitCircle;
					u.Damage(this, 0, HitActions.MakeStun(1), parent);
					u.AddKnockBackVelocity(randDir * 80);
					u.AddKnockUpVelocity(90);
				}
				// A collider with no unit above it counts as an obstacle. The parent bounces back,
				// and returning true makes ActUpdate call Finish.
				if(u == null){
					hitYet = true;
					camScript.inst.StartRumble(1f, 0.2f, 30);
					parent.AddKnockBackVelocity((-velocity).normalized * 50);
					parent.AddKnockUpVelocity(70);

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
		// Looks further ahead along the target's path by an estimate of how many queue points it
		// passes during the charge.
		target = aiTools.TargetForAbility(parent, 1 + queuePoint + Mathf.RoundToInt((target - parent.GetCurrentDragPoint()).magnitude*track.moveSpeed/(5f * chargeSpeed)), out track, 5f);
		// The AI commits only when the target lies within full charge distance and the line from
		// sword height to it is clear of obstacles.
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
	

	void BounceUpdate(){
		Finish();
	}
	/// <summary>
	/// Finish is reached only from the charge branch, after valkParticles has been created there.
	/// </summary>
	void Finish(){
		if(particles!=null){
			particles.GetComponent<ParticleSystem>().Pause();
		}
		parent.drawer.animScale = 1;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing = false;
		ResetWeaponSprite();
		valkParticles.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
	}

}
