/*
 * Jumps the unit a set distance toward the clicked point, stunning enemies it passes through and
 * rebounding if it strikes a wall. While aiming, the reticle sits at range along the cursor
 * direction, pulled in to the first obstacle; a click stores the click and move positions. ActRtn
 * sets a temporary gravity and launch speeds so the flight lasts moveTime and covers range. While
 * airborne it sweeps ahead each frame, then restores gravity and finishes the act.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class leap : ability
{
    private bool pressing;
    public Vector2 velocity;
    private float baseRange = 70;
    public leap()
    {
        totalCooldown = 3;
        name = "Leap";
        autoRadius = 48;
        description = "Unit jumps a great distance, stunning enemies and increasing running speed.";
    }

    protected override void _SetStats(man m)
    {
        noMoveAfterCast = false;
        expendsMove = false;
        canUseAbilityAfterward = true;
        movesUnit = true;
        parentSpeedMultiplier = 1.25f;
        // Example: m.range 2 gives a range of 70 + 20 = 90.
        range = baseRange + m.range * 10;
        damage = m.strength/2;
        moveTime = .6f;
        canUseAuto = false;
    }


    public override void AimUpdate()
    {
        Vector2 mp = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle(0);
        // A cursor exactly on the unit has no direction to normalize, so the reticle is moved
        // off-screen instead.
        if (Vector2.Distance(mp, parent.truePos) > 0)
        {
            float d = range;
            if (reticle != null)
            {
                reticle.transform.position = parent.truePos + (mp - parent.truePos).normalized * d;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos, reticle.transform.position, abilityPrefabs.inst.obstMask);
                if (hit.collider != null)
                {
                    reticle.transform.position = hit.point;
                }
                reticle.transform.position = tools.RoundVector(reticle.transform.position, -80);
            }

            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                // pressing is set just before the next test, so a click outside the GUI commits at
                // once, and a click over the GUI clears pressing.
                pressing = true;
            }
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {
                velocity = mp - parent.truePos;
                velocity = velocity.normalized;
                clickPos = mp;
                // The move target lies 10 units beyond range along the click direction.
                movePosition = parent.truePos + velocity.normalized * (range + 10);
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
            if (reticle != null)
            {
                reticle.transform.position = new Vector3(-10000, 0, 0);
            }
        }
    }
            

    public override IEnumerator ActRtn()
    {
        velocity = clickPos - Pos();
        List<unit> hit = new List<unit>();
        float dist = range;
        float grav = 200;
        parent.status.SetOverrideGravity(grav);
        // Chosen so the flight time 2·hop/grav equals moveTime: 0.6·200/2 = 60, and 2·60/200 = 0.6
        // s; spd then covers range in that time.
        float hop = moveTime * grav / 2;
        float spd = dist / moveTime;
        soundPlayer.PlaySound(19);
        parent.status.AddKnockUpVelocity(hop);
        parent.status.AddKnockBackVelocity(velocity.normalized * spd);
        bool hitwall = false;
        while (this.parent.status.knockedUp)
        {
            // Both casts reach ahead by one frame's travel plus 3 units with width 4; ActCast
            // results count as walls and UnitCast results as units.
            RaycastHit2D[] hits = ActCast(parent.truePos, parent.truePos + parent.status.knockBackVector.normalized * (parent.status.knockBackVelocity * unit.fdt() + 3), 4f, false, true);
            List<unit> us = UnitCast(parent.truePos, parent.truePos + parent.status.knockBackVector.normalized * (parent.status.knockBackVelocity * unit.fdt() + 3), 4f, true, false);
            for (int i = 0; i < us.Count; i++)
            {
                if (us[i] == parent)
                {
                    continue;
                }
                // The hit list makes each enemy take effect at most once per leap.
                if (hit.Contains(us[i]))
                {
                    continue;
                }
                if (us[i].team == parent.team)
                {
                    continue;
                }
                hit.Add(us[i]);
                // With damage 0 an enemy only flashes and plays a sound, but it is still knocked
                // up and back.
                if (damage > 0)
                {
                    us[i].Damage(this, damage, HitActions.MakeStun(1), parent, new Vector2(), false, false);
                }
                else
                {
                    soundPlayer.PlayFromResources("sounds/impact", 1, 1);
                    us[i].drawer.HitFlash(2);
                }
                us[i].AddKnockUpVelocity(15);
                us[i].AddKnockBackVelocity(velocity.normalized * 10);
            }
            if (hits.Length > 0)
            {
                soundPlayer.PlayFromResources("sounds/impact", 1, 1);
                // On a wall, forward motion is zeroed and replaced by a push back of 40 and a hop
                // of 30, and the loop ends while the unit is still airborne.
                parent.SetKnockBackVelocity(Vector2.zero);
                parent.AddKnockBackVelocity(-velocity.normalized * 40);
                parent.AddKnockUpVelocity(30);
                hitwall = true;
                break;
            }
            yield return 1;
        }
        // Only a normal landing zeroes knock-back, so the wall rebound keeps its push back.
        if (hitwall == false)
        {
             parent.status.SetKnockBackVelocity(Vector2.zero);
        }
        parent.status.ResetOverrideGravity();

        parent.FinishActAbility();
        yield break;
    }
}
