/*
 * Sets up a reactive ability that, once aimed, can stun an enemy and throw it toward a chosen
 * spot. Aiming runs as a two-stage coroutine: first a grab direction, then a toss position stored
 * relative to the unit, and both are serialized. StartAbility draws a cone facing the grab
 * direction. DoOverrideKick and OnDamage each accept only units within 57.5° of grabDirection and
 * pass them to Hit. Hit sets knock-up and knock-back velocities so the target lands at the toss
 * spot, then adds a stun, a launch_hit status and particle effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class launch : ability
{
    private Vector2 grabDirection;
    private Vector2 relativeTossPosition;
    private AutoReticle aut;
    private AutoCone autoCone;

    /// <summary>
    /// Upper limit, in world units, for how far from the unit Aim1 lets the toss spot be placed.
    /// </summary>
    private float tossRange = 64;
    /// <summary>
    /// Used both as the reticle size while aiming the toss and as the radius handed to the
    /// launch_hit status.
    /// </summary>
    private float radius = 20;

    private unit hit_unit;
    public launch()
    {
        totalCooldown = 2;
        name = "Launch";
        description = "Unit strikes, stuns, and knocks back an enemy who comes into a short range.";
        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;
        noMoveDuringCast = false;
        canUseAuto = false;
        ignoreForContinue = true;
        canKickDuring = true;
        overrideKick = true;
        range = 16f;
        tossRange = 64;
        overrideKickRange = range;
        damage = 1;
    }


    protected override void WriteToSerializedEntityChild(QuickSerializedEntity qse)
    {
        // Slot indices 0 and 1 must match the ones read back in ReadFromSerializedEntityChild.
        qse.Vector2(0, true, grabDirection);
        qse.Vector2(1, true, relativeTossPosition);

    }

    protected override void ReadFromSerializedEntityChild(QuickSerializedEntity se)
    {
        grabDirection = se.Vector2(0, false, grabDirection);
        relativeTossPosition = se.Vector2(1, false, relativeTossPosition);
    }
    void Aim0(Vector2 mp)
    {
        SetReticle(2, 0f);
        if (aut == null)
        {
            aut = reticle.GetComponent<AutoReticle>();
            if (aut != null)
            {
                aut.owner = parent;
                aut.dotObject = Resources.Load<GameObject>("thinBlip");
            }
        }

        if(aut == null)
        {
            return;
        }
        aut.hide_direction_lines = true;
        // Makes the reticle bob along the aim direction: the sine of time×6, scaled by 0.4, moves
        // it up to 0.4 units toward or away from the cursor.
        aut.transform.position = parent.Position() + (mp - parent.Position()).normalized * Mathf.Sin(Time.timeSinceLevelLoad*6f) * .4f; 
        // 135° and range 12 match the AutoCone built in StartAbility, so the preview shows the
        // same area.
        aut.angle = 135;
        aut.range = 12;
        aut.desiredSpaceBetweenDots = 2f;
        aut.speed = 0;
    }


    Vector2 Aim1(Vector2 mp)
    {
        SetReticle(1, radius);
        float dist;
        dist = (mp - parent.Position()).magnitude;
        // Keeps the toss distance between 6 and tossRange; a cursor 100 units away becomes 64
        // units in the same direction.
        dist = Mathf.Clamp(dist, 6f, tossRange);
        Vector2 pos = parent.truePos + (mp - parent.truePos).normalized * dist;
        reticle.transform.position = pos;
        return pos;
    }

    public override IEnumerator AimRtn()
    {
        aimingMessage = "Aim direction of grab.";
        while (true)
        {
            yield return 1;
            Vector2 mp = camScript.GetMousePos();
            Aim0(mp);
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                // Stored unnormalized; every use normalizes it before taking an angle.
                grabDirection = mp - parent.Position();
                break;
            }
        }

        if (parent.PlayerIsCommander(false))
        {
            soundPlayer.PlayFromResources("sounds/confirm", 1f, 1f);
            GameObject obj = tools.CreateFromResources("confirmMoveEffect");
            obj.transform.position = parent.transform.position + new Vector3(0f, 6, 0f);
        }

        aimingMessage = "Aim toss position.";
        while (true)
        {
            yield return 1;
            Vector2 mp = camScript.GetMousePos();
            mp = Aim1(mp);
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                // Kept relative to the unit; Hit adds it back to parent.Position() to get the
                // landing spot.
                relativeTossPosition = mp - parent.Position();
                FinishAiming(); 
                break;
            }
        }
    }



    //kick
    public override void DoOverrideKick(unit target, Vector2 dir)
    {
        Vector2 rel = target.Position() - parent.Position();
        // Units more than 57.5° off the grab direction are ignored.
        if (Vector2.Angle(rel, grabDirection.normalized) > 57.5f)
        {
            return;
        }
        Hit(target);
    }

    public override void StartAbility()
    {

        if(autoCone == null)
        {
            autoCone = tools.CreateFromResources("AutoCone").GetComponent<AutoCone>();
        }
        autoCone.owner = parent;
        autoCone.range = 12;
        autoCone.angle = 135;
        autoCone.direction = grabDirection.normalized;
        // Adds the cone to the parent's destroy_on_reset list.
        parent.destroy_on_reset.Add(autoCone.gameObject);
    }

    protected override unit.DamageReturn OnDamage(int dmg, unit attacker)
    {
        // Without an attacker there is no direction to test, so the damage is taken normally.
        if (attacker == null)
        {
            return unit.DamageReturn.damaged;
        }
        Vector2 rel = attacker.Position() - parent.Position();
        if (Vector2.Angle(rel, grabDirection.normalized) > 57.5f)
        {
            return unit.DamageReturn.damaged;
        }

        Hit(attacker);
        return unit.DamageReturn.deflected;
    }

    private void Hit(unit u)
    {
        unit target = u;

        Vector2 rel = target.Position() - parent.Position();

        GameObject hitEffect = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
        hitEffect.transform.parent = target.drawer.drawBody;
        hitEffect.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        soundPlayer.PlaySound(20);

        float initialHop;
        float haltTime;
        float hop;
        initialHop = 200f;
        hop = initialHop;

        // Flight time: launched upward at hop, the target comes back down after 2·hop/gravity.
        // With gravity 400 that is 1 s, so a toss spot 50 units away gives a knock-back of 50 per
        // second and the target lands on it.
        haltTime = 2f * hop / target.status.knockUpGravity;

        target.SetKnockUpVelocity(hop);
        Vector2 targetPos = parent.Position() + relativeTossPosition;
        target.SetKnockBackVelocity((targetPos - target.Position()) / haltTime);


        // Deals 0 damage here and applies a one-unit stun; the ability's damage and radius go into
        // launch_hit instead.
        target.Damage(this, 0, HitActions.MakeStun(1), parent, new Vector2(), false, false);

        launch_hit lh = new launch_hit();
        lh.attacker = parent;
        lh.damage = damage;
        lh.radius = radius;
        target.AddStatus(lh);

        Vector2 oldPos = target.truePos - parent.truePos;
        Vector2 perp = oldPos.normalized;


        float diff_m  =10;

        // The sweep of parry effects is centered between the two units and runs 5 units either
        // side along the toss direction.
        Vector2 mid_pos = (target.truePos + parent.Pos())/2f;
        Vector2 perpPos1 = mid_pos - relativeTossPosition.normalized * 5;
        Vector2 perpPos2 = mid_pos + relativeTossPosition.normalized * 5;

        GameObject ph;
        // ld runs 0 to 10, so 11 effects are made, each delayed 0.03 s more, moving from perpPos2
        // at ld 0 to perpPos1 at ld 10.
        for(float ld = 0; ld <= diff_m; ld ++)
        {
            int int_ld = Mathf.RoundToInt(diff_m);
            ph = Object.Instantiate<GameObject>(abilityPrefabs.inst.parryEx);
            ph.transform.position = perpPos1 * (ld/diff_m) + perpPos2 * ((diff_m-ld)/diff_m);
            ph.transform.localScale = new Vector3(2f,2f,2f);
            ph.GetComponent<anim2D>().delaySeconds = .03f * ld;
        }

        ph = Object.Instantiate<GameObject>(abilityPrefabs.inst.parryHit);
        // The final hit effect sits 7 units above the midpoint of the two units.
        ph.transform.position = tools.RoundVector((target.truePos + parent.truePos)/2 + new Vector2(0,7f), -50);
    }
}
