/*
 * Tracks a unit's movement states and simulates knockback slides and knock-up arcs. StatusUpdate
 * slides the parent along knockBackVector, slowing it and stopping at obstacles. It also moves
 * drawBodyHeight under knockUpGravity until the body lands at the rest height of 7 above the
 * ground, spawning smoke. A body found above that rest height without a knock-up starts falling.
 * The Set and Add methods start these motions, Daze and NewTurn count daze turns, and CanMove
 * reports whether any state blocks movement.
 */
using UnityEngine;

public class statusEffect{

	public bool stunned;
    public bool suppressed;
	public bool invulnerable;
	public bool unstoppable;
    public bool knockedBack;
    public bool knockedUp;
    public bool dazed;

    /// <summary>
    /// Subtracted per second of unit.fdt() while sliding on the ground; for example, a speed of 400
    /// stops after .25 seconds.
    /// </summary>
    public float knockBackDeceleration = 1600f;
    public float knockUpGravity = 900f;
    /// <summary>
    /// Used only by LengthToHitGround, and separate from each instance's knockUpGravity.
    /// </summary>
    public static float knockUpGravityStat = 600f;
    private float overrideGravity = 600f;
    /// <summary>
    /// -1 means not captured yet; the first StatusUpdate stores overrideGravity here as the value
    /// that ResetOverrideGravity restores.
    /// </summary>
    private float oldGravity = -1f;

    public unit parent;
    public Vector2 knockBackVector;
    public float knockBackVelocity;
    public float knockUpVelocity;

    public int dazeCooldown;
    public GameObject dazeEffect;

    public bool untargetable;

    public bool ignoreWalls;
    public bool keepStatic;
    public bool flyingOverObstacles;

    /// <summary>
    /// Holds drawBodyHeight as it was at the start of the latest StatusUpdate.
    /// </summary>
    public float previousHeight = 7;

    float GroundHeight()
    {
        return parent.GroundHeight();
    }

	public void Reset()
	{
        // Must run before knockedUp is cleared below, because SetDrawBodyY sets that flag.
        SetDrawBodyY(7 );
        flyingOverObstacles = false;
		knockedUp = false;
		knockedBack = false;
		knockUpVelocity = 0;
		knockBackVector = Vector2.zero;
		knockBackVelocity = 0;
		stunned = false;
		dazeCooldown = 0;
        // Restores the current override gravity, not the value captured in oldGravity.
        knockUpGravity = overrideGravity;
    }

    public float GetOverrideGravity()
    {
        return overrideGravity;
    }
    public void SetOverrideGravity(float g)
    {
        overrideGravity = g;
        // Both values change so that the new gravity applies at once and also survives Reset.
        knockUpGravity = g;
    }
    public void ResetOverrideGravity()
    {
        SetOverrideGravity(oldGravity);
    }
    public void StopKnocks()
	{
        if (parent.drawer.drawBody == null)
        {
            return;
        }
        parent.drawer.crouched = false;
		SetDrawBodyY(7);
		SetKnockUpVelocity(0);
		SetKnockBackVelocity(Vector2.zero);
		// The flags are cleared last because SetDrawBodyY, SetKnockUpVelocity and
		// SetKnockBackVelocity above each set one of them.
		knockedUp = false;
		knockedBack = false;
	}

    public void StatusUpdate()
    {
        if (oldGravity < 0)
        {
            oldGravity = overrideGravity;
        }
        previousHeight = parent.drawer.drawBodyHeight;
        float dt = unit.fdt();
        // Recomputed each frame, and true only when the knock-up branch finds the body more than
        // 13 above the ground.
        untargetable = false;
        if (parent != null)
        {
            if (knockedBack && !keepStatic)
            {
                LayerMask mask = abilityPrefabs.inst.obstMask;
                if (flyingOverObstacles)
                {
                    // An empty LayerMask matches no layers, so the linecast below cannot hit
                    // anything.
                    mask = new LayerMask();
                }
                if (!ignoreWalls)
                {
                    // Casts exactly this frame's step; on a hit the unit does not move, and the
                    // slide ends short of the obstacle.
                    if (Physics2D.Linecast(parent.truePos, parent.truePos + knockBackVector.normalized * knockBackVelocity * dt, (int)mask).collider == null)
                    {
                        parent.truePos += knockBackVector.normalized * knockBackVelocity * dt;
                        // Speed is not reduced while airborne, so horizontal speed holds until
                        // landing. On the ground, 400 speed with a .02 second frame drops to 368.
                        if(!knockedUp)
                        {
                            knockBackVelocity -= knockBackDeceleration * dt;
                        }
                        if (knockBackVelocity < 0)
                        {
                            knockBackVelocity = 0;
                            knockedBack = false;
                        }
                    }
                    else
                    {
                        knockBackVelocity = 0;
                        knockedBack = false;
                    }
                }
                else
                {
                    knockBackVelocity = 0;
                    knockedBack = false;
                }
                if (!knockedUp)
                {
                    // A unit sliding on the ground is drawn crouched.
                    parent.drawer.crouched = true;
                }
            }
            if (knockedUp)
            {
                parent.drawer.beingKnocked = true;
                unitDrawer td = parent.drawer;

                

                

                // keepStatic freezes height and vertical speed, but the height checks below still
                // run.
                if (!keepStatic)
                {
                    td.drawBodyHeight += knockUpVelocity * dt;
                    knockUpVelocity -= knockUpGravity * dt;
                }
                if (td.drawBodyHeight > 13 + GroundHeight())
                {
                    untargetable = true;
                }
                // Landing snaps the body to rest height, copies truePos into prevPos, spawns two
                // smoke puffs within 2.5 of the feet and zeroes vertical speed.
                if (td.drawBodyHeight < 7 + GroundHeight())
                {
                    td.drawBodyHeight = 7 + GroundHeight();

                    knockedUp = false;

                    parent.prevPos = parent.truePos;

                    float r = 2.5f;

                    float smokeNum = 2;
                    for (int i = 0; i < smokeNum; i++)
                    {
                        GameObject g = GameObject.Instantiate(abilityPrefabs.inst.kickSmoke);
                        g.transform.position = tools.RoundVector(Random.insideUnitCircle * r + parent.FeetPos(), parent.truePos.y * .01f);
                    }

                    knockUpVelocity = 0;
                }
                // This only triggers where GroundHeight() is below DeathHeight(). Otherwise the
                // landing clamp keeps the height at or above 7 + ground, which is never below 7 +
                // death height.
                if (td.drawBodyHeight < 7 + mapInfo.DeathHeight())
                {
                    parent.DieFromFall();
                }
            }
            else
            {
                parent.drawer.beingKnocked = false;
                unitDrawer d = parent.drawer;
                // A body at or below rest height is snapped to it. A body above it becomes knocked
                // up with whatever knockUpVelocity is stored, so it starts falling on the next
                // update.
                if (d.drawBodyHeight <= 7 + GroundHeight())
                {
                    d.drawBodyHeight = 7 + GroundHeight();
                }
                else
                {
                    knockedUp = true;
                    parent.drawer.beingKnocked = true;
                }
            }
        }
        if(parent.usingPower == null && !knockedBack)
        {
        }
    }

    public void PlanUpdate()
    {
        unitDrawer d = parent.drawer;
        // During planning the body is pinned to rest height, and no knocks are simulated.
        d.drawBodyHeight = 7 + GroundHeight();
    }
    public void SetDrawBodyY(float y)
    {
        if (parent.drawer == null)
        {
            return;
        }
        Transform body = parent.drawer.drawBody;
        if (body == null)
        {
            return;
        }
        parent.drawer.drawBodyHeight = y;

        knockedUp = true;
    }

    public void AddKnockBackVelocity(Vector2 v)
    {
        knockedBack = true;
        // The old velocity is rebuilt as speed times direction and then added to v. For example,
        // (300, 0) plus (0, 400) gives direction (0.6, 0.8) at speed 500.
        Vector2 vel = knockBackVelocity * knockBackVector + v;
        knockBackVector = vel.normalized;
        knockBackVelocity = vel.magnitude;
    }
    public void SetKnockBackVelocity(Vector2 v)
    {
        knockedBack = true;
        // Vector2.zero gives a zero direction and zero speed, but still marks knockedBack.
        knockBackVector = v.normalized;
        knockBackVelocity = v.magnitude;
    }

    public void AddKnockUpVelocity(float v)
    {
        knockedUp = true;
        knockUpVelocity += v;

    }
    public void SetKnockUpVelocity(float v, bool onlyIfLower = false)
    {
        knockedUp = true;
        // With onlyIfLower, v replaces the current speed only when it is larger: 100 becomes 250,
        // but 300 stays 300.
        if (!onlyIfLower || knockUpVelocity < v)
        {
            knockUpVelocity = v;
        }
        Transform body = parent.drawer.drawBody;

        // Lifts a body below 7 to 8; the test is against 7 itself, not 7 plus GroundHeight().
        if (parent.drawer.drawBodyHeight < 7)
        {
            parent.drawer.drawBodyHeight = 8;
        }
    }

    QuickSerializedEntity ToQuickSerializedEntity()
    {
        QuickSerializedEntity output = new QuickSerializedEntity();
        ReadWrite(output, true);
        return output;
    }
    void FromQuickSerializedEntity(QuickSerializedEntity qse)
    {
        ReadWrite(qse, false);
    }
    void ReadWrite(QuickSerializedEntity qse, bool set)
    {
        // One method serves both directions through the set flag; only stunned is covered, at
        // index 0.
        stunned = qse.Bool(0, set, stunned);
    }

    public bool CanMove()
    {
        // invulnerable, unstoppable and untargetable do not block movement.
        return !(stunned || knockedBack || knockedUp || suppressed || dazed);
    }
    public bool BeingMovedByStatus()
    {
        // keepStatic makes this false even in the middle of a knock.
        if (keepStatic)
        {
            return false;
        }
        return knockedBack || knockedUp;
    }
    public void Daze(int turns)
    {
        dazed = true;
        // Daze turns add up: dazing for 2 turns while 1 remains gives 3.
        dazeCooldown += turns;
        if (dazeEffect == null)
        {
            dazeEffect = GameObject.Instantiate(abilityPrefabs.inst.daze);
            dazeEffect.transform.parent = parent.transform;
            dazeEffect.transform.localPosition = new Vector3(0, 11, 0);
        }
        else
        {
            dazeEffect.GetComponent<Renderer>().enabled = true;
        }
    }
    public void NewTurn()
    {
        // Decrements even when not dazed, and is clamped to 0 afterwards, so it is never negative
        // after a call.
        dazeCooldown--;
        if (dazeCooldown <= 0)
        {
            dazed = false;
            dazeCooldown = 0;
            if(dazeEffect != null)
            {
                dazeEffect.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Returns the time from height until the body falls back to 7. It adds the rise time ySpeed /
    /// g to the fall from the peak, sqrt(2 * disp / g). For example, height 82 and ySpeed 300 with
    /// g = 600 give .5 + sqrt(.5) ≈ 1.21 seconds. A negative ySpeed also works, because the
    /// negative rise time offsets the fall. GroundHeight is not taken into account.
    /// </summary>
    public static float LengthToHitGround(float height, float ySpeed)
    {
        float heightAbove = height - 7;
        if (heightAbove <= 0)
        {
            return 0;
        }

        float timeSpentDecreasing = ySpeed / knockUpGravityStat;

        float disp = heightAbove + timeSpentDecreasing * ySpeed / 2;

        float t = timeSpentDecreasing + Mathf.Abs(Mathf.Sqrt((2 * disp) / (knockUpGravityStat)));


        return t;
    }

}
