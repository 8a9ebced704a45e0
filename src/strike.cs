/*
 * Implements a short parry stance. During the action, an enemy that attacks the unit, or enters
 * its 12-unit kick range inside the aimed cone, is struck, stunned and knocked back, and the
 * stance then ends. AimUpdate previews the cone and the knock-back landing point, and StartAbility
 * places the live AutoCone. OnDamage and DoOverrideKick both pass accepted targets to Hit, which
 * ends the action through FinishActAbility.
 */
using UnityEngine;

public class strike : ability
{
    AutoReticle aut;
    AutoCone autoCone;

    /// <summary>
    /// Distance a struck enemy should slide; Hit turns it into a launch speed.
    /// </summary>
    float knockRange = 64;

    public strike()
    {
        totalCooldown = 2;
        name = "Strike";

        description = "Unit strikes, stuns, and knocks back an enemy who comes into a short range.";


        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;
        noMoveDuringCast = false;

        canUseAuto = false;
        ignoreForContinue = true;
        canKickDuring = true;

        overrideKick = true;

        range = 12f;
        knockRange = 64f;
        overrideKickRange = range;
    }
    protected override void _SetStats(man m)
    {
        damage = 1 + (m.strength * 1);
    }
    public override void AimUpdate()
    {
        Vector2 mousePos = camScript.GetMousePos();
        // A click commits immediately, before any reticle is placed this frame.
        if(unit.mouseClick && !uiCam.overlapGUI)
        {
            FinishAiming();
            return;
        }
        SetReticle(2, 0);

        // Owner and dot prefab are wired once; the shape fields below are reapplied every frame.
        if(aut == null)
        {
            aut = reticle.GetComponent<AutoReticle>();
            aut.owner = parent;
            aut.dotObject = Resources.Load<GameObject>("thinBlip");
        }
        aut.hide_direction_lines = true;

        // The reticle bobs up to 0.4 units toward the mouse, oscillating at 6 radians per second
        // of level time.
        aut.transform.position = parent.Position() + (((mousePos - parent.Position()).normalized) * Mathf.Sin(Time.timeSinceLevelLoad * 6) * 0.4f);

        aut.angle = 135;
        aut.range = 12;
        aut.desiredSpaceBetweenDots = 2;
        aut.speed = 0;

        GameObject g = GetExtraReticle(0, abilityPrefabs.inst.dotsToReticle);
        g.GetComponent<abilityReticle>().parent = parent;
        g.GetComponent<abilityReticle>().blockedByObstacles = true;
        // Marks where a struck enemy would come to rest, knockRange units toward the mouse,
        // stopped by obstacles.
        g.GetComponent<abilityReticle>().transform.position = parent.Position() + (((mousePos - parent.Position()).normalized) * knockRange);
    }
    public override void DoOverrideKick(unit target, Vector2 dir)
    {
        Vector2 targetRel = target.Position() - parent.Position();
        // Accepts targets within 57.5° of the aimed direction, a cone 115° wide.
        if (Vector2.Angle(targetRel, relativeClickPos) > 115f/2)
        {
            return;
        }

        Hit(target);
    }
    public override void StartAbility()
    {
        // Created once and reused; adding it to destroy_on_reset hands its removal to the unit's
        // reset.
        if(autoCone == null)
        {
            autoCone = tools.CreateFromResources("AutoCone").GetComponent<AutoCone>();     //note that this is a gameobject, not an ability. 
        }

        autoCone.owner = parent;
        autoCone.range = 12;
        autoCone.angle = 135;
        autoCone.direction = relativeClickPos.normalized;

        parent.destroy_on_reset.Add(autoCone.gameObject);
    }

    protected override unit.DamageReturn OnDamage(int dmg, unit attacker)
    {
        // Damage with no attacker cannot be parried and is taken normally.
        if (attacker == null)
        {
            return unit.DamageReturn.damaged;
        }
        Vector2 attackerRel = attacker.Position() - parent.Position();
        if (Vector2.Angle(attackerRel, relativeClickPos) > 115f/2)
        {
            return unit.DamageReturn.damaged;
        }

        Hit(attacker);
        return unit.DamageReturn.deflected;
    }

    private void Hit(unit u)
    {
        
        unit attacker = u;
        Vector2 attackerRel = attacker.Position() - parent.Position();


        GameObject blockParticles = Instantiate(Resources.Load("blockadeParticles")) as GameObject;
        blockParticles.transform.parent = attacker.drawer.drawBody;
        blockParticles.transform.localPosition = new Vector3(0, 0, 0.1f);


        soundPlayer.PlaySound(20);          //parry sound
        Instantiate(Resources.Load("blockadeFlash"), parent.transform.position + new Vector3(0, 7, 0), Quaternion.identity);

        // Launch speed is solved so that, decelerating at the target's knockBackDeceleration, the
        // target stops knockRange (64) units away.
        float knockBackV = tools.Kinematics_StartVelocityToReachDestination(0, knockRange, -attacker.status.knockBackDeceleration);
        attacker.Damage(this, damage, HitActions.MakeStun(1),parent);
        attacker.SetKnockBackVelocity((attacker.truePos - parent.truePos).normalized * knockBackV);

        Vector2 between = (attacker.truePos - parent.truePos).normalized;
        GameObject particle;
        int amount = 10;
        // Ten sparks are laid along the push direction at offsets 2·(i − 5), from −10 to +8 units.
        // Their start frames are (10 − i) / 2 in integer division, 5 down to 0, so the line
        // animates in a staggered wave.
        for (int i = 0; i < amount; i++)
        {
            particle = Instantiate(abilityPrefabs.inst.parryEx);
            particle.transform.position = tools.RoundVector(attacker.truePos + new Vector2(0, 7) + (between * 2 * (i - (amount/2))), -50);
            particle.transform.localScale = new Vector3(2, 2, 2);
            particle.GetComponent<anim2D>().currentFrame = (amount - i) / (amount / 5);
        }

        particle = Instantiate(abilityPrefabs.inst.parryHit);
        particle.transform.position = tools.RoundVector((attacker.truePos + parent.truePos) / 2 + new Vector2(0, 7), -50);

        // Ending the action here makes the stance single-use: the first parried or kicked enemy
        // closes it.
        parent.FinishActAbility();
    }
}
