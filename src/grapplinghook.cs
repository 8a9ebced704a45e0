/*
 * Usable weapon that fires a hook in the aimed direction and then runs a per-frame state machine.
 * Aiming places the reticle at full range toward the mouse and stores the click. Use spawns the
 * line, resets state and starts a short hop forward. ActUpdate then runs one phase: hop forward,
 * hop back, pull a hooked unit, pull the user to a wall, or keep throwing. Each exit destroys the
 * line and ends the action.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class grapplinghook : battleWeapon
{
	TensionLine line;
	Vector2 lineTip;
	Vector2 dir;
	Transform hookPoint;
	/// <summary>
	/// Set when the thrown hook hits another unit; a non-null value selects the unit pull phase.
	/// </summary>
	unit unitToPull;
	/// <summary>
	/// Set when the hook hits an obstacle; selects the wall pull phase.
	/// </summary>
	bool pullingToWall;
	/// <summary>
	/// Added to speed by Speed(). It can be negative, which slows the hook or the pull for a while.
	/// </summary>
	float extraSpeed;
	public grapplinghook()
	{
		name = "Grappling Hook";
		description = "Grapples units and surfaces.";
		longDescription = "Pulls unit to user, and pulls user to surfaces.";
		wepType = toolType.none;
		usable = true;
	}

	float range = 64*4;
	float speed = 64*8;

	/// <summary>
	/// Time for the hook to cover its full range, 256 / 512 = 0.5, counted down with unit.fdt() as
	/// the toss lifetime and pull timeout.
	/// </summary>
	float Timer()
	{ return range / speed; }

	public override void Refresh()
	{
		
	}

	float timer = 1;
	/// <summary>
	/// Slack passed to the line drawing, clamped to 0..1 every frame.
	/// </summary>
	float looseness = 1;

	public override void AimUpdateChild()
    {
		user.firesOver = false;
		if (user.reticle == null)
			user.SetReticle(0, 0, 0);
        
        Vector2 mouse = camScript.GetMousePos();
		// The hook origin sits 7 units above the unit's position.
		Vector2 originPos = self.transform.position + new Vector3(0, 7, 0);

		Vector2 dirRay     = mouse - originPos;
		float distanceRay = dirRay.magnitude;

		user.reticle.gameObject.SetActive(true);
		user.noReticle = false;
		// The reticle always shows maximum range, however near the mouse is.
		user.reticle.transform.position = originPos + dirRay.normalized * range;
        
		if (unit.mouseClick)
        {
            user.clickPos = mouse;
            user.FinishAiming();
			soundPlayer.PlayFromResources("confirm", 1f,1f);
        }
	}

	bool hopForward;
	bool hopBack;
	/// <summary>
	/// Target of the current hop: set ahead along dir by Use, and behind the user by a unit hit.
	/// </summary>
	Vector2 hopGoal;
	/// <summary>
	/// Caps a hop's length even when the goal is never reached.
	/// </summary>
	float hopTimer;

	public override void Use()
	{
        line = tools.CreateFromResources("GrapplingHookLine").GetComponent<TensionLine>();
		hookPoint = line.transform.Find("Point");
		line.Set(user.parent.transform.position, user.parent.transform.position, 1);
		lineTip = user.parent.transform.position;
		// Direction from the user to the click, fixed for the whole throw and used for the tip,
		// the hook rotation and both hops.
		dir = user.clickPos - (Vector2)user.parent.transform.position;
		hookPoint.position = lineTip + (Vector2)up;
		hookPoint.right = dir;
		pullingToWall = false;
		unitToPull = null;
		looseness = 1;

		// The throw starts at 1.5 times speed, then eases back to speed during the toss.
		extraSpeed = speed * 0.5f;

		hopForward = true;
		// Short lunge of 18 units toward the target before the throw.
		hopGoal = user.parent.FeetPos() + dir.normalized * 16 * 1.125f;
		hopTimer = 0.11f;

		timer = Timer();
	}

	public override void ActUpdate()
	{
		// Phases are checked in a fixed order, so a hop finishes before any pull or toss logic
		// runs.
		if (hopForward)
			HopForwardUpdate();
		else if (hopBack)
		{
			HopBackUpdate();
			// Looseness drops by 8 per unit of time once something is hooked, tightening within
			// about 0.125, compared with 0.3 while the hook flies.
			looseness -= unit.fdt() * 8;
		}
		else if (unitToPull != null)
		{
			UnitPullUpdate();
            looseness -= unit.fdt() * 8;
            // A unit hit sets extraSpeed to half of speed below zero, so the pull starts at half
            // speed and recovers to full.
            extraSpeed = tools.FloatMoveTo(extraSpeed, 0, unit.fdt() * speed);
		}
		else if (pullingToWall)
        {
			PullToWallUpdate();
            looseness -= unit.fdt() * 8;
            // A wall hit sets extraSpeed to -speed, so the wall pull starts stalled and ramps up
            // to double speed.
            extraSpeed = tools.FloatMoveTo(extraSpeed, speed, unit.fdt() * speed * 3f);
        }
		else
        {
			TossUpdate();
            looseness -= unit.fdt() * 0.3f;
            extraSpeed = tools.FloatMoveTo(extraSpeed, 0, unit.fdt() * speed);
        }
		

		looseness = Mathf.Clamp(looseness, 0,1);

		// The hook and both line ends are lifted by up so they sit at body height rather than at
		// the feet.
		hookPoint.position = lineTip + (Vector2)up;
		hookPoint.right = dir;
		line.Set(lineTip + (Vector2)up, user.parent.transform.position + up, looseness);
	}

	void HopForwardUpdate()
	{
        user.parent.truePos = Vector2.MoveTowards(user.parent.truePos, hopGoal, speed * unit.fdt() );
        // The hop ends when the feet come within 1 unit of the goal or when the timer runs out.
        if (hopTimer <= 0 || Vector2.Distance(user.parent.FeetPos(), hopGoal) < 1)
        {
            hopForward = false;
        }
        hopTimer -= unit.fdt();
	}

	void HopBackUpdate()
	{
        // The hop back moves at 40 percent of speed, a recoil after hooking a unit.
        user.parent.truePos = Vector2.MoveTowards(user.parent.truePos, hopGoal, speed * 0.4f * unit.fdt());
        if (hopTimer <= 0 || Vector2.Distance(user.parent.FeetPos(), hopGoal) < 1)
        {	
            hopBack = false;
        }
        hopTimer -= unit.fdt();
	}

	void UnitPullUpdate()
	{
		timer -= unit.fdt();
		// The hooked unit is dragged toward a point 3 units along dir from the user.
		Vector2 goPos = (Vector2)user.parent.transform.position + dir.normalized * 3;
        unitToPull.ForceMove( Vector2.MoveTowards(unitToPull.truePos, goPos, unit.fdt() * Speed()));
        
		Vector2 v2 = unitToPull.truePos - goPos;

		// Within 32 units the pull ends with a light toss; on timeout the unit is instead flung at
		// the current pull speed.
		if (v2.magnitude < 16*2)
		{
			UnityEngine.Object.Destroy(line.gameObject);
			unitToPull.status.AddKnockUpVelocity(10f);
			unitToPull.status.AddKnockBackVelocity((goPos - (Vector2)unitToPull.transform.position).normalized * speed * 0.3f);
			user.parent.FinishActAbility();
		}
		else if (timer <= 0)
		{
            UnityEngine.Object.Destroy(line.gameObject);
            unitToPull.status.AddKnockUpVelocity(50f);
            unitToPull.status.AddKnockBackVelocity((goPos - (Vector2)unitToPull.transform.position).normalized * Speed());
            user.parent.FinishActAbility();
		}

		// The tip follows the pulled unit so the line stays attached.
		lineTip = unitToPull.transform.position;
	}

	void PullToWallUpdate()
    {
        timer -= unit.fdt();
        
        // The goal is 5 units short of the hit point, on the user's side.
        Vector2 goPos = lineTip + (user.parent.truePos - lineTip).normalized * 5;
        user.parent.truePos = Vector2.MoveTowards(user.parent.truePos, goPos, unit.fdt() * Speed());
        
		// The pull ends on arrival within 1 unit or when the doubled timer runs out.
		if ((user.parent.truePos - goPos).magnitude < 1)
        {
            UnityEngine.Object.Destroy(line.gameObject);
			user.parent.FinishActAbility();
		}
		else if (timer <= 0)
        {
            UnityEngine.Object.Destroy(line.gameObject);
			user.parent.FinishActAbility();
		}
	}

	float Speed()
	{
		return speed + extraSpeed;
	}

	void TossUpdate()
	{
		// Steps the tip forward by one frame of travel.
		Vector2 goPos = lineTip + dir.normalized * Speed() * unit.fdt();
        // Sweeps a radius of 2 along this frame's step.
        List<unit> units = user.UnitCast(lineTip, goPos, 2f, true, true);
        if (units != null && units.Count > 0)
        {
            for (int i = 0; i < units.Count; i++)
            {
				// The user itself is skipped. If several units are swept, each one overwrites the
				// last, so the last in the list is the one pulled.
				if (units[i] == user.parent)
					continue;
				// The hit sets up a pull that begins at half speed.
				extraSpeed = -speed * 0.5f;
				unitToPull = units[i];
				unitToPull.Damage(this, 0, HitActions.MakeStun(1),self);
				timer = Timer();
				hopTimer = 0.15f;
				hopBack = true;
				// The recoil goal is 18 units behind the user, opposite the throw.
				hopGoal = (Vector2) user.parent.FeetPos() - dir.normalized * 16 * 1.125f;
				lineTip = unitToPull.FeetPos();
            }
        }

		//Check for walls to grapple
		if (unitToPull == null)
		{
			// Walls are checked only when no unit has been hooked.
			RaycastHit2D hit = Physics2D.CircleCast(lineTip, 2f, goPos - lineTip, (goPos - lineTip).magnitude, abilityPrefabs.inst.fullObstMask);
			if (hit && hit.collider != null)
			{
                // This makes Speed() start at 0 for the wall pull.
                extraSpeed = -speed * 1f;
                lineTip = hit.point;
				goPos = hit.point;
                pullingToWall = true;
				// The wall pull gets twice the toss time before it times out.
				timer = Timer() * 2;
            }
		}
		timer -= unit.fdt();
		lineTip = goPos;
		// A toss with no hit ends once the timer passes zero, at about full range.
		if (timer < 0)
		{
			UnityEngine.Object.Destroy(line.gameObject);
			user.parent.FinishActAbility();
		}
	}

	Vector3 up
	{
		// Body-height offset of 7 units, the same height used when aiming.
		get { return new Vector3(0, 16 * 0.4375f, 0); }
	}
}
