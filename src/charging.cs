/*
 * Two melee dash abilities share one pattern: the player aims with the mouse (or the AI picks a
 * point), StartAbility sets the direction and the weapon sprite, and ActUpdate moves the owning
 * unit every step until a hit, a wall or a stop calls Finish. chainblade lunges fast, hides its
 * user on the first enemy hit, then jumps between nearby enemies every 0.1s and only applies
 * damage to all of them after an exit move. charge first plays a short hop on the draw body, then
 * runs in a line that may steer toward a tracked unit and damages the first attackable unit it
 * touches. Both keep their per-use state in fields that Reset and StartAbility must set before
 * ActUpdate runs.
 */
using UnityEngine;

[System.Serializable]
public class chainblade : ability
{
	/// <summary>
	/// Set in RayTest when the lunge touches a unit or a wall; cleared by Reset.
	/// </summary>
	private bool hitYet;
	private unit hit;
	public Vector2 velocity;
	private float timer;
	private float fullTimer = 0.15f;
	private bool pressing;
	private float currentSpeed;
	private Vector2 swordOrigin = new Vector2(0,6f);
	public int damage = 8;
	private float chargeSpeed = 500f;
	private float acceleration = 9500f;
	private bool chaining;
	private Vector2 currentChainDirection = Vector2.one;
	/// <summary>
	/// Units struck so far, in hit order; only the first numVictims entries count. Reset allocates
	/// 45 slots, far more than maxVictims.
	/// </summary>
	private unit[] victims;
	private int numVictims;
	private float chainTimer;
	private float fullChainTimer = 0.1f;
	/// <summary>
	/// Radius searched around the last victim for the next chain target.
	/// </summary>
	private float chainRange = 48f;
	private unit nextVictim;
	private float smokeTimer;
	private float stepTimer;
	/// <summary>
	/// Knockback speed applied to the user by Exit, along the last chain direction.
	/// </summary>
	private float exitVelocity = 95f;
	private float exitUpVelocity = 25f;
	public float hitVelocity;
	public int maxVictims = 2;
	private float init_timer;
	public chainblade()
	{
		code = 16;
		totalCooldown = 0;
		name = "Chainblade";
		description = "Unit lunges. Upon hit, can chain to another nearby enemy.";
	}
	protected override void _SetStats(man m)
	{
		totalCooldown =  3;	
		numHits = 2;
		// Integer division: strength 5 gives 1 + 2 = 3 damage.
		damage = 1 + m.strength/2;
	}
	public override void Reset()
	{
		swordOrigin = new Vector2(0,6f);
		hitYet = false;
		hit = null;
		timer = fullTimer;
		smokeTimer = 0f;
		// Keeps at least 1 damage per victim whatever _SetStats produced.
		if(damage  <= 0)
		{
			damage = 1;
		}
		numVictims = 0;
		victims = new unit[45];
		chaining = false;
		nextVictim = null;
		autoRadius = 32f;
		// Ties the chain length to numHits, which _SetStats sets to 2, so one lunge hits at most
		// two units.
		maxVictims = numHits;
	}
	/// <summary>
	/// Spawns a burst parented to the victim's drawBody when it has one, so it follows that sprite,
	/// then lays 10 slash sprites along a random line through the victim: offsets 2*(i-5) run from
	/// -10 to +8 and start frames (10-i)/2 run from 5 down to 0.
	/// </summary>
	public void SlashEffect(unit victim, Vector2 direction)
	{
		GameObject b = (GameObject)MonoBehaviour.Instantiate(abilityPrefabs.inst.midBurst);
		Vector2 t = new Vector2(0f, 7f);
		if(victim.transform.Find("drawBody") != null)
		{
			t = (Vector2)victim.transform.Find("drawBody").transform.localPosition;
		}
		b.transform.position = tools.RoundVector(victim.truePos+t, -50f);
		b.transform.parent = victim.transform;
		if(victim.transform.Find("drawBody") != null)
		{
			b.transform.parent = victim.transform.Find("drawBody");
		}
		soundPlayer.PlaySound(9);
		Vector2 randomCircle = Random.insideUnitCircle.normalized;
		for (int i = 0; i < 10; i++)
		{
			GameObject slash = (GameObject)MonoBehaviour.Instantiate(abilityPrefabs.inst.parryEx);
			Vector2 t2 = new Vector2(0f, 7f);
			if(victim.transform.Find("drawBody") != null)
			{
				t2 = (Vector2)victim.transform.Find("drawBody").transform.localPosition;
			}
			slash.transform.position = tools.RoundVector(victim.truePos + t2 +randomCircle*2f*(i-5), -50f);
			slash.GetComponent<anim2D>().currentFrame = (10-i)/2;
		}
	}
	/// <summary>
	/// Each call moves the reticle to the lunge end point, 500 * 0.15 = 75 units from the sword
	/// origin toward the mouse, cut short where the obstacle mask is hit.
	/// </summary>
	public override void AimUpdate()
	{
		Vector2 mousePoint = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		SetReticle(0, 0f, 0);
		if(Vector2.Distance(mousePoint, parent.truePos) > 0)
		{
			float chargeDist = chargeSpeed*fullTimer;
			if(reticle != null)
			{
				Vector2 point = parent.truePos + swordOrigin + (mousePoint - (parent.truePos + swordOrigin)).normalized*chargeDist;
				RaycastHit2D ray = Physics2D.Linecast(parent.truePos + swordOrigin, point, (int)abilityPrefabs.inst.obstMask);
				if(ray.collider != null)
				{
					point = ray.point;
				}
				reticle.transform.position = tools.RoundVector(point, -80f);
			}
			// A click outside the GUI sets pressing and is committed by the next check in the same
			// call; a click over the GUI only clears pressing.
			if(unit.mouseClick && !uiCam.overlapGUI){
				pressing = true;
			}
			if(unit.mouseClick && !uiCam.overlapGUI && pressing){
				velocity = (mousePoint - parent.truePos).normalized;
				if(reticle != null)
				{
					// Parks the reticle far away so it stops showing once aiming ends.
					reticle.transform.position = new Vector3(-10000,0,0);
				}
				FinishAiming();
				pressing = false;
			}else if(unit.mouseClick){
				pressing = false;
			}
		}else{
			if(reticle != null)
			{
				reticle.transform.position = new Vector3(-10000,0,0);
			}
		}
	}
	public override void StartAbility ()
	{
		// With a tracked target, leads it: its last per-step movement divided by unit.fdt() gives
		// a velocity, scaled by the time the lunge needs to cover the current distance at
		// chargeSpeed. Example: target 100 units away moving 50 per second, lead time 100/500 =
		// 0.2s, aim 10 units ahead.
		if(useAutoTrack && tracking != null)
		{
			unit t = tracking;
			if(t != null)
			{
				Vector2 point = t.truePos + ((t.truePos - t.prevPos)/unit.fdt())*((t.truePos - parent.truePos).magnitude/chargeSpeed);
				velocity = (point - parent.truePos).normalized;
			}
		}else{
			velocity = (clickPos - parent.truePos).normalized;
		}
		// ActUpdate waits out these 0.25s before the unit starts moving.
		init_timer = 0.25f;
		soundPlayer.PlaySound(25);
		if(velocity.y > 0){
			parent.facingUp = true;
			parent.drawer.currentState = 1;
		}else{
			parent.facingUp = false;
			parent.drawer.currentState = 0;
		}
		parent.drawer.SetDisplacement();
		// Finish clears this flag again, so each use must end through Finish.
		parent.drawer.stopDisplacing = true;
		if(GetParentMan().currentWeapon != null)
		{
			SetSword();
		}
		// Starts from the walking speed so a moving unit does not slow down when the lunge begins.
		if(parent.moving)
		{
			currentSpeed = parent.moveSpeed;
		}else{
			currentSpeed = 0f;
		}
	}
	private void SetSword()
	{
		parent.drawer.wep.transform.localScale = Vector3.one;
		Sprite s;
		// Chooses the sprite by the larger axis of the direction: 0 right, 2 left, 1 up, 3 down;
		// equal axes fall to the vertical pair.
		if(Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y))
		{
			if(velocity.x > 0)
			{
				s = abilityPrefabs.inst.chargeWeapons[0];
			}else{
				s = abilityPrefabs.inst.chargeWeapons[2];
			}
		}else{
			if(velocity.y > 0)
			{
				s = abilityPrefabs.inst.chargeWeapons[1];
			}else{
				s = abilityPrefabs.inst.chargeWeapons[3];
			}
		}
		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = s;
	}
	public override void ActUpdate ()
	{
		if(init_timer > 0f)
		{
			init_timer -= unit.fdt();
			return;
		}
		// Chain phase: the user is hidden and frozen; each 0.1s one more victim is added. With
		// maxVictims 2, the first hit is victim 1, after 0.1s victim 2 is added, Exit runs and the
		// timer is set to 0.4s, and when that expires DamageAndFinish damages both.
		if(chaining)
		{
			chainTimer -= unit.fdt();
			if(chainTimer < 0f)
			{
				if(nextVictim == null || numVictims >= maxVictims)
				{
					DamageAndFinish();
					return;
				}else{
					victims[numVictims] = nextVictim;
					// Direction from the previous victim to the new one; Exit uses it to place and
					// push the user.
					currentChainDirection = (victims[numVictims].truePos - victims[numVictims - 1].truePos).normalized;
					SlashEffect(nextVictim, currentChainDirection);
					numVictims++;
					// Searches from the new victim after numVictims is raised, so
					// CheckVictimsArray already excludes it.
					unit ch = FindChainTarget(nextVictim);
					nextVictim = ch;
					chainTimer = fullChainTimer;
					if(nextVictim == null || numVictims >= maxVictims)
					{
						chainTimer = fullChainTimer*4f;
						Exit();
						return;
					}
				}
			}
			return;
		}
		// Runs for fullTimer, 0.15s: speed rises by 9500 per second up to 500, so from rest the
		// cap is reached in about 0.053s.
		timer -= unit.fdt();
		if(currentSpeed < chargeSpeed && timer > 0)
		{
			currentSpeed += unit.fdt()*acceleration;
		}
		if(currentSpeed > chargeSpeed)
		{
			currentSpeed = chargeSpeed;
		}
		if(currentSpeed > currentSpeed*0.65f)
		{
			parent.drawer.animScale = 2f;
		}else{
			parent.drawer.animScale = 1f;
		}
		smokeTimer -= unit.fdt();
		if(smokeTimer < 0f)
		{
			GameObject g = (GameObject)MonoBehaviour.Instantiate(abilityPrefabs.inst.kickSmoke);
			g.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle*5f + parent.truePos, parent.truePos.y*0.01f);
			smokeTimer = 0.05f;
		}
		stepTimer -= unit.fdt();
		if(stepTimer < 0)
		{
			soundPlayer.PlaySound(16);
			stepTimer = 0.16f;
		}
		// A hit that starts chaining returns false here; only a wall bump returns true and ends
		// the lunge at once.
		if(RayTest(parent.truePos + new Vector2(0,6)))
		{
			Finish();
			return;
		}
		parent.truePos += velocity*currentSpeed*unit.fdt();
		// Once timer runs out the same acceleration is used as braking, and Finish runs when speed
		// reaches zero.
		if(timer <= 0 && !chaining)
		{
			currentSpeed -= unit.fdt()*acceleration;
			if(currentSpeed <= 0)
			{
				Finish();
			}
		}
	}
	/// <summary>
	/// Returns the nearest unit within chainRange of from whose hitbox is on the hitbox mask and
	/// that the user may attack, skipping the user, from and anything already in victims; null when
	/// there is none.
	/// </summary>
	public unit FindChainTarget(unit from)
	{
		float closest = 100000f;
		unit chainTarget = null;
		Collider2D[] cols = Physics2D.OverlapCircleAll(from.truePos,chainRange, (int)abilityPrefabs.inst.justHitBoxMask);
		foreach(Collider2D coll in cols)
		{
			Transform t = coll.transform;
			unit u = t.parent.GetComponent<unit>();
			if( u != null && u != parent && parent.CanAttack(u) && u != from && !CheckVictimsArray(u))
			{
				// The first valid unit is always taken, then replaced only by a strictly closer
				// one.
				if(chainTarget == null || Vector2.Distance(u.truePos, from.truePos) < closest)
				{
					chainTarget = u;
					closest = Vector2.Distance(u.truePos, from.truePos);
				}
			}
		}
		return chainTarget;
	}
	/// <summary>
	/// Linear scan of the filled part of victims only.
	/// </summary>
	public bool CheckVictimsArray(unit u)
	{
		for(int i = 0; i < numVictims; i++)
		{
			if(victims[i] == u)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Places the user past the last victim: 14 units along the chain direction, or 75% of the way
	/// to a wall that lies closer. Example: a wall 8 units away puts the user 6 units out.
	/// </summary>
	public void Exit()
	{
		RaycastHit2D ray = Physics2D.Raycast(victims[numVictims-1].truePos, currentChainDirection,14f, (int)abilityPrefabs.inst.obstMask);
		if(ray.collider != null){
			parent.truePos = victims[numVictims-1].truePos + (ray.point - victims[numVictims-1].truePos)*0.75f;
		}else{
			parent.truePos = victims[numVictims-1].truePos + (currentChainDirection.normalized)*14f;
		}
		// Undoes the zero scale set by RayTest so the user is visible again.
		parent.transform.localScale = Vector3.one;
		parent.AddKnockBackVelocity(currentChainDirection*exitVelocity);
		// With two victims the draw body is lifted to 8 + 2*3 = 14.
		parent.SetDrawBodyY(8 + numVictims*3);
		ResetWeaponSprite();
	}
	/// <summary>
	/// All chained victims take damage at once, after the exit move, not when they were touched.
	/// </summary>
	public void DamageAndFinish()
	{
		for(int i = 0; i < numVictims; i++)
		{
			victims[i].Damage(this, damage, parent, Vector2.zero, false, false);
		}
		soundPlayer.PlaySound(20);
		Finish();
		return;
	}
	private bool RayTest(Vector2 origin)
	{

		// Casts from the sword origin along the lunge for this step's travel plus 5 units, so fast
		// steps cannot pass through a target between updates.
		RaycastHit2D[] r = Physics2D.RaycastAll(parent.truePos + swordOrigin ,velocity.normalized, currentSpeed*unit.fdt() + 5f, (int)abilityPrefabs.inst.obstHitboxMask);
		if(r.Length > 0)
		{
			for(int i = 0;i < r.Length;i++)
			{
				// Colliders without a parent cannot belong to a unit and are skipped.
				if(r[i].collider == null || r[i].collider.transform.parent == null)
				{
					continue;
				}
				unit u = r[i].collider.transform.parent.GetComponent<unit>();
				// First attackable unit: it becomes victim 0, the user is hidden by scaling to
				// zero and the chain phase begins.
				if(u != null && parent.CanAttack(u))
				{
					
					hitYet = true;
					hit = u;
					victims[0] = u;
					unit ch = FindChainTarget(u);
					currentChainDirection = (u.truePos - parent.truePos).normalized;
					SlashEffect(u, u.truePos - parent.truePos);
					numVictims++;
					chaining = true;
					parent.transform.localScale = Vector3.zero;
					chainTimer = fullChainTimer;
					nextVictim = ch;
					// No second target nearby: exit at once, and the 0.4s timer leads to
					// DamageAndFinish on this single victim.
					if(nextVictim == null)
					{
						chainTimer = fullChainTimer*4f;
						Exit();
						return false;
					}	
					return false;
					
				}		
				// A collider with no unit is a wall: bounce the user back and up and report true
				// so ActUpdate finishes.
				if(u == null)
				{
					
					hitYet = true;

					parent.AddKnockBackVelocity((-velocity).normalized*50f);
					parent.AddKnockUpVelocity(70f);

					return true;
				}     
			}
		}
		return false;
	}
	public override void AIEvaluateChild(int queuePoint)
	{
		unit target;
		Vector2 targetPoint = aiTools.TargetForAbility(parent, queuePoint, out target, 5f, false);
		if(target == null)
		{
			return;
		}
		// Looks further ahead in the target's queue the faster the target moves and the farther it
		// is.
		targetPoint = aiTools.TargetForAbility(parent, 1 + queuePoint + Mathf.RoundToInt((targetPoint - parent.GetCurrentDragPoint()).magnitude*target.moveSpeed/(5f*chargeSpeed)), out target, 5f, false);
		// Accepts only targets within 80% of the lunge length, 0.8 * 75 = 60 units, with no
		// obstacle between them.
		if(targetPoint != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(), targetPoint) < chargeSpeed*(fullTimer)*(0.8f))
		{
			RaycastHit2D ray = Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0,6),targetPoint, (int)abilityPrefabs.inst.obstMask);
			if(ray.collider == null)
			{
				parent.aimingPower = this;
				velocity = (targetPoint - parent.GetCurrentDragPoint()).normalized;
				// Commits the AI to this ability as if the player had clicked.
				parent.spendingLeft = 0;
				FinishAiming();
			}
		}
	}
	/// <summary>
	/// Restores what StartAbility changed: animation speed, displacement and the equipped weapon
	/// sprite.
	/// </summary>
	private void Finish()
	{
		parent.drawer.animScale = 1;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing = false;
		if(GetParentMan().currentWeapon != null)
		{
			parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetWeapon(false, false, GetParentMan().currentWeapon.wepType);
        }
	}
}

[System.Serializable]
public class charge : ability
{
	private bool hitYet;
	private unit hit;
	public Vector2 velocity;
	private float timer;
	private float fullTimer = 0.8f;
	private bool pressing;
	private float currentSpeed;
	private Vector2 swordOrigin = new Vector2(0,6f);
	private float chargeSpeed = 100f;
	private float acceleration = 550f;
	/// <summary>
	/// While positive, RayTest ignores units so a dodging unit is not tested every step.
	/// </summary>
	private float noDamageTimer;
	private float drawBodyBaseHeight;
	private float drawBodyHeight;
	private float drawBodyVelocity;
	private float drawBodyBaseVelocity = 90;
	private float drawBodyAcceleration;
	/// <summary>
	/// Seconds spent hopping before the run begins.
	/// </summary>
	private float hopLength = 0.3f;
	private float smokeTimer;
	private float stepTimer;
	public float hitVelocity;
	/// <summary>
	/// Direction at start; tracking is dropped once steering would turn too far from it.
	/// </summary>
	private Vector2 originalDirection = Vector2.zero;
	private Vector2 moveDir = Vector2.zero;
	public charge()
	{
		name = "Charge";
		description = "Unit hops, then \ncharges in a line.";
	}
	protected override void _SetStats(man m)
	{
		numHits = 1;
		totalCooldown = 2;
		// Example: strength 4, range 2, speed 3 gives damage 3, range 30 + 21 + 100 = 151 and
		// autoRadius 40.
		damage = 1 + m.strength/2;
		dmg_formulae = "%STR/2 + 1";
		range = m.range*15f + m.speed*7 + 100f;
		rng_formulae = "%RNGx15 + %SPDx7+100";
		autoRadius = 28f + m.range*6;
		adj_formulae = "%RNGx6 + 28";
		// Speed needed to cover range in fullTimer: 151 / 0.8 = 188.75 per second.
		chargeSpeed = range/fullTimer; 
	}
	public override void Reset()
	{
		swordOrigin = new Vector2(0,6f);
		hitYet = false;
		hit = null;
		// 0.8 + 0.3 = 1.1s: ActUpdate hops while timer is at least 0.8, then runs the rest.
		timer = fullTimer + hopLength;
		smokeTimer = 0f;
	}

	/// <summary>
	/// Returns the point range units from home toward mousePosition, or the first obstacle hit on
	/// the way.
	/// </summary>
	public static Vector2 DoAimCast(Vector2 home, Vector2 mousePosition, float range)
	{
		RaycastHit2D ray = Physics2D.Linecast(home, home+ (mousePosition-home).normalized*range, (int)abilityPrefabs.inst.obstMask);
		if(ray.collider != null){
				return ray.point;
		}else{
			return home + (mousePosition-home).normalized*range;
		}
	}
	public override void AimUpdate ()
	{
		Vector2 mousePoint = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		SetReticle(0, 0f, 0);
		if(Vector2.Distance(mousePoint, parent.truePos) > 0)
		{
			float chargeDist = range;
			if(reticle != null)
			{
				Vector2 point = parent.truePos + (mousePoint - parent.truePos).normalized*chargeDist;
				RaycastHit2D ray = Physics2D.Linecast(parent.truePos, point, (int)abilityPrefabs.inst.obstMask);
				if(ray.collider != null)
				{
					point = ray.point;
				}
				reticle.transform.position = tools.RoundVector(point, -80f);
			}
			if(unit.mouseClick && !uiCam.overlapGUI){
				pressing = true;
			}
			if(unit.mouseClick && !uiCam.overlapGUI && pressing){
				velocity = (mousePoint - parent.truePos).normalized;
				// StartAbility aims at this stored point when it is not auto tracking.
				clickPos = (Vector2)camScript.GetMousePos(true);
				FinishAiming();
				pressing = false;
			}else if(unit.mouseClick){
				pressing = false;
			}
		}else{
			if(reticle != null)
			{
				reticle.transform.position = new Vector3(-10000,0,0);
			}
		}
	}
	public override void StartAbility ()
	{
		b = false;
		if(useAutoTrack && tracking != null)
		{
			unit t = tracking;
			if(t != null)
			{
				Vector2 mouseLoc;
				if(t.queuePoints > 2 && t.currentPoint < t.queuePoints)
				{
					mouseLoc = t.truePos;
				}else{
					mouseLoc = t.truePos;
				}
				velocity = (mouseLoc - (Vector2)parent.truePos).normalized;
				originalDirection = velocity.normalized;

				if(t.status.knockedUp && t.status.knockUpVelocity < 0f)
				{
					Vector3 pos = t.GetDrawBody().localPosition;
					if(pos.y < 15f)
					{
						mouseLoc = t.truePos;
					}
				}
			}
		}else{
			velocity = (clickPos - Pos()).normalized;
		}
		if(velocity.y > 0){
			parent.facingUp = true;
			parent.drawer.currentState = 1;
		}else{
			parent.facingUp = false;
			parent.drawer.currentState = 0;
		}
		if(velocity.x > 0){
			parent.facingLeft = false;
		}else{
			parent.facingLeft = true;
		}
		parent.drawer.SetDisplacement();
		parent.drawer.animScale = 4f;
		SetSword();
		// The hop is measured from the current draw body height, which the run and RayTest
		// restore.
		drawBodyBaseHeight = parent.drawer.drawBody.localPosition.y;
		drawBodyHeight = drawBodyBaseHeight;
		drawBodyVelocity = drawBodyBaseVelocity;
		// Makes the hop land after hopLength: velocity 90 with acceleration -600 turns to -90
		// after 0.3s, peaking 6.75 units up.
		drawBodyAcceleration = -drawBodyVelocity*(2/hopLength);
		if(parent.moving)
		{
			currentSpeed = parent.moveSpeed;
		}else{
			currentSpeed = 0;
		}
	}
	private void SetSword()
	{
		parent.drawer.wep.transform.localScale = Vector3.one;
		parent.drawer.dontSetWeapon = true;
		Sprite s;
		if(Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y))
		{
			if(velocity.x > 0)
			{
				s = abilityPrefabs.inst.chargeWeapons[0];
			}else{
				s = abilityPrefabs.inst.chargeWeapons[2];
			}
		}else{
			if(velocity.y > 0)
			{
				s = abilityPrefabs.inst.chargeWeapons[1];
			}else{
				s = abilityPrefabs.inst.chargeWeapons[3];
			}
		}
		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = s;
	}
	bool b;
	public override void ActUpdate ()
	{
		if(hitYet)
		{
			BounceUpdate();
		}else{
			timer -= unit.fdt();
			// Run phase; the else branch below plays the hop.
			if(timer < fullTimer)
			{
				if(!b)
				{
					b = true;
				}
				drawBodyHeight = drawBodyBaseHeight;
				// Acceleration 550 takes about 0.34s to reach 188.75 from rest.
				if(currentSpeed < chargeSpeed && timer > 0)
				{
					currentSpeed += unit.fdt()*acceleration;
				}
				if(currentSpeed > chargeSpeed)
				{
					currentSpeed = chargeSpeed;
				}
				if(currentSpeed > currentSpeed*0.65f)
				{
					parent.drawer.animScale = 2f;
				}else{
					parent.drawer.animScale = 1f;
				}
				smokeTimer -= unit.fdt();
				if(smokeTimer < 0f)
				{
					GameObject g = (GameObject)MonoBehaviour.Instantiate(abilityPrefabs.inst.kickSmoke);
					g.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle*5f + parent.truePos, parent.truePos.y*0.01f);
					smokeTimer = 0.05f;
				}
				stepTimer -= unit.fdt();
				if(stepTimer < 0)
				{
					soundPlayer.PlaySound(16);
					stepTimer = 0.16f;
				}
				Vector2 trueVel = velocity;
				// Steers toward the tracked unit each step, but stops tracking once that would
				// turn more than 45 degrees from the start direction.
				if(tracking != null)
				{
					trueVel = (tracking.truePos - parent.truePos).normalized;
					if(tools.GetAngleRadians(trueVel, originalDirection) > Mathf.PI*0.25f || tools.AngleOverNinety(trueVel, originalDirection))
					{
						tracking = null;
						trueVel = velocity;
					}
				}
				// RayTest casts along moveDir, so it follows this steering.
				moveDir = trueVel;
				if(RayTest(parent.truePos + new Vector2(0,6)))
				{
					parent.drawer.ResetWeapon();
					Finish();
					return;
				}
				parent.truePos += trueVel.normalized*currentSpeed*unit.fdt();
				if(timer <= 0)
				{
					currentSpeed -= unit.fdt()*acceleration;
					if(currentSpeed <= 0)
					{
						Finish();
					}
				}
			}else{
				drawBodyVelocity += drawBodyAcceleration*unit.fdt();
				drawBodyHeight += drawBodyVelocity*unit.fdt();
			}
			// Written every step so the drawer shows the hop height or the restored base.
			parent.drawer.drawBodyHeight = drawBodyHeight;
		}
	}
	private bool RayTest(Vector2 origin)
	{
		// After a dodge, unit hit tests pause for 0.25s so the same unit is not tested again every
		// frame. The unit keeps moving meanwhile, and walls still stop it.
		if(noDamageTimer > 0)
		{
			noDamageTimer -= unit.fdt();
		}
		// A radius 1 circle cast covering this step's travel plus 7.5 units.
		RaycastHit2D[] r = Physics2D.CircleCastAll(parent.truePos, 1f, moveDir.normalized, currentSpeed*unit.fdt() + 7.5f, (int)abilityPrefabs.inst.obstHitboxMask);
		if(r.Length > 0)
		{
			for(int i = 0;i < r.Length;i++)
			{
				if(r[i].collider == null)
				{
					continue;
				}
				unit u = null;
				if(r[i].collider.transform.parent != null)
				{
					u = r[i].collider.transform.parent.GetComponent<unit>();
				}
				if(u != null && noDamageTimer > 0)
				{
					continue;
				}
				if(u != null && parent.CanAttack(u))
				{
					// With onlyAggro set, every other unit is passed over.
					if(parent.onlyAggro != null && parent.onlyAggro != u )
					{
						continue;
					}
					// Damage is applied immediately, unlike chainblade, and only the first unit
					// that is not passed over is struck.
					unit.DamageReturn d = ( u.Damage(this, damage, parent, default(Vector2), false, false));
					if(d == unit.DamageReturn.hit)
					{
						abilityPrefabs.SpawnHitEffect(1, u);
					}
					if(d != unit.DamageReturn.dodged)
					{
						hitYet = true;
						hit = u;

						drawBodyHeight = drawBodyBaseHeight;
						if(u.status != null)
						{
							u.AddKnockBackVelocity((hit.truePos - parent.truePos).normalized*30f);
							u.AddKnockUpVelocity(35f);
						}
						
						// Target and user are pushed apart; the user bounces back 50 and up 80.
						parent.AddKnockBackVelocity((parent.truePos - hit.truePos).normalized*50f);
						parent.AddKnockUpVelocity(80f);
					}else{
						// A dodge pauses unit tests for 0.25s and lets the run continue.
						noDamageTimer = 0.25f;
						return false;
					}
					return true;
				}else{					
					// Attackable units fail the test above; other units are ignored and only a
					// collider with no unit is treated as a wall.
					if(u == null)
					{
						
						hitYet = true;
						soundPlayer.PlayFromResources("sounds/impact", 1f,1f);
						parent.AddKnockBackVelocity((-velocity).normalized*50f);
						parent.AddKnockUpVelocity(70f);
						drawBodyHeight = drawBodyBaseHeight;
						return true;
					}
				}
			}
		}
		return false;
	}
	public override void AIEvaluateChild(int queuePoint)
	{
		unit target;
		Vector2 targetPoint = aiTools.TargetForAbility(parent, queuePoint, out target, 5f, false);
		if(target == null)
		{
			return;
		}
		// Looks further ahead in the target's queue with distance and target speed: 120 units at
		// speed 60 against chargeSpeed 188.75 gives round(7200/943.75) = 8 extra points.
		targetPoint = aiTools.TargetForAbility(parent, 1 + queuePoint + Mathf.RoundToInt((targetPoint - parent.GetCurrentDragPoint()).magnitude*target.moveSpeed/(5f*chargeSpeed)), out target, 5f, false);
		// Only targets within the full run length range, with a clear 6-unit-wide path.
		if(targetPoint != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(), targetPoint) < chargeSpeed*(fullTimer))
		{
			if(ClearShot(parent.GetCurrentDragPoint(), targetPoint, 6f, true, true))
			{
				parent.aimingPower = this;
				velocity = (targetPoint - parent.GetCurrentDragPoint()).normalized;
				parent.spendingLeft = 0;
				FinishAiming();
			}
		}
	}
	/// <summary>
	/// A hit ends the ability on the next update.
	/// </summary>
	private void BounceUpdate()
	{
		Finish();
	}
	private void Finish()
	{
		parent.drawer.ResetWeapon();
		parent.drawer.animScale = 1;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing = false;
		ResetWeaponSprite();
	}
}
