/*
 * Implements a leap: the unit is launched on an arc toward targetPos and, on landing, damages and
 * knocks up every attackable unit near it. AimUpdate or AIEvaluateChild sets targetPos.
 * StartAbility launches the unit through its knock-up and knock-back velocities, with the
 * horizontal speed chosen so the arc ends at targetPos. ActUpdate waits until the unit's status
 * reports it is no longer knocked up. It then resolves the landing in one frame and ends the
 * ability.
 */
using UnityEngine;

[System.Serializable]
public class crush : ability{

	/// <summary>
	/// Radius of the landing blast. It also sets the spread of the launch smoke.
	/// </summary>
	float radius = 20;
	/// <summary>
	/// Longest allowed leap. Aiming clamps the target distance to this, so a cursor 200 away lands
	/// 128 away.
	/// </summary>
	float maxDist = 128;
	float jumpVelocity = 175;

	bool hit;

	float knockUpV = 85;
	float knockBackV = 25;

	public Vector2 targetPos;


	int numSmoke = 10;

	float minDist;

	GameObject aerialParticles;

	public crush(){
		code = 13;
		totalCooldown = 3;
		name = "Crush";
		description = "Unit leaps to " +
			"\ntarget, hitting all" +
			"\nenemies withing" +
			"\nthe blast radius.";

	}

	public override void Reset(){
		hit = false;
		code = 13;
		totalCooldown = 3;
		name = "Crush";
		// Damage equals the man's strength and is recomputed on every reset.
		damage = GetParentMan().strength;
		autoRadius = 64;
		description = "Unit leaps to " +
			"\ntarget, hitting all" +
			"\nenemies withing" +
			"\nthe blast radius.";
		canUseAuto = false;
	}

	protected override void _CancelAim(){
		reticle = abilityPrefabs.inst.leapReticle;

		if (reticle != null){
			reticle.transform.position = new Vector3(-10000,0,0);
			reticle.GetComponent<radialReticle>().parent = null;
		}

	}

	public override void AimUpdate(){
			
		Vector2 MP = (Vector2)(Camera.main.ScreenToWorldPoint(FInput.mousePosition));
		SetReticle(1,0,0);


		if (Vector2.Distance(MP, parent.truePos) > 0){
			float sDist = Vector2.Distance(MP, parent.truePos);

			if (sDist > maxDist){
				sDist = maxDist;
			}
			if (sDist < minDist){
				sDist = minDist;
			}

			if (reticle != null){
				reticle.transform.position = tools.RoundVector(parent.truePos + (MP - parent.truePos).normalized * sDist, -80);
				reticle.GetComponent<radialReticle>().parent = parent;
			}

			if (reticle != null){
				Vector2 targetPoint = parent.truePos + (MP - parent.truePos).normalized * sDist;

				RaycastHit2D rh = Physics2D.Linecast(parent.truePos, targetPoint, abilityPrefabs.inst.obstMask);

				if (rh.collider != null){
					targetPoint = rh.point;
				}

				reticle.transform.position = tools.RoundVector(targetPoint, -80);
				reticle.GetComponent<radialReticle>().parent = parent;
			}


			if (unit.mouseClick && !uiCam.overlapGUI){
				// The leap target uses the clamped distance with the same obstacle clip applied to
				// the reticle, so the landing point stops at the wall the reticle stops at.
				targetPos = parent.truePos + (MP - parent.truePos).normalized * sDist;

				RaycastHit2D clickHit = Physics2D.Linecast(parent.truePos, targetPos, abilityPrefabs.inst.obstMask);
				if (clickHit.collider != null){
					targetPos = clickHit.point;
				}

				if (reticle != null){
					reticle.transform.position = new Vector3(-10000,0,0);
					reticle.GetComponent<radialReticle>().parent = null;
				}

				FinishAiming();
			}


		}
		else{
			if (reticle != null){
				reticle.transform.position = new Vector3(-10000,0,0);
			}
		}

	}

	public override void StartAbility(){

		float upGravity = parent.status.knockUpGravity;

		// t is the time a launch at jumpVelocity takes to rise and fall back under knockUpGravity,
		// 2v/g. Dividing the distance by t gives a ground speed that lands on targetPos. For
		// example, with gravity 700, t = 0.5 s, and a 100-unit leap needs 200 per second.
		float t = jumpVelocity * 2 /upGravity;

		float moveSpeed = Vector2.Distance(targetPos, parent.truePos) / t;

		parent.AddKnockBackVelocity((targetPos - parent.truePos).normalized * moveSpeed);
		parent.AddKnockUpVelocity(jumpVelocity);

		aerialParticles = Object.Instantiate(Resources.Load("crushAerialParticles")) as GameObject;
		aerialParticles.transform.parent = parent.drawer.drawBody;
		aerialParticles.transform.localPosition = Vector3.zero;

		// Spawns five puffs (numSmoke / 2) within 6 units (radius × 0.3). Each is lifted 0 to 12
		// units, with z taken from 0.01 of its y.
		for (int i = 0; i < numSmoke/2; i++){
			GameObject newSmoke = Object.Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
			newSmoke.transform.position = (Vector3)(Random.insideUnitCircle * radius * 0.3f + parent.truePos);

			float add = Random.Range(0f, 12f);
			newSmoke.transform.position += new Vector3(0,add, 0.01f * newSmoke.transform.position.y);

			if (spriteRef.inst != null){
				newSmoke.transform.parent = spriteRef.GetTransform();
			}

		}

		soundPlayer.PlaySound(19);

	}

	public override void ActUpdate(){

		// Landing is detected when the knocked-up state ends; every frame before that does
		// nothing.
		if (!parent.status.knockedUp){

			if (aerialParticles != null){
				Object.Destroy(aerialParticles);
			}

			// Damages each attackable unit whose hitbox overlaps the 20-unit circle, then knocks
			// it 25 outward and 85 up.
			Collider2D[] colliders = Physics2D.OverlapCircleAll(parent.truePos, radius, abilityPrefabs.inst.justHitBoxMask);

			for (int i = 0; i < colliders.Length; i++){
				unit targ = colliders[i].transform.parent.GetComponent<unit>();

				if (targ != null && parent.CanAttack(targ)){
					targ.Damage(this, damage, parent, new Vector2());

					targ.AddKnockBackVelocity((targ.truePos - parent.truePos).normalized * knockBackV);
					targ.AddKnockUpVelocity(knockUpV);

				}


			}

			GameObject newObj = Object.Instantiate(Resources.Load("cannonSplode"), parent.truePos, Quaternion.identity) as GameObject;

			camScript.inst.StartRumble(5, 0.7f, 30);
			soundPlayer.PlaySound(18);
			soundPlayer.PlayFromResources("sounds/cannonhit",1f,1f);

			// Halves the unit's remaining knock-back velocity before ending the ability.
			parent.status.knockBackVelocity = parent.status.knockBackVelocity / 2;

			parent.FinishActAbility(false);
		}

	}

	public override void AIEvaluateChild(int queuePoint){
		// The AI targets the closest enemy within 500. It leaps only when that enemy's home is
		// under 115.2 (90% of 128), the line from +6 height is clear, and a 16 × 16 box around the
		// drag point holds no obstacle.
		unit target = aiTools.FindClosestEnemy(parent, 500, false);

		if (target == null){
			return;
		}

		if (Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < maxDist * 0.9f){
			RaycastHit2D obstHit = Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0,6), target.GetHome(), abilityPrefabs.inst.obstMask);
			if (obstHit.collider == null){
				Vector2 check = new Vector2(8,8);
				if (Physics2D.OverlapArea(parent.GetCurrentDragPoint() - check, parent.GetCurrentDragPoint() + check, abilityPrefabs.inst.obstMask) == null){
					parent.aimingPower = this;
					targetPos = target.GetHome();
					parent.spendingLeft = 0;
					FinishAiming();
				}
			}
		}
	}

}
