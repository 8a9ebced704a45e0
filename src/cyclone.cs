/*
 * Drives a charged spin attack: the unit hops, then spins along a chosen direction, bounces off
 * obstacles and off units it damages, and finally slows to a stop. AimUpdate (player) or
 * AIEvaluateChild (AI) sets the direction and calls FinishAiming. StartAbility then recomputes the
 * direction from a tracked target or the click point, sets facing and the hop motion, and keeps
 * any walking speed the unit already has. ActUpdate runs each frame off a shared timer that Reset
 * sets to the spin length plus the hop length. Finish undoes the visual changes and ends the act.
 */
using UnityEngine;

[System.Serializable]
public class cyclone : ability 
{
    public cyclone () : base () {
        code = 1;
        totalCooldown = 3;
        name = "Cyclone";
        description = "Unit spins in\na direction,\nand bounces off\nobstacles.";
	}

	protected override void _SetStats(man m)
	{
        // Replaces the cooldown of 3 set in the constructor. Damage is a base of 1 plus half the
        // owner's strength.
        totalCooldown = 4;
        damage = 1 + (m.strength / 2);
        canUseAuto = false;
        numHits = -1;
	}

    /// <summary>
    /// Length of the spin phase in seconds. With chargeSpeed of 100 it gives the 170-unit reach
    /// used by the aim reticle, the AI range test and range in Reset.
    /// </summary>
    float fullTimer = 1.7f;
    public override void Reset()
    {
        
        swordOrigin = new Vector2(0, 6);

        hitYet = false;
        hit = null;
        // The countdown covers the hop first. It starts at 1.7 + 0.3 = 2.0 s; ActUpdate treats
        // values above 1.7 as the hop and values from 1.7 down to 0 as the spin.
        timer = fullTimer + hopLength;
        smokeTimer = 0;
        autoRadius = 48;

        range = chargeSpeed * fullTimer;
    }

    bool hitYet;
    unit hit;
    Vector2 swordOrigin = new Vector2(0, 6);
    Vector2 velocity;
    float timer;
    float chargeSpeed = 100; //speed/second
    /// <summary>
    /// Units per second squared, used both to spin up and to slow down. From rest the unit reaches
    /// 100 in about 0.18 s.
    /// </summary>
    float acceleration = 550;
    bool pressing = false;
    float currentSpeed;
    float noDamageTimer;

    float drawBodyBaseHeight;
    float drawBodyHeight;
    float drawBodyVelocity;
    float drawBodyAcceleration;
    float drawBodyBaseVelocity = 90;

    float smokeTimer = 0;
    float stepTimer = 0;

    /// <summary>
    /// hopLength also delays the spin. spinRadius is the radius for hitting units, and a third of
    /// it is the overlap radius for obstacles.
    /// </summary>
    float hopLength = .3f;
    float spinRadius = 16;
    float knockUp = 50;

    float knockBack = 75;

    public override void AimUpdate()
    {
        Vector2 mp;
        mp = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle( 0, 0, 0);

        // When the mouse sits exactly on the unit there is no direction, so the reticle is parked
        // far off-screen instead.
        if (Vector2.Distance(mp, parent.truePos) > 0)
        {
            float r = chargeSpeed * fullTimer;
            if (reticle != null)
            {
                // The reticle sits 170 units from the sword origin toward the mouse. It is pulled
                // back to the first obstacle on that line, showing where a straight spin would
                // meet a wall.
                Vector2 targ = parent.truePos + swordOrigin + (mp - (parent.truePos + swordOrigin)).normalized * r;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos + swordOrigin, targ, abilityPrefabs.inst.obstMask);
                if (hit.collider != null)
                {
                    targ = hit.point;
                }

                reticle.transform.position = tools.RoundVector(targ, -80);
            }
            // pressing is set just above the confirming test, so one click outside the GUI both
            // arms and confirms the aim in the same frame. A click over the GUI only clears it.
            if (unit.mouseClick && uiCam.overlapGUI == false)
            {
                pressing = true;
            }
            if (unit.mouseClick && uiCam.overlapGUI == false && pressing == true)
            {
                velocity = (mp - parent.truePos).normalized;

                FinishAiming();
                pressing = false;
            }
            else if (unit.mouseClick == true)
            {
                pressing = false;
            }

        }
        else if (reticle != null)
        {
            reticle.transform.position = new Vector3(-10000, 0, 0);
        }
    }

    SpriteRenderer spinAnim;

    public override void StartAbility()
    {
        alreadyHit = new unit[150];

        b = false;
        // With auto-tracking the spin leads the target. Travel time is the current distance
        // divided by chargeSpeed, and the target is pushed ahead by its speed times that time; a
        // target 100 units away moving at 30 is led by 30 units.
        if (this.useAutoTrack == true && this.tracking != null)
        {
            unit t = this.tracking;

            if (t != null)
            {
                Vector2 lookTarg;
                // A target following a path of more than two points is assumed to head toward its
                // current queue point at its move speed. Otherwise its speed is estimated from its
                // last frame's displacement divided by the frame time.
                if (t.queuePoints > 2 && t.currentPoint < t.queuePoints)
                {
                    lookTarg = t.truePos + (t.queue[t.currentPoint].position - t.truePos).normalized * t.moveSpeed * ((t.truePos - parent.truePos).magnitude / chargeSpeed);
                }
                else
                {
                    lookTarg = t.truePos + (t.truePos - t.prevPos) / unit.fdt() * ((t.truePos - parent.truePos).magnitude / chargeSpeed);
                }

                velocity = (lookTarg - parent.truePos).normalized;
            }
            else
            {
                velocity = (clickPos - parent.truePos.normalized);
            }
        }
        else
        {
            velocity = (clickPos - parent.truePos).normalized;
        }


        // Facing follows the launch direction. A direction with zero x counts as facing left, and
        // zero y as facing down.
        if (velocity.y > 0)
        {
            parent.facingUp = true;
            parent.drawer.currentState = 1;
        }
        else
        {
            parent.facingUp = false;
            parent.drawer.currentState = 0;
        }

        if (velocity.x > 0)
        {
            parent.facingLeft = false;
        }
        else
        {
            parent.facingLeft = true;
        }
        parent.drawer.SetDisplacement();
        parent.drawer.animScale = 4;
         
        if (GetParentMan().currentWeapon != null)
        {
            SetSword();
        }

        drawBodyBaseHeight = parent.drawer.drawBody.localPosition.y;
        drawBodyHeight = drawBodyBaseHeight;
        drawBodyVelocity = drawBodyBaseVelocity;
        // Using -v·2/hopLength makes the hop land as it ends. With v = 90 the acceleration is
        // -600, so the body peaks 6.75 units up after 0.15 s and is back at its base height at 0.3
        // s.
        drawBodyAcceleration = -drawBodyVelocity * (2 / hopLength);

        // Starting from the current walking speed lets a moving unit launch without first dropping
        // to zero.
        if (parent.moving == true)
        {
            currentSpeed = parent.moveSpeed;
        }
        else
        {
            currentSpeed = 0;
        }
    }
    unit[] alreadyHit;
    int numHit;

    void SetSword()
    {
       
    }
    float damageTimer = 0;
    bool b = false;
    public override void ActUpdate()
    {
        // damageTimer spaces out hits. After each hit it is set to 0.04 s, and no further unit is
        // damaged until it runs out.
        damageTimer -= unit.fdt();
        timer -= unit.fdt();

        // A timer above fullTimer means the hop is still playing (the else branch). The first
        // frame below it switches to the spin.
        if (timer < fullTimer)
        {
            // b makes the tornado spawn and the body hiding happen once per use; StartAbility
            // resets it.
            if (b == false)
            {
                  
                spinAnim = (Instantiate(Resources.Load("yellowTornado")) as GameObject).GetComponent<SpriteRenderer>(); ;
                spinAnim.transform.parent = parent.transform;
                spinAnim.transform.localPosition = new Vector3(0, 7, -1);

                parent.visibleOverride = false;
                parent.GetComponent<unitDrawer>().drawBody.transform.localScale = Vector3.zero;
                b = true;
            }
            drawBodyHeight = drawBodyBaseHeight;
            // Speed rises only while spin time remains, and the clamp below caps any overshoot at
            // 100. Once the timer reaches zero, the block at the end of this branch slows the unit
            // instead.
            if (currentSpeed < chargeSpeed && timer > 0)
            {
                currentSpeed += unit.fdt() * acceleration;
            }

            if (currentSpeed > chargeSpeed)
            {
                currentSpeed = chargeSpeed;
            }

            if (currentSpeed > chargeSpeed * .65f)
            {
                parent.drawer.animScale = 2;
            }
            else
            {
                parent.drawer.animScale = 1;
            }

            smokeTimer -= unit.fdt();
            if (smokeTimer < 0)
            {
                GameObject newParticle = GameObject.Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
                newParticle.transform.position = tools.RoundVector(Random.insideUnitCircle * 5 + parent.truePos, parent.truePos.y * .01f);
                smokeTimer = .05f;
            }

            stepTimer -= unit.fdt();
            if (stepTimer < 0)
            {
                soundPlayer.PlayFromResources("sounds/spinner", 1, 1);
                stepTimer = .24f;
            }

            // The ray looks two frames of full-speed travel ahead, so the direction flips before
            // the unit reaches the wall. The new direction mirrors the old one across the surface
            // normal.
            RaycastHit2D hit = Physics2D.Raycast(parent.truePos, velocity.normalized, chargeSpeed * unit.fdt() * 2, abilityPrefabs.inst.obstMask);
            if (hit.collider != null)
            {
                  
                velocity = Vector3.Reflect(velocity.normalized, hit.normal);
                camScript.inst.StartRumble(4, .2f, 30);
            }
            else if (Physics2D.OverlapCircle(parent.truePos, spinRadius/3, abilityPrefabs.inst.obstMask) != null)
            {
                Collider2D col = Physics2D.OverlapCircle(parent.truePos, spinRadius/3, abilityPrefabs.inst.obstMask).GetComponent<Collider2D>();
                RaycastHit2D hit2 = Physics2D.Linecast(parent.truePos, col.transform.position, abilityPrefabs.inst.obstMask);
                if (hit2.collider != null)
                {
                    velocity = Vector3.Reflect(velocity.normalized, hit2.normal);
                    camScript.inst.StartRumble(4, .2f, 30);
                }
            }
            else
            {
                if (damageTimer <= 0)
                {
                    // At most one unit is damaged per pass: the loop breaks after the first
                    // attackable unit it handles, whatever the result.
                    foreach (Collider2D col in Physics2D.OverlapCircleAll(parent.truePos, spinRadius, abilityPrefabs.inst.justHitBoxMask))
                    {
                        unit u = col.transform.parent.GetComponent<unit>();
                        if (u != null)
                        {
                            if (parent.CanAttack(u))
                            {
                                if (AlreadyHitUnit(u)) break;
                                unit.DamageReturn damage = u.Damage(this, this.damage, parent);
                                damageTimer = .04f;

                                u.AddKnockUpVelocity(knockUp);
                                u.AddKnockBackVelocity((u.truePos - parent.truePos).normalized * knockBack);
                                
                                // Unless the hit was dodged, the spinner bounces off the unit,
                                // using the line between them as the normal.
                                if (damage != unit.DamageReturn.dodged)
                                {
                                    velocity = Vector3.Reflect(velocity.normalized, (u.truePos - parent.truePos).normalized);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // Movement is applied after the bounce checks, so this frame already uses the
            // reflected direction.
            parent.truePos += velocity * currentSpeed * unit.fdt();
            // Once spin time is over, the body reappears and speed falls by 550 per second. From
            // 100 the unit glides about 0.18 s more before Finish.
            if (timer <= 0)
            {
                parent.GetComponent<unitDrawer>().drawBody.transform.localScale = Vector3.one;
                currentSpeed -= unit.fdt() * acceleration;
                parent.visibleOverride = true;
                if (currentSpeed <= 0)
                {

                    Finish();
                }
            }
        }
        else
        {
            // Hop phase: per-frame integration of the drawn body's height from its velocity and
            // acceleration.
            drawBodyVelocity += drawBodyAcceleration * unit.fdt();
            drawBodyHeight += drawBodyVelocity * unit.fdt();
        }
        parent.drawer.drawBodyHeight = drawBodyHeight;
    }

    bool RayTest(Vector2 origin)
    {
        if (noDamageTimer > 0)
        {
            noDamageTimer -= unit.fdt();
            return false;
        }

        if(spinAnim == null)
        {
            return false;
        }

        foreach (Collider2D col in Physics2D.OverlapCircleAll(parent.truePos + swordOrigin, spinRadius, abilityPrefabs.inst.justHitBoxMask))
        {
            unit u = col.transform.parent.GetComponent<unit>();
            if (parent.CanAttack(u))
            {
                if (AlreadyHitUnit(u) == false)
                {

                    u.Damage(this, damage, parent);
                    alreadyHit[numHit] = u;
                    numHit++;
                }
            }
        }

        return false;
    }

    bool AlreadyHitUnit(unit u)
    {
        return false;
    }

    //AI STUFF

    public override void AIEvaluateChild(int queuePoint)
    {
        unit thisUnit;
        Vector2 targ = aiTools.TargetForAbility(this.parent, queuePoint, out thisUnit);
        if (thisUnit == null)
        {
            return;
        }

        // Aims again at a later queue point, moved ahead by a count that grows with the target's
        // speed and its distance, to lead a moving target.
        targ = aiTools.TargetForAbility(this.parent, 1 + queuePoint + Mathf.RoundToInt((targ - parent.GetCurrentDragPoint()).magnitude * thisUnit.moveSpeed / (5 * chargeSpeed)), out thisUnit);
        // A zero vector from TargetForAbility is treated as no target.
        if (targ != Vector2.zero)
        {
            // The AI fires only if the led target is within the 170-unit reach and a line from the
            // drag point, raised by the same 6 units as swordOrigin, meets no obstacle.
            if (Vector2.Distance(parent.GetCurrentDragPoint(), targ) < this.chargeSpeed * fullTimer)//check if within range
            {
                if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), targ, abilityPrefabs.inst.obstMask).collider == null)//check if can reach targ
                {
                    // Marks this ability as the one being aimed and clears spendingLeft before
                    // confirming.
                    parent.aimingPower = this;
                    velocity = (targ - parent.GetCurrentDragPoint()).normalized;
                    parent.spendingLeft = 0;

                    this.FinishAiming();
                }
            }
        }
    }
    //BOUNCE UPDATE STUFF

    private void BounceUpdate()
    {
        parent.truePos += velocity * currentSpeed * unit.fdt();

        drawBodyVelocity += drawBodyAcceleration * unit.fdt();
        drawBodyHeight += drawBodyVelocity * unit.fdt();
        if (drawBodyHeight < drawBodyBaseHeight)
        {
            GameObject newParticle = GameObject.Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
            newParticle.transform.position = tools.RoundVector(Random.insideUnitCircle * 7 + parent.truePos, parent.truePos.y * .01f);
            newParticle = GameObject.Instantiate(abilityPrefabs.inst.kickSmoke) as GameObject;
            newParticle.transform.position = tools.RoundVector(Random.insideUnitCircle * 7 + parent.truePos, parent.truePos.y * .01f);

            drawBodyHeight = drawBodyBaseHeight;
            Finish();
        }
        parent.drawer.drawBody.localPosition = tools.RoundVector(new Vector2(0, drawBodyHeight),0);

    }

    private void Finish()
    {
        // Restores the animation speed, ends the act and the weapon sprite, then destroys the
        // tornado and clears the reference.
        parent.drawer.animScale = 1;
        parent.FinishActAbility();
        parent.drawer.stopDisplacing = false;
        ResetWeaponSprite();
        if (spinAnim != null)
        {
            GameObject.Destroy(spinAnim.gameObject);
            spinAnim = null;
        }
    }
}
