/*
 * A shotgun-style blast that sprays pellets at random angles inside a cone. AimUpdate draws a cone
 * reticle toward the mouse, and a click outside the GUI stores clickPos and ends aiming.
 * StartAbility turns clickPos into a direction, and because fullTimer is zero, ActUpdate fires
 * every pellet on its first update and then waits 0.5 s before finishing. _SetStats sizes the
 * range and pellet count from the owner's stats.
 */
using UnityEngine;

[System.Serializable]
public class scatterblast : ability
{
	bool pressing = false;
	SpriteRenderer sr;
	float timer = 1;
	float fullTimer = 1;
	float arrowVelocity = 600f;
	float arrowTimer = 5;
	public Vector2 direction = Vector2.one;
	bool alreadyFired;
	Vector2 origin = new Vector2(0, 6);
	/// <summary>
	/// Pellets per blast; _SetStats sets it to 5 plus strength.
	/// </summary>
	int numShots = 5;

	/// <summary>
	/// Full cone width in degrees; pellets deviate up to half of it each way.
	/// </summary>
	float angle = 30f;

	AutoReticle aut;

	public scatterblast()
	{
		code = 5;
		totalCooldown = 4;
		autoRadius = 64;
		name = "Scatterblast";
		description = "Unit fires a scattering of slugs in a cone.";

		expendsMove = false;
		canUseAbilityAfterward = true;
		noMoveAfterCast = false;
		noMoveDuringCast = false;
		damage = 1;
		no_manual_damage_boost = true;
	}

	public override void Reset() {
		
		firesOver = true;
		alreadyFired = false;
		if (sr == null) {
			sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0,8,0);
		}
		if (parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		}
		else {
			sr.transform.parent = parent.transform; 
		}
		sr.sprite = null;

		code = 5;
		autoRadius = 64;
		fullTimer = 0f;
	}

	protected override void _SetStats(man m) {
		// Range grows by 4 per range point, e.g. range 3 gives 32 + 12 = 44; with strength 2 the
		// blast has 7 pellets.
		range = 32 + m.range * 4;
		numShots = 5 + m.strength;
		damage = 1;
		canUseManual = true;
		canUseAuto = true;
		angle = 30;
		autoAngle = angle;

    }

    public override void AimUpdate()
	{
		Vector2 target = camScript.GetMousePos(false);

		// The click is handled before the reticle is drawn, so that frame skips the reticle
		// update.
		if (unit.mouseClick && !uiCam.overlapGUI) {
			clickPos = target;
			FinishAiming();
			return;
		}

		SetReticle(2);

		if (aut == null) {
			aut = reticle.GetComponent<AutoReticle>();
			aut.owner = parent;
			aut.dotObject = Resources.Load<GameObject>("thickTallBlip");
		}
		aut.hide_direction_lines = true;
		// The reticle bobs toward the mouse by up to 0.4 units.
		aut.transform.position = parent.Position() + (target - parent.Position()).normalized * Mathf.Sin(Time.timeSinceLevelLoad * 6) * 0.4f;
		aut.angle = angle;
		aut.range = range;
		aut.desiredSpaceBetweenDots = 6;
		aut.speed = 0;
	}

	public override void ActUpdate()
	{
		if (!alreadyFired)
		{
			timer -= unit.fdt();
			if (timer < 0f)
			{
				// Seeding from the click x makes the spread repeat for the same click, e.g. x =
				// 12.3456 gives seed 12346.
				Random.InitState(Mathf.RoundToInt(clickPos.x * 1000));
				// 30 degrees become about 0.524 radians, halved to about 0.262, the most any
				// pellet turns either way.
				float angleC = angle * Mathf.PI / 180;
				angleC /= 2;
				Debug.Log(clickPos);
				Debug.Log(direction);
				int numShotsTemp = numShots;
				// Auto use fires a fixed 4 pellets instead of numShots.
				if (was_auto)
				{
					numShotsTemp = 4;
				}
				for (int i = 0; i < numShotsTemp; i++) {
					Vector2 dirNew = tools.RotateVector(direction, Random.Range(-angleC, angleC));
					Debug.Log(dirNew);
					Fire(dirNew);
				}
				soundPlayer.PlayFromResources("sounds/gunshot");
				GameObject g = Instantiate(Resources.Load("blastFire")) as GameObject;

				// The muzzle flash sits 3 units along the aim from the draw body, or from the unit
				// transform if there is none.
				g.transform.position = (parent.drawer.drawBody != null ? parent.drawer.drawBody.position : parent.transform.position) + (Vector3)direction.normalized*3;
				g.transform.forward = direction;


					alreadyFired = true;
				// Half a second passes after the blast before the ability finishes.
				timer = 0.5f;
				
			}
		}
		else
		{
			timer -= unit.fdt();
			if (timer < 0f)
			{
				sr.sprite = null;
				parent.FinishActAbility();
				ResetWeaponSprite();
			}
		}
	}

	public override void StartAbility()
	{
		// Auto tracking is turned off first, so the direction always comes from clickPos and the
		// tracking branch below is not taken.
		useAutoTrack = false;
		alreadyFired = false;

		Vector2 target;
		if (useAutoTrack && tracking != null)
		{
			unit u = tracking;
			tracking = u;
			if (u != null)
			{
				if (u.queuePoints > 2 && u.currentPoint < u.queuePoints)
				{
					target = u.truePos;
				}
				else
				{
					target = u.truePos;
				}
				direction = (target - parent.truePos).normalized;
			}
		}
		else
		{
			direction = (clickPos - parent.truePos).normalized;
			Debug.Log(direction);
			Debug.Log(clickPos);
			Debug.Log(parent.truePos);
		}
		SetWeaponSprite(null);
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
		timer = fullTimer;

		// The bow sits 6 units up when attached to the unit transform, and 1 unit down on the draw
		// body.
		float downAmount = -1f;
		if (sr.transform.parent.GetComponent<unit>() != null)
		{
			downAmount = 6f;
		}
		if (direction.y > 0)
		{
			sr.transform.localPosition = new Vector3(0, downAmount, 1f);
			parent.facingUp = true;
		}
		else
		{
			sr.transform.localPosition = new Vector3(0, downAmount, -1f);
			parent.facingUp = false;
		}
	}

	void Fire(Vector2 dir)
	{
		// Pellets spawn at the unit's position without the origin offset, travel at 600, collide
		// within radius 3 and carry this ability's range as rangeOut.
		alreadyFired = true;
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(dir), true);
		
		GameObject o = Instantiate(Resources.Load("blastBullet")) as GameObject;
		o.GetComponent<arrow>().velocity = dir * arrowVelocity;
		o.GetComponent<arrow>().truePos = parent.truePos;
		o.GetComponent<arrow>().team = parent.team;
		o.GetComponent<arrow>().damage = damage;
		o.GetComponent<arrow>().parent = parent;
		o.GetComponent<arrow>().tracking = tracking;
		o.GetComponent<arrow>().no_hit_freeze = true;
		o.GetComponent<arrow>().OverrideStart();
		o.GetComponent<arrow>().radiusForCollision = 3;
		o.GetComponent<arrow>().rangeOut = range;
	}


	public override void AIEvaluateChild(int queuePoint)
	{
		// The AI fires only at the closest enemy within 500 that is also within range and in clear
		// sight of the drag point raised by origin.
		unit targ = aiTools.FindClosestEnemy(parent, 500f);
		if (targ == null)
		{
			return;
		}
		if (targ != null && Vector2.Distance(parent.GetCurrentDragPoint(), targ.GetHome()) < range)
		{
			if (Physics2D.Linecast(parent.GetCurrentDragPoint()+origin, targ.GetHome(), abilityPrefabs.inst.justObstMask).collider == null)
			{
				parent.aimingPower = this;
				direction = (targ.GetHome() - parent.GetCurrentDragPoint()).normalized;
				clickPos = targ.GetHome();
				parent.spendingLeft = 0f;
				FinishAiming();
			}
		}
	}
}
