/*
 * Dashes the unit a short way toward the clicked point, or toward the tracked unit when
 * auto-tracking, then stabs along a line, damaging and knocking back enemies and hopping back if
 * any were hit. Aiming places a reticle at the full reach of dash plus stab. ActRtn runs the dash
 * frame by frame, stopping at obstacles, shows the effect, waits 0.15 s, applies hits, waits 0.15
 * s, recoils, then restores the weapon and finishes. The AI aims at a queued target within range
 * when there is a clear shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class lunge : ability
{
    private float initialRange = 8f;
    public lunge()
    {
        name = "Lunge";
        description = "Unit stabs in a direction, damaging all enemies in a small line.";
    }


    protected override void _SetStats(man m)
    {
        totalCooldown = 1;
        numHits = 1;
        // Sets the dash length, overriding the field's starting value of 8. Stats example:
        // strength 4 and range 2 give damage 3, range 36, autoRadius 24 and autoAngle 90.
        initialRange = 12f;
        damage = 1 + m.strength/2;
        dmg_formulae = "%STR/2 + 1";
        range = 20f + m.range * 8f;
        rng_formulae = "%RNGx8 + 20";
        autoRadius = 16f + m.range*4f;
        adj_formulae = "%RNGx4 + 16";
        autoAngle = 70f + m.range*10f;
    }

    public override IEnumerator AimRtn()
    {
        SetReticle(0);
        while (true)
        {
            yield return 1;
            SetReticle(0);
            Vector2 mp = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
            if (Vector2.Distance(mp, parent.truePos) > 0)
            {
                // Reticle sits at dash plus stab reach, e.g. 12 + 36 = 48 units out.
                Vector2 targPos = parent.truePos + (mp - parent.truePos).normalized * (initialRange + range);

                if (reticle != null && reticle.GetComponent<abilityReticle>() != null)
                {
                    reticle.transform.position = targPos;
                }

                if (FullClick())
                {
                    clickPos = mp;
                    FinishAiming();
                }
            }
        }
    }

    public override IEnumerator ActRtn()
    {
        parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = null;
        Vector2 pos = clickPos;

        if (useAutoTrack && tracking != null)
        {
            unit u = tracking;
            if (u != null)
            {
                pos = u.truePos;
            }
        }
        soundPlayer.PlaySound(25);

        float speed = 200;

        Vector2 direction = (pos - parent.truePos).normalized;
        Vector2 launch = parent.truePos + direction * (initialRange);
        float d = initialRange;

        // Each frame moves speed·fdt, capped at what is left; at 1/60 s that is about 3.3 units,
        // so 12 units take 4 frames. An obstacle breaks the loop before the move, so the unit
        // stops short.
        while (d > 0)
        {
            float dd = speed * unit.fdt();
            if (dd > d) { dd = d; }
            d -= dd;
            RaycastHit2D[] rhh = ability.ActCast(parent.truePos, parent.truePos + direction * d, 3f, false);
            if (rhh.Length > 0)
            {
                if (rhh[0].collider != null)
                {
                    soundPlayer.PlayFromResources("sounds/impact", 1, 1);
                    break;
                }
            }
            parent.truePos += direction * dd;
            yield return 1;
        }

       GameObject obj =  tools.CreateFromResources("LungeEffect");
        obj.transform.position = parent.transform.position + new Vector3(0, 5, .5f);
        float regRange = 40;
        // The effect is scaled to range over 40; range 36 gives 0.9.
        obj.transform.localScale = new Vector3(range / regRange, 1, 1);
        obj.transform.right = direction;

        float t = .15f;
        while (t > 0)
        {
            t -= unit.fdt();
            yield return 1;
        }

        List<unit> uu = UnitCast(parent.truePos,parent.truePos + direction * range,2,true,false);
        bool hit = false;
        foreach (unit u in uu)
        {
            if (u.team == parent.team)
            {
                continue;
            }
            u.Damage(this, damage, parent, direction);
            u.AddKnockBackVelocity(direction * 20f);
            u.AddKnockUpVelocity(5);
            hit = true;
        }
        t = .15f;
        while (t > 0)
        {
            t -= unit.fdt();
            yield return 1;
        }

        // Recoil pushes the unit back 64 and up 120.
        if (hit)
        {
            Vector2 adj = -direction;
            adj = adj.normalized;
            parent.status.AddKnockBackVelocity(adj*64);
            parent.status.AddKnockUpVelocity(120);
        }

        ResetWeaponSprite();

        parent.FinishActAbility();
        parent.drawer.ResetWeapon();

        yield break;
    }

    public override void AIEvaluateChild(int queuePoint)
    {

        unit targ;
        // The target at queuePoint only gates the attempt; the aimed position comes from
        // queuePoint + 1.
        Vector2 pos = aiTools.TargetForAbility(parent, queuePoint, out targ,5);
        if (targ == null)
        {
            return;
       }

        pos = aiTools.TargetForAbility(parent, 1 + queuePoint, out targ, 5);
        // A zero vector is treated as no position found.
        if (pos != Vector2.zero)
        {
            if (Vector2.Distance(parent.GetCurrentDragPoint(), pos) < range)
            {

                Vector2 spot = pos - parent.GetCurrentDragPoint() + new Vector2(0, 6);
                if (ClearShot(parent.GetCurrentDragPoint(), pos, 6, true))
                {
                    Vector2 left = new Vector2(8, 8);
                    parent.aimingPower = this;
                    clickPos = pos;
                    parent.spendingLeft = 0;
                    FinishAiming();
                }
            }
        }
    }
}
