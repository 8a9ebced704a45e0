/*
 * Runs an earlier leap: aiming picks a point up to 192 units away, stopped at the first obstacle,
 * and after a 0.5 s wind-up the unit jumps there under reduced gravity. ActUpdate counts down the
 * wind-up, calls StartLeap, then waits until knockedUp clears. On landing it damages, knocks up
 * and knocks back attackable units in radius, shakes the camera, slows the unit and finishes the
 * act. AIEvaluateChild aims near the closest enemy when it is close enough, in sight and the unit
 * has room.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class leap_deprec : ability
{
    private bool hit;

    public Vector2 targetPos;

    private float minDist;
    /// <summary>
    /// 12 tiles of 16 units, so 192.
    /// </summary>
    private float maxDist = 12*16;
    private float jumpVelocity = 175;
    private float grav;
    private bool leaptYet;
    private float toLeapTimer;
    private float radius = 20;
    private float knockUpV = 125;
    private float knockBackV = 25;
    private int numSmoke = 10;

    public leap_deprec()
    {
        code = 21;   
        totalCooldown = 2;
        name = "Leap";
        description = "Unit leaps across a great distance.";
    }

    public override void Reset()
    {
        hit = false;
        code = 13;
        totalCooldown = 2;
        name = "Leap";
        // Needs a parent man to read strength from.
        damage = GetParentMan().strength;
        autoRadius = 24;
        canUseAuto = false;
        guard = true;
        description = "Unit leaps across a great distance.";

        canUseAuto = false;
    }
    protected override void _CancelAim()
    {
        // Hides the leap reticle off-screen and detaches it from the unit.
        reticle = abilityPrefabs.inst.leapReticle;
        if (reticle != null)
        {

            reticle.transform.position = new Vector3(-10000, 0, 0);

            reticle.GetComponent<radialReticle>().parent = null;
        }
    }

    public override void AimUpdate()
    {
        Vector2 mp = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        SetReticle(1, 12, 10);

        if (Vector2.Distance(mp, parent.truePos) > 0)
        {


            // Example: a cursor 250 units away is clamped to 192.
            float d = Vector2.Distance(mp, parent.truePos);

            if (d > maxDist)
            {
                d = maxDist;
            }

            if (d < minDist)
            {
                d = minDist;
            }



            if (reticle != null)
            {
                reticle.transform.position = tools.RoundVector(parent.truePos + (mp - parent.truePos).normalized * d,-80);
                reticle.GetComponent<radialReticle>().parent = parent;
                reticle.GetComponent<radialReticle>().radius= 12;
            }

            if ((reticle != null))
            {
                // Replaces the position set above: the clamped distance is pulled back to any
                // obstacle and rounded.
                reticle.transform.position = parent.truePos + (mp - parent.truePos).normalized * d;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos, reticle.transform.position,abilityPrefabs.inst.obstMask);
                if (hit.collider != null)
                {
                    reticle.transform.position = hit.point;
                }

                reticle.transform.position = tools.RoundVector(reticle.transform.position, -80);
                reticle.GetComponent<radialReticle>().parent = parent;
            }

            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                // Uses the clamped distance and the obstacle hit, so the jump stops at the wall
                // the reticle stopped at.
                targetPos = parent.truePos + (mp - parent.truePos).normalized * d;
                RaycastHit2D clickHit = Physics2D.Linecast(parent.truePos, targetPos, abilityPrefabs.inst.obstMask);
                if (clickHit.collider != null)
                {
                    targetPos = clickHit.point;
                }
                if (reticle != null)
                {
                    reticle.transform.position = new Vector3(-10000, 0, 0);
                    reticle.GetComponent<radialReticle>().parent = null;
                }
                FinishAiming();
            }
        }
        else
        {
            if (reticle != null)
            {
                reticle.transform.position = new Vector3(-10000, 0, 0);
            }
        }
    }

   

    public override void StartAbility()
    {
        // Half a second of wind-up, counted down in ActUpdate before StartLeap runs.
        toLeapTimer = .5f;
        leaptYet = false;
        parent.TrySetAnimation("leap");
    }

    public void StartLeap()
    {
        leaptYet = true;
        // Gravity is a third of normal. Flight time is 2·175/grav, and the horizontal speed covers
        // the distance to targetPos in that time. Example: gravity 600 gives 200 and 1.75 s, so a
        // target 175 units away needs 100 per second.
        grav = parent.status.knockUpGravity/3f;
        float haltTime =jumpVelocity*2f /grav;
        float velocity = Vector2.Distance(targetPos, parent.truePos) / haltTime;
        parent.AddKnockBackVelocity((targetPos - parent.truePos).normalized * velocity);
        parent.AddKnockUpVelocity(jumpVelocity);
        parent.status.SetOverrideGravity(grav);

        // numSmoke/2 gives 5 puffs within 6 units (0.3·radius) of the unit, each raised 0 to 12
        // units.
        for (int q = 0; q < numSmoke/2; q ++ )
        {
            GameObject obj = Object.Instantiate(abilityPrefabs.inst.kickSmoke);
            obj.transform.position = parent.truePos + UnityEngine.Random.insideUnitCircle * radius * .3f;
            float height = UnityEngine.Random.Range(0f, 12f);
            obj.transform.position += new Vector3(0, height, .01f * obj.transform.position.y);
            obj.transform.parent = spriteRef.GetTransform();
        }


        soundPlayer.PlaySound(19);
    }

    public override void ActUpdate()
    {
        if (leaptYet == false)
        {
            toLeapTimer -= unit.fdt();
             if (toLeapTimer <= 0)
            {
                StartLeap();
                leaptYet = true;
            }
            else
            {
                return;
            }
        }

        // Landing is detected here once knockedUp clears, after the leap has started.
        if (parent.status.knockedUp == false)
        {
            GameObject obj = Object.Instantiate(Resources.Load("cannonSplode"), parent.truePos, Quaternion.identity) as GameObject;
            camScript.inst.StartRumble(2, .2f, 30);
            obj.transform.position = parent.truePos;
            soundPlayer.PlaySound(18);
            soundPlayer.PlayFromResources("sounds/cannonhit", 1, 1);
            List<unit> hits = HitsInCircle(parent.truePos, radius);
            foreach (unit h in hits)
            {
                if (parent.CanAttack(h))
                {
                    h.Damage(this, 3, parent, new Vector2());
                    h.AddKnockUpVelocity(24);
                    Vector2 s = h.truePos - parent.truePos;
                    // Extra knock-up grows as units get closer: one 2 units away gets 0.5, and one
                    // at the same spot gets 1/0 = infinity, clamped to 50.
                    float dist = 1 / s.magnitude;
                    dist = Mathf.Clamp(dist, 0, 50);
                    h.AddKnockUpVelocity(dist);
                    h.AddKnockBackVelocity(s.normalized * 15);
                }
            }
            // After landing, slide speed is halved and a small upward velocity of 5 is set.
            parent.status.knockBackVelocity = parent.status.knockBackVelocity / 2;
            parent.status.knockUpVelocity = 5;
            parent.FinishActAbility();
            parent.status.ResetOverrideGravity();
        }
    }




    public override void AIEvaluateChild(int queuePoint)
    {
        unit enemy = aiTools.FindClosestEnemy(parent, 500, false, false, false);
        // Searches 500 units for an enemy but leaps only if its home is under 90% of maxDist,
        // 172.8 units.
        if (enemy != null && Vector2.Distance(parent.GetCurrentDragPoint(), enemy.GetHome()) < maxDist*.9f)
        {
            // Line of sight is tested from 6 units above the drag point.
            if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), enemy.GetHome(), abilityPrefabs.inst.obstMask).collider == null)
            {
                Vector2 spot = new Vector2(8, 8);

                // A 16×16 box around the drag point must be free of obstacles.
                if (Physics2D.OverlapArea(parent.GetCurrentDragPoint() - spot, parent.GetCurrentDragPoint() + spot, abilityPrefabs.inst.obstMask) == null)
                {
                    parent.aimingPower = this;
                    // Lands at a random point within 8 units of the enemy's home.
                    targetPos = enemy.GetHome() + UnityEngine.Random.insideUnitCircle * 8;
                    parent.spendingLeft = 0;
                    FinishAiming();
                }
            }
        }
    }
}
