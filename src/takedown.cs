/*
 * A leap ability. Aiming points a direction from the unit toward the mouse and shows a reticle
 * that stops at the first obstacle. Acting launches the caster with knock-up and knock-back
 * velocities under an overridden gravity, and it strikes each other unit it passes once. Striking
 * an obstacle bounces the caster back. Range comes from the unit's range stat and damage comes
 * from strength.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class takedown : ability
{
    private float baseRange = 96f;
    public Vector2 velocity;

    bool pressing = false;

    public takedown()
    {
    }

    public override void Reset()
    {

        totalCooldown = 2;
        name = "Takedown";
        autoRadius = 48;
        description = "Unit leaps in a direction, stunning enemies along the way.";
    }

    protected override void _SetStats(man m)
    {
        noMoveAfterCast = false;
        expendsMove = false;
        canUseAbilityAfterward = true;
        movesUnit = true;
        // Each range point adds 20 to the reach: range 2 gives 96 + 40 = 136.
        range = baseRange + m.range * 20;
        // Damage is half of strength. With zero damage, units that are hit get only a sound and a
        // hit flash instead of a Damage call.
        damage = m.strength / 2;
        moveTime = .6f;
    }
    public override void AimUpdate()
    {
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle(0, 0, 0);
        // When the cursor sits exactly on the unit, no direction can be taken, so the reticle is
        // parked far off screen instead.
        if (Vector2.Distance(mousePosition, parent.truePos) > 0)
        {
            float useRange = range;

            if (reticle != null)
            {
                Vector2 apparentPosition = parent.truePos + (mousePosition - parent.truePos).normalized* useRange;
                // The linecast against the obstacle mask pulls the reticle back to the first wall,
                // so it shows the real stopping point rather than the full reach.
                RaycastHit2D raycast = Physics2D.Linecast(parent.truePos, apparentPosition, (int)abilityPrefabs.inst.obstMask);
                if (raycast.collider != null)
                {
                    apparentPosition = raycast.point;
                }
                reticle.transform.position = tools.RoundVector(apparentPosition, -80);
            }


            // pressing is set just above the second check, so the same click passes that check and
            // finishes aiming.
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                pressing = true;
            }
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {
                velocity = (mousePosition - parent.truePos).normalized;

                // The move target is placed 10 units past range along the aimed direction.
                movePosition = parent.truePos + velocity.normalized * (range + 10);
                FinishAiming();
                pressing = false;
            }
            else if (unit.mouseClick)
            {
                pressing = false;
            }
        }
        else if (reticle != null)
        {
            reticle.transform.position = new Vector3(-10000, 0, 0);
        }
    }

    public override IEnumerator ActRtn()
    {
        List<unit> hit = new List<unit>();
        float dist = range;
        float grav = 200;
        parent.status.SetOverrideGravity(grav);
        // The hop is moveTime * grav / 2, which is 0.6 * 200 / 2 = 60. The horizontal speed is
        // range / moveTime, so a range of 136 gives about 227 and ties the distance covered to
        // moveTime.
        float hop = moveTime * grav / 2;
        float spd = dist / moveTime;
        soundPlayer.PlaySound(19);
        parent.status.AddKnockUpVelocity(hop);
        parent.status.AddKnockBackVelocity(spd * velocity.normalized);
        bool hitwall = false;
        // The loop runs once per frame while the caster is still in the air.
        while (parent.status.knockedUp)
        {
            // Both casts reach ahead along the knock-back direction by one frame's travel plus 3
            // units. The first cast looks for obstacles and the second looks for units.
            RaycastHit2D[] casted = ability.ActCast(parent.truePos, parent.truePos + parent.status.knockBackVector.normalized * (parent.status.knockBackVelocity * unit.fdt() + 3), 4, false, true, true);
            List<unit> uu = UnitCast(parent.truePos, parent.truePos + parent.status.knockBackVector.normalized * (parent.status.knockBackVelocity * unit.fdt() + 3), 4, true, false);

            for (int i = 0; i < uu.Count; i++)
            {
                if (uu[i] == parent)
                {
                    continue;
                }
                // The hit list makes sure a unit is struck at most once per leap, even if it is
                // overlapped on several frames.
                if (hit.Contains(uu[i]))
                {
                    continue;
                }
                hit.Add(uu[i]);
                if (damage > 0)
                {
                    uu[i].Damage(this, damage, HitActions.MakeStun(1), parent);
                }
                else
                {
                    soundPlayer.PlayFromResources("sounds/impact", 1, 1);
                    uu[i].drawer.HitFlash(2);
                }
                uu[i].AddKnockUpVelocity(15);
                uu[i].AddKnockBackVelocity(velocity.normalized * 10);
            }
            // On an obstacle hit, forward motion is cleared and replaced by a bounce of 40
            // backward and 30 upward, and the loop stops.
            if (casted.Length > 0)
            {
                soundPlayer.PlayFromResources("sounds/impact", 1, 1);
                parent.SetKnockBackVelocity(Vector2.zero);
                parent.AddKnockBackVelocity(-velocity.normalized*40);
                parent.AddKnockUpVelocity(30);
                hitwall = true;
                break;
            }
            yield return 1;
        }
        // Without an obstacle hit, leftover horizontal knock-back is zeroed on landing. After an
        // obstacle hit, the bounce is left to play out.
        if (!hitwall)
        {
            parent.status.SetKnockBackVelocity(Vector2.zero);
        }
        parent.status.ResetOverrideGravity();
        
        parent.FinishActAbility(false);

    }
}
