/*
 * Implements a thrown healing flask: a vial flies on an arc to a point and, when it comes down,
 * heals every same-team unit inside radius. _SetStats derives the heal amount and throw range from
 * the man's stats. AimUpdate or AIEvaluateChild picks clickPos. StartAbility clamps clickPos and
 * launches the vial, then ActUpdate moves the vial and its shadow each frame until it lands and
 * ends the ability. AIDesiredPosition gives the AI the home of the ally it would heal.
 */
using UnityEngine;

[System.Serializable]
public class cure : ability{

	float radius = 32;
	float maxDist = 128;
	float jumpVelocity = 350;

	float knockUpV = 55;
	float knockBackV = 25;

	bool hit;



	int numSmoke = 10;

	float minDist;

	/// <summary>
	/// Ground-plane velocity of the vial. Height is tracked separately in vialY and vialYVelocity.
	/// </summary>
	Vector2 vialVelocity;
	float vialY;
	float vialYVelocity;

	SpriteRenderer vial;
	SpriteRenderer vialShadow;

	/// <summary>
	/// Ground position of the vial. The shadow is drawn here and the heal circle is centred here.
	/// </summary>
	Vector2 vialPos;


	unit wantToHeal;

	public cure(){
		name = "Cure";
		description = "Unit throws a" +
			"\nhealing flask" +
			"\nto a location," +
			"\nhealing all allies" +
			"\nwithin a circle.";
	}

	protected override void _SetStats(man m){
		isHeal = true;

		firesOver = true;

		totalCooldown = 2;

		canUseAuto = false;
		// Uses integer division: vitality 7 gives 2 + 2 = 4.
		healAmount = 2 + (int)(m.vitality/3);
		heal_formulae = "%VIT/3 + 2";



		radius = 16 + m.range * 6;
		other_formulae = new string[1]{"Radius: %RNGx6 + 16"};

		// Throw range is 100 + 16 × range stat, so a stat of 3 gives 148. maxDist copies it, which
		// caps every throw.
		range = 100 + m.range * 16;
		rng_formulae = "%RNGx16 + 100";

		maxDist = range;

		totalCooldown = 2;
		// The landing circle uses a radius of 24, because this assignment comes last.
		radius = 24;
	}

	public override void Reset(){
		hit = false;

	}


	protected override void _CancelAim(){
		if (reticle != null){
			// The reticle is deactivated here, and AimUpdate reactivates it at the start of every
			// frame.
			reticle.gameObject.SetActive(false);


			reticle.transform.position = new Vector3(-10000,0,0);
			reticle.GetComponent<radialReticle>().parent = null;
			reticle.GetComponent<radialReticle>().radius = radius;
		}


	}

	public override void AimUpdate(){

		if (reticle != null){
			reticle.gameObject.SetActive(true);
		}


		Vector2 MP = (Vector2)(Camera.main.ScreenToWorldPoint(FInput.mousePosition));
		SetReticle(1, radius,0);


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
				reticle.GetComponent<radialReticle>().radius = radius;
			}

			if (reticle != null){
				Vector2 targetPoint = parent.truePos + (MP - parent.truePos).normalized * sDist;

				// Clips against justObstMask rather than obstMask, which crush uses.
				RaycastHit2D rh = Physics2D.Linecast(parent.truePos, targetPoint, abilityPrefabs.inst.justObstMask);

				if (rh.collider != null){
					targetPoint = rh.point;
				}

				reticle.transform.position = tools.RoundVector(targetPoint, -80);
				reticle.GetComponent<radialReticle>().parent = parent;
			}



			if (unit.mouseClick && !uiCam.overlapGUI){

				// clickPos comes from the reticle, so it is already clamped, clipped at obstacles
				// and rounded.
				clickPos = (Vector2)reticle.transform.position;

				if (reticle != null){
					reticle.transform.position = new Vector3(-10000,0,0);
					reticle.GetComponent<radialReticle>().parent = null;
				}

				tools.CreateFromResources("leapExplosion").transform.position = (Vector3)clickPos;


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

		// Clamps again because AIEvaluateChild sets clickPos straight from an ally's home. With
		// maxDist 148, a point 200 away is pulled back to 148.
		if ((clickPos - parent.Pos()).magnitude > maxDist){
			Debug.Log(clickPos);
			clickPos = parent.Pos() + (clickPos - parent.Pos()).normalized * maxDist;
		}
		else if ((clickPos - parent.Pos()).magnitude < minDist){
			Debug.Log("AA" + clickPos);
			clickPos = parent.Pos() + (clickPos - parent.Pos()).normalized * minDist;
		}

		tools.CreateFromResources("leapExplosion").transform.position = (Vector3)clickPos;

		float upGravity = parent.status.knockUpGravity;

		// Same arc timing as crush: t = 2 × 350 / gravity, and the ground speed is the distance
		// divided by t.
		float t = jumpVelocity * 2 /upGravity;

		float targetDist = Vector2.Distance(clickPos, parent.truePos);

		float moveSpeed = targetDist/ t;

		vial = tools.CreateFromResources("vialObj").GetComponent<SpriteRenderer>();
		vial.transform.parent = manager.inst.transform;

		vialShadow = vial.transform.Find("vialShadow").GetComponent<SpriteRenderer>();



		vialVelocity = (clickPos - parent.Pos()).normalized * moveSpeed;
		vialYVelocity = jumpVelocity;

		vialPos = parent.Pos();

		// The vial starts 7 units above the ground.
		vialY = 7;

		soundPlayer.PlaySound(19);

	}

	public override void ActUpdate(){


		// Steps the vial each frame: moves it along the ground, lowers vertical speed by gravity,
		// then updates the height.
		vialPos += vialVelocity * unit.fdt();
		vialYVelocity -= parent.status.knockUpGravity * unit.fdt();
		vialY += vialYVelocity * unit.fdt();


		// The vial is drawn at its height above the ground point, and the shadow at the ground
		// point. Both take z from 0.01 of the ground y.
		vial.transform.position = tools.RoundVector(vialPos + new Vector2(0,vialY), 0.01f*vialPos.y);
		vialShadow.transform.position = tools.RoundVector(vialPos, 0.01f*vialPos.y);

		// The vial lands when its height drops to 1 or below.
		if (vialY <= 1){

			GameObject healEffect = Object.Instantiate(Resources.Load("healSplode")) as GameObject;
			healEffect.transform.position = vialPos;
		
			soundPlayer.PlaySound(18);

			// Heals every same-team unit whose hitbox overlaps the circle, which can include the
			// thrower. The heal sound plays once per landing, however many allies are healed.
			Collider2D[] colliders = Physics2D.OverlapCircleAll(vialPos, radius, abilityPrefabs.inst.justHitBoxMask);

			bool soundPlayed = false;

			for (int i = 0; i < colliders.Length; i++){
				unit targ = colliders[i].transform.parent.GetComponent<unit>();

				if (targ != null){

					if (targ.team == parent.team){

						targ.HealWithEffect(healAmount);

						if (!soundPlayed){
							soundPlayed = true;
							soundPlayer.PlaySound(26);
						}
					}



				}


			}

			((vial.GetComponent<anim2D>())).Die();


			parent.FinishActAbility(false);
		}

	}

	public override void AIEvaluateChild(int queuePoint){
		// The AI needs a commander to choose the heal target; without one it does nothing.
		unit target = parent.commander != null ? parent.commander.FindHealTarget(parent) : null;

		if (target == null){
			return;
		}

		// The AI aims at the ally chosen for healing, if within range.
		if (Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < maxDist * 0.9f){
			// Also requires a clear line from +6 height and a 16 × 16 box around the drag point
			// free of obstacles.
			RaycastHit2D obstHit = Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0,6), target.GetHome(), abilityPrefabs.inst.justObstMask);
			if (obstHit.collider == null){
				Vector2 check = new Vector2(8,8);
				if (Physics2D.OverlapArea(parent.GetCurrentDragPoint() - check, parent.GetCurrentDragPoint() + check, abilityPrefabs.inst.justObstMask) == null){
					parent.aimingPower = this;
					clickPos = target.GetHome();
					parent.spendingLeft = 0;
					FinishAiming();
				}
			}
		}
	}

	public override Vector2 AIDesiredPosition(){

		Debug.Log(name);

		// Clears wantToHeal on every call.
		wantToHeal = null;

		// Returns Vector2.zero when there is no commander or no heal target.
		if (parent.commander == null){
			return Vector2.zero;
		}


		unit tar = parent.commander.FindHealTarget(parent);

		if (tar != null){
			return tar.GetHome();
		}

		return Vector2.zero;
	}



}
