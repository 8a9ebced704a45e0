/*
 * Drives a spinning charge: the owner's body is hidden and replaced by a spinner animation that
 * moves along velocity, bounces off walls and enemies, and damages each enemy at most once per
 * use. StartAbility picks the heading, either by leading a tracked target or toward the click, and
 * creates the spinner. ActUpdate then reads the spinner's current animation frame every frame to
 * shape speed, smoke, sounds and the end of the ability. The hit list alreadyHit/numHit and the
 * damageTimer cool-down are reset by each StartAbility and shared by the damage step and the two
 * list helpers.
 */
using UnityEngine;


[System.Serializable]
public class greyknightspin : ability
{
    public Vector2 velocity;
    public float chargeSpeed = 100;
    float fullTimer = 3;
    float radius = 16;
    float knockUp = 100;
    float knockBack = 105;
    int damage = 2;
    GameObject spinner;
    anim2D a2;
    float damageTimer;
    float timer;
    public static int i;
    ParticleSystem ps;

    int lastFrame = 0;
    unit[] alreadyHit;
    int numHit = 0;

    public greyknightspin()
    {
    }

    public override void Reset()
    {
        i++;
        code = 23;
        totalCooldown = 3;
        name = "Unknown";
        description = "? ? ?";
        damage = 2;
        autoRadius = 512;
        // The range is the distance covered at full speed over fullTimer: 100 * 3 = 300.
        range = chargeSpeed * fullTimer;
        
    }

    public override void AIEvaluateChild(int queuePoint)
    {
        unit target;
        Vector2 home = aiTools.TargetForAbility(parent, queuePoint, out target, 5);
        if (target == null)
            return;
        // Re-samples the target further along its queue, skipping more points the faster and
        // farther the target is.
        home = aiTools.TargetForAbility(parent, queuePoint + 1 + Mathf.RoundToInt((home - parent.GetCurrentDragPoint()).magnitude * target.moveSpeed / (5 * chargeSpeed)), out target, 5);
        // For example, a distance of 150 and a target moveSpeed of 50 skip 150*50/(5*100) = 15
        // points, so point queuePoint + 16 is used. The charge is chosen only if that point lies
        // within half the range (150) and the line to it from 6 units above the drag point is
        // clear.
        if (home != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(),
            home) < chargeSpeed * fullTimer / 2)
        {
            
            if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), home, abilityPrefabs.inst.obstMask).collider == null)
            {
                Vector2 mageOffset = new Vector2(8, 8);
                parent.aimingPower = this;
                velocity = (home - parent.GetCurrentDragPoint()).normalized;
                parent.spendingLeft = 0;
                FinishAiming();
            }
        }


    }

    public override void StartAbility()
    {
        unit target = tracking;
        if (target != null)
        {
            Vector2 tempPos;
            // With more than two queued points and a valid current index, the target is assumed to
            // walk toward its next queue point at moveSpeed for the time the charge needs to reach
            // it. Otherwise, its last-frame displacement over fdt is extrapolated over that same
            // time.
            if (target.queuePoints > 2 && target.currentPoint < target.queuePoints)
            {
                tempPos = target.truePos + ((target.queue[target.currentPoint].position - target.truePos).normalized *
                    target.moveSpeed * ((target.truePos - parent.truePos).magnitude / chargeSpeed));
            }
            else
                tempPos = target.truePos + ((target.truePos - target.prevPos) / unit.fdt()) * ((target.truePos - parent.truePos).magnitude / chargeSpeed);
            velocity = (tempPos - parent.truePos).normalized;
        }
        else
        {
            velocity = clickPos - parent.truePos;
            velocity = velocity.normalized;
        }

        numHit = 0;
        // The hit list has room for 100 units and is rebuilt on each use, so a unit hit in an
        // earlier spin can be hit again.
        alreadyHit = new unit[100];
        // Scaling the draw body to zero hides the owner, while the spinner prefab, a child of the
        // owner 7 units up, stands in for it.
        parent.GetComponent<unitDrawer>().drawBody.localScale = Vector3.zero;
        spinner = (GameObject)Instantiate(abilityPrefabs.inst.mobAttacks[0]);
        spinner.transform.parent = parent.transform;
        spinner.transform.localPosition = new Vector3(0, 7, 0);
        a2 = spinner.GetComponent<anim2D>();
        timer = 0;
        // damageTimer starts at 1, so no damage is dealt during the first second.
        damageTimer = 1;
    }

    public override void ActUpdate()
    {
        damageTimer -= unit.fdt();
        // Progress is taken from the spinner's animation frame; with 49 frames, for example, frame
        // 9 gives 10/50 = 0.2.
        float percentDone = (float)(a2.currentFrame + 1) / (float)(a2.frames.Length + 1);
        Vector2 move = velocity.normalized * chargeSpeed;
        // Outside the open range 0.2 to 0.8, the spinner stands still and the smoke stops.
        if (percentDone <= 0.2f || percentDone >= 0.8f)
        {
            move = Vector2.zero;
            if (ps != null)
                ps.Stop();
        }
        else
        {

            if(ps == null)
            {
                ps = Instantiate(Resources.Load("bigStampedeSmoke") as GameObject).GetComponent<ParticleSystem>();
                ps.transform.parent = parent.GetDrawBody();
                if (ps.transform.parent == null)
                    ps.transform.parent = parent.transform;
                ps.transform.localPosition = new Vector3(0, -8, 0);
            }
            else if (!ps.isPlaying)
            {
                ps.Play();
            }
            camScript.inst.SetRumbleVectorRand(1);
            // Speed ramps up from 0 at 0.2 to full at 0.4, so 0.3 gives 0.5, and stays full in the
            // middle branch. The last branch receives only values above 0.7 and ramps down: 0.75
            // gives -(0.75-0.8)*5 = 0.25.
            if (percentDone >= 0.2f && percentDone <= 0.4f)
            {
                float percentMult = (percentDone - 0.2f) * 5f;
                move *= percentMult;
            }
            else if (percentDone >= 0.3f && percentDone <= 0.7f)
            {

            }
            else if (percentDone >= 0.6f && percentDone <= 0.8f)
            {
                float percentMult = -(percentDone - 0.8f) * 5f;
                move *= percentMult;
            }
        }
        parent.truePos += move * unit.fdt();
        // Looks ahead two frames of full-speed travel; a wall there reflects the heading about its
        // normal.
        RaycastHit2D hit = Physics2D.Raycast(parent.truePos, velocity.normalized, chargeSpeed * unit.fdt() * 2, abilityPrefabs.inst.obstMask);
        if (hit.collider != null)
        {
            velocity = Vector3.Reflect(velocity.normalized, hit.normal);
            camScript.inst.StartRumble(4, 0.2f, 30);
        }
        else if (Physics2D.OverlapCircle(parent.truePos, radius / 3, abilityPrefabs.inst.obstMask) != null)
        {
            // When no wall is ahead but one overlaps a third of the radius, the normal is taken
            // from a line toward that collider's position.
            Collider2D collider = Physics2D.OverlapCircle(parent.truePos, radius / 3, abilityPrefabs.inst.obstMask).GetComponent<Collider2D>();
            hit = Physics2D.Linecast(parent.truePos, collider.transform.position, abilityPrefabs.inst.obstMask);
            if (hit.collider != null)
            {
                velocity = Vector3.Reflect(velocity.normalized, hit.normal);
                camScript.inst.StartRumble(4, 0.2f, 30);
            }
        }
        else if (damageTimer <= 0)
        {
            // Damage is checked only on frames without wall contact and once damageTimer has run
            // out. At most one unit is damaged per check, and meeting an already-hit unit ends the
            // scan for that frame.
            Collider2D[] cs = Physics2D.OverlapCircleAll(parent.truePos, radius, abilityPrefabs.inst.justHitBoxMask);
            foreach (Collider2D c in cs)
            {
                unit u = c.transform.parent.GetComponent<unit>();
                if (u != null && parent.CanAttack(u))
                {
                    if (AlreadyHitUnit(u))
                        break;

                    unit.DamageReturn result = u.Damage(this, damage, parent);
                    // A hit delays the next damage check by 0.3 s and knocks the unit up and away
                    // from the spinner.
                    damageTimer = 0.3f;
                    u.AddKnockUpVelocity(knockUp);
                    u.AddKnockBackVelocity((u.truePos - parent.truePos).normalized * knockBack);
                    AddHit(u);
                    // Unless the hit was dodged, the spinner bounces off the unit as if off a
                    // surface facing from the unit back toward the owner.
                    if (result != unit.DamageReturn.dodged)
                        velocity = Vector3.Reflect(velocity.normalized, (u.truePos - parent.truePos).normalized);
                    break;
                }
            }
        }
        // The ability ends on the spinner's last frame, which restores the body scale, sets the
        // facing, and removes the smoke and the camera shake.
        if (a2 == null || a2.currentFrame == a2.frames.Length - 1)
        {
            parent.GetComponent<unitDrawer>().drawBody.localScale = Vector3.one;
            parent.facingUp = false;
            parent.facingLeft = true;
            parent.FinishActAbility();
            if (ps != null)
                Destroy(ps.gameObject);
            camScript.inst.SetRumbleVectorRand(0);
        }
        else
        {
            // Sounds play only between frames 5 and 40, once per new frame through lastFrame:
            // every second frame from 15 to 34 and every fourth frame otherwise.
            if (a2 == null || a2.currentFrame > 40 || a2.currentFrame < 5)
                return;
            if (a2.currentFrame != lastFrame)
            {
                lastFrame = a2.currentFrame;
                if (a2.currentFrame > 14 && a2.currentFrame < 35)
                {
                    if (a2.currentFrame % 2 == 0)
                        soundPlayer.PlayFromResources("sounds/greyknightspin", 1, 1);
                }
                else
                {
                    if (a2.currentFrame % 4 == 0)
                        soundPlayer.PlayFromResources("sounds/greyknightspin", 1, 1);
                }
            }

        }

    }

    /// <summary>
    /// Linear search over the first numHit entries of alreadyHit.
    /// </summary>
    bool AlreadyHitUnit(unit u)
    {
        for (int i = 0; i < numHit; i++)
        {
            if (u == alreadyHit[i])
                return true;
        }
        return false;
    }

    void AddHit(unit u)
    {
        // Appends at numHit; with 100 fixed slots, at most 100 units can be recorded per use.
        alreadyHit[numHit] = u;
        numHit += 1;
    }
}
