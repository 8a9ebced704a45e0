/*
 * Implements a hop-then-charge ability: the unit hops in place, then runs in a chosen direction,
 * stunning and flinging each unit it passes. The charge stops on a wall, on a deflection, or when
 * the unit brakes to a halt. _SetStats derives range and chargeSpeed from the owner's stats, and
 * AimUpdate or AIEvaluateChild fix velocity. StartAbility retargets and primes the hop, and
 * ActUpdate drives both hop and charge off one countdown timer. RayTest and HitWall share hitYet,
 * numHit and hitAlready with ActUpdate, and each end of the charge goes through Finish.
 */
using UnityEngine;

[System.Serializable]
public class stampede : ability 
{
    /// <summary>
    /// Set by HitWall; on the next ActUpdate it makes the charge end through BounceUpdate without
    /// moving further.
    /// </summary>
    private bool hitYet;
    private unit hit;
    public Vector2 velocity;
    public float hitVelocity;
    private float fullTimer = 0.5f;
    private float timer;
    private bool pressing;

    /// <summary>
    /// Offset 6 units above truePos where the aim linecast and the per-frame circle cast start, so
    /// they are measured at body height rather than at the feet.
    /// </summary>
    Vector2 swordOrigin = new Vector2(0, 6);

    float currentSpeed;
    float chargeSpeed = 200;
    /// <summary>
    /// While positive, RayTest only counts it down and skips the hit check for that frame.
    /// </summary>
    float noDamageTimer;
    float acceleration = 550;

    GameObject particles;

    /// <summary>
    /// Vertical draw offset of the body sprite during the hop; only the drawn body rises, and
    /// truePos is untouched until the charge starts.
    /// </summary>
    float drawBodyBaseHeight;
    float drawBodyHeight;
    float drawBodyVelocity;
    float drawBodyBaseVelocity = 90;
    float drawBodyAcceleration;
    float hopLength = 0.3f;    //time up / initial speed

    /// <summary>
    /// smokeTimer and stepTimer pace the dust puffs and footstep rumbles while charging.
    /// </summary>
    float smokeTimer;
    float stepTimer;
    bool b;

    public stampede()
    {
        name = "Stampede";
    }
    public override void Reset()
    {
        swordOrigin = new Vector2(0, 6);

        code = 16;
        totalCooldown = 3;
        name = "Stampede";
        hitYet = false;
        hit = null;
        // The timer counts down fullTimer + hopLength, 0.8 s with the defaults: above fullTimer
        // the unit hops, below it charges, and below zero it brakes.
        timer = fullTimer + hopLength;
        smokeTimer = 0;
        autoRadius = 48;
        damage = 0;



        description = "Unit hops, then \ncharges in a line.";
    }
    protected override void _SetStats(man m)
    {

        totalCooldown = 3;
        name = "Stampede";
        hitYet = false;
        hit = null;
        timer = fullTimer+hopLength;
        smokeTimer = 0;
        autoRadius = 48;

        // Example: range 2 and speed 3 give 50 + 36 + 110 = 196 units.
        range = (m.range * 25) + (m.speed * 12) + +110;
        rng_formulae = "%RNGx25 + %SPDx12+110";

        // Charge speed is chosen so that running for fullTimer seconds covers range: 196 / 0.5 =
        // 392 units per second. AimUpdate and AIEvaluateChild multiply back by fullTimer to get
        // the reach.
        chargeSpeed = range / fullTimer;

        damage = 1 + m.strength;


        description = "Unit charges, knocking and stunning any enemies in the way.";
    }
    public override void AimUpdate()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle(0, 0f);
        if (Vector2.Distance(mousePos, parent.truePos) > 0)
        {
            // Equals range once _SetStats has run, since chargeSpeed was set to range / fullTimer.
            float distance = chargeSpeed * fullTimer;

            if (reticle != null)
            {
                
                // The preview starts at swordOrigin and extends the full reach toward the mouse;
                // it is then clipped at the first obstacle on that line.
                Vector2 target = parent.truePos + swordOrigin + (((mousePos - (parent.truePos + swordOrigin)).normalized) * (distance));

                //If there's an obstruction in the way, cut the reticle short. 
                RaycastHit2D r = Physics2D.Linecast(parent.truePos + swordOrigin, target, abilityPrefabs.inst.obstMask);
                if (r.collider != null)
                {
                    target = r.point;
                }


                reticle.transform.position = tools.RoundVector(target, -80);
            }
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                pressing = true;
            }
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {
                // The committed direction is measured from truePos, not from swordOrigin, and
                // stored as a unit vector that ActUpdate scales by currentSpeed.
                velocity = (mousePos - parent.truePos).normalized;
                FinishAiming();
                pressing = false;
            }
            else if (unit.mouseClick)
            {
                pressing = false;
            }
        }
        else
        {
            // With the mouse exactly on the unit there is no direction, so the reticle is moved
            // out to x = -10000.
            if(reticle != null)
            {
                reticle.transform.position = new Vector3(-10000, 0, 0);
            }
        }
    }
    public override void StartAbility()
    {
        b = false;



        // The hit list is cleared per use so a unit can be struck once per charge; AlreadyHit
        // scans only the first numHit entries.
        numHit = 0;
        hitAlready = new unit[100];



        if (useAutoTrack && tracking != null)
        {
            unit u = tracking;
            if (u != null)
            {
                Vector2 target;
                

                //only move unit to where target will be by the time this guy hits. 
                if (u.queuePoints > 2 && u.currentPoint < u.queuePoints)
                {
                    target = u.truePos + ((u.queue[u.currentPoint].position - u.truePos).normalized) * u.moveSpeed * ((u.truePos - parent.truePos).magnitude / chargeSpeed);
                }
                else
                {
                    target = u.truePos + ((u.truePos - u.prevPos) / unit.fdt()) * ((u.truePos - parent.truePos).magnitude / chargeSpeed);
                }
                velocity = (target - parent.truePos).normalized;
            }
        }
        else
        {
            velocity = (clickPos - parent.truePos).normalized;
        }
        parent.drawer.SetDisplacement();
        parent.drawer.animScale = 4;
            drawBodyBaseHeight = parent.drawer.drawBody.localPosition.y;
        drawBodyHeight = drawBodyBaseHeight;
        drawBodyVelocity = drawBodyBaseVelocity;
        // A constant deceleration of twice the launch speed over hopLength returns the body to
        // base height as the hop ends: with 90 and 0.3 it is -600, and 90·0.3 − ½·600·0.3² = 27 −
        // 27 = 0.
        drawBodyAcceleration = -drawBodyVelocity * 2/hopLength;

        // A unit already walking starts the charge at its moveSpeed; from rest it starts at zero.
        if (parent.moving)
        {
            currentSpeed = parent.moveSpeed;
        }else
        {
            currentSpeed = 0;
        }
    }
    void SetSword()
    {
    }

    int numHit;
    unit[] hitAlready;
    public override void ActUpdate()
    {
        overrideCharDirection = true;


        // After a wall or deflection, emission stops and the ability ends without moving this
        // frame.
        if (hitYet)
        {
            if (particles != null)
            {
                particles.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);     //I don't know why, but the 'StopEmitting' behavior seems really useful
            }
            BounceUpdate();
            return;
        }

        timer -= unit.fdt();
        // While timer is at or above fullTimer the hop runs (else branch); below it the charge
        // runs.
        if (timer < fullTimer)
        {
            if(particles == null && !hitYet)
            {
                particles = Instantiate(Resources.Load("stampedeSmoke") as GameObject);
                particles.transform.parent = parent.drawer.drawBody;
                particles.transform.position = parent.transform.position;
            }
            if(b == false)
            {
                b = true;
            }
            drawBodyHeight = drawBodyBaseHeight;
         
            // Acceleration stops once timer reaches zero. Example: from rest at 550 per second²,
            // 0.5 s of charging reaches 275, so the chargeSpeed cap is only met from rest when
            // range is under 137.5.
            if (currentSpeed < chargeSpeed && timer >0)
            {
                currentSpeed += unit.fdt() * acceleration;
            }
            if (currentSpeed > chargeSpeed)
            {
                currentSpeed = chargeSpeed;
            }

            // animScale switches to 2 above 65% of chargeSpeed, otherwise 1.
            if(currentSpeed > chargeSpeed * 0.65f)
            {
                parent.drawer.animScale = 2;
            }
            else
            {
                parent.drawer.animScale = 1;
            }
            smokeTimer -= unit.fdt();
            // Puffs spawn every 0.05 s within 5 units of the unit; smokeTimer starts at 0, so the
            // first charge frame spawns one.
            if(smokeTimer < 0)
            {
                GameObject smoke = Instantiate(abilityPrefabs.inst.kickSmoke);
                smoke.transform.position = tools.RoundVector(Random.insideUnitCircle * 5 + parent.truePos, parent.truePos.y * 0.01f);
                smokeTimer = 0.05f;
            }

            stepTimer -= unit.fdt();
            if(stepTimer < 0)
            {
                camScript.inst.StartRumble(1, 0.1f, 30);
                soundPlayer.PlaySound(39);              //heavy step
                stepTimer = 0.08f;
            }

            // A non-unit collider in this frame's path ends the charge before moving. A deflection
            // only sets hitYet, so the unit still moves this frame and ends on the next.
            if (RayTest(parent.truePos + new Vector2(0, 6)))
            {
                Finish();
                return;
            }
            parent.truePos += velocity * currentSpeed * unit.fdt();

            // Past zero the unit brakes at the same 550 per second²; from 275 that takes 0.5 s
            // before Finish.
            if (timer <= 0)
            {
                currentSpeed -= unit.fdt() * acceleration;
                if (currentSpeed <= 0)
                {
                    Finish();
                }
            }
        }
        else
        {
            drawBodyVelocity += drawBodyAcceleration * unit.fdt();

            drawBodyHeight += drawBodyVelocity * unit.fdt();
        }
        



        


        // Applied on every frame that gets here, so both the hop height and the reset to base
        // height during the charge take effect.
        parent.drawer.drawBodyHeight = drawBodyHeight;
    }

    bool AlreadyHit(unit u)
    {
        for(int i = 0; i < numHit; i++)
        {
            if(u == hitAlready[i])
            {
                return true;
            }
        }
        return false;
    }

    bool RayTest(Vector2 origin)
    {
        if(noDamageTimer > 0)
        {
            noDamageTimer -= unit.fdt();
            return false;
        }


        // Sweeps a radius-5 circle from swordOrigin along the charge direction for this frame's
        // travel plus 5, so a fast frame does not step past a unit. Example: 392 per second at
        // 1/60 s sweeps about 6.5 + 5 = 11.5 units.
        RaycastHit2D[] hits =  Physics2D.CircleCastAll(parent.truePos + swordOrigin, 5, velocity.normalized, currentSpeed * unit.fdt() + 5, abilityPrefabs.inst.obstHitboxMask);


        if(hits.Length > 0)
        {
            for(int i = 0; i < hits.Length; i++)
            {
                unit u = null;
                // Units are found through the parent of the hit collider; a collider whose parent
                // has no unit component is handled as a wall.
                if(hits[i].collider.transform.parent != null)
                {
                    u = hits[i].collider.transform.parent.GetComponent<unit>();
                }
                if (u != null)
                {
                    if (parent.CanAttack(u) && AlreadyHit(u) == false)
                    {
                        // Deals 0 damage with a stun of 1; the unit is recorded at once so later
                        // frames of the same charge skip it.
                        unit.DamageReturn r = u.Damage(this, 0, HitActions.MakeStun(1), parent);
                        hitAlready[numHit] = u;
                        numHit += 1;
                        Vector2 randomDirection = UnityEngine.Random.insideUnitCircle;
                        // A deflecting unit bounces the charger as a wall would, but the loop
                        // still processes the remaining hits.
                        if (r == unit.DamageReturn.deflected)
                        {
                            HitWall();
                        }
                        else if(r == unit.DamageReturn.damaged)
                        {
                            // Struck units are knocked in a random direction, not along the
                            // charge.
                            u.AddKnockBackVelocity(randomDirection * 80);
                            u.AddKnockUpVelocity(90);
                        }
                    }
                }
                else
                {
                    HitWall();
                    return true;
                }
            }
        }
        return false;
    }

    void HitWall()
    {

        // Recoils the charger backward at 50 and upward at 70 and drops the body to base height;
        // hitYet makes the next ActUpdate end the ability.
        hitYet = true;
        camScript.inst.StartRumble(1, 0.2f, 30);
        parent.AddKnockBackVelocity(-velocity.normalized * 50);
        parent.AddKnockUpVelocity(70f);
        drawBodyHeight = drawBodyBaseHeight;
    }

    public override void AIEvaluateChild(int queuePoint)
    {
        unit u;

        //Is an enemy nearby?
        Vector2 target = aiTools.TargetForAbility(parent, queuePoint, out u);
        if(u == null)
        {
            return;
        }

        //estimate where they'll be when we get there
        

        target = aiTools.TargetForAbility(parent, 1 + queuePoint + Mathf.RoundToInt(((target - parent.GetCurrentDragPoint()).magnitude * u.moveSpeed)/(5 * chargeSpeed)), out u);

        // The target was re-fetched 1 + round(distance · moveSpeed / (5 · chargeSpeed)) points
        // ahead, e.g. 150 · 60 / 1960 ≈ 4.6 → 5, giving queuePoint + 6. The AI commits only if
        // that point is nonzero, within chargeSpeed · fullTimer, and reachable by an unobstructed
        // line from body height.
        if (target != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(), target) < (chargeSpeed * fullTimer))
        {
            Vector2 killzoneOffset = new Vector2(8, 8);
                if(Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0,6), target, abilityPrefabs.inst.obstMask).collider == null)
                {
                    parent.aimingPower = this;
                    velocity = (target - parent.GetCurrentDragPoint()).normalized;
                    parent.spendingLeft = 0;
                    FinishAiming();
                }
        }
    }
    void BounceUpdate()
    {
        Finish();
    }
    /// <summary>
    /// Shared exit for the charge. It stops new smoke while existing particles live out, restores
    /// animScale 1, ends the action, sets stopDisplacing back to false and restores the weapon
    /// sprite.
    /// </summary>
    void Finish()
    {
        if (particles != null)
        {
            particles.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);     //I don't know why, but the 'StopEmitting' behavior seems really useful
        }
        parent.drawer.animScale = 1;
        parent.FinishActAbility(false);
        parent.drawer.stopDisplacing = false;
        ResetWeaponSprite();
    }
}
