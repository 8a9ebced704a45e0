/*
 * Implements a non-directional area stun. While aiming, a spinning radial reticle of the ability's
 * radius stays on the unit, and a click confirms the cast. ActRtn then raises the body, launches
 * it upward briefly, drives it back down, and waits until it has landed. On landing it spawns an
 * effect, shakes the camera, and stuns and knocks up every attackable unit whose hit box overlaps
 * the circle. AIEvaluateChild commits to the ability when the closest enemy stands within 90
 * percent of the radius.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class earthstomp : ability
{
    private SpriteRenderer sr;
    private int stun_power = 2;

    private float radius = 20f;

    private float knockup = 100f;

    private float tttimer = 0.3f;

    public earthstomp()
    {
        this.name = "Earth Stomp";
        this.description = "Unit knocks all surrouning enemies into the air, stunning them for the next turn.";
        this._directional = false;
    }

    protected override void _SetStats(man m)
    {
        this.numHits = -1;
        this.canUseAuto = false;
        this.totalCooldown = 3;
        this.damage = 0;
        this.expendsMove = false;
        this.canUseAbilityAfterward = true;
        this.noMoveAfterCast = false;
    }

    /// <summary>
    /// The sprite is created and hidden only when it is missing, but it is parented again on every
    /// call: to drawBody when present, otherwise to the unit's transform.
    /// </summary>
    public override void Reset()
    {
        if (this.sr == null)
        {
            this.sr = UnityEngine.Object.Instantiate<GameObject>(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            this.sr.transform.position = base.parent.transform.position + new Vector3(0f, 8f, 0f);
            this.sr.GetComponent<Renderer>().enabled = false;
        }
        if (base.parent.drawer.drawBody != null)
        {
            this.sr.transform.parent = base.parent.drawer.drawBody;
        }
        else
        {
            this.sr.transform.parent = base.parent.transform;
        }
    }

    protected override void _CancelAim()
    {
        this.sr.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Runs each frame, so the reticle follows the unit and turns at -45 degrees per second until a
    /// click finishes aiming.
    /// </summary>
    public override void AimUpdate()
    {
        this.SetReticle(1, this.radius, 0);
        this.reticle.transform.position = base.parent.transform.position;
        this.reticle.GetComponent<radialReticle>().degreesPerSecond = -45f;
        this.sr.GetComponent<Renderer>().enabled = false;
        if (unit.mouseClick && !uiCam.overlapGUI)
        {
            this.FinishAiming();
            this.sr.GetComponent<Renderer>().enabled = false;
        }
    }

    public override IEnumerator ActRtn()
    {
        base.parent.status.SetDrawBodyY(24f);
        base.parent.status.SetKnockUpVelocity(300f, false);
        soundPlayer.PlaySound(39);
        // Holds the upward launch for 0.0333 seconds of ticks, yielding once per tick, before
        // reversing it.
        for (float i = 0.033333335f; i > 0f; i -= unit.fdt())
        {
            yield return 1;
        }
        base.parent.status.SetKnockUpVelocity(-300f, false);
        // One tick passes after the downward push before knockedUp is checked; the loop then waits
        // for the landing.
        yield return 1;
        while (base.parent.status.knockedUp)
        {
            yield return 1;
        }
        tools.CreateFromResources("earthstomp_effect").transform.position = base.parent.Position();
        soundPlayer.PlaySound(39);
        Collider2D[] hitBoxes = Physics2D.OverlapCircleAll(base.parent.Position(), this.radius, (int)abilityPrefabs.inst.justHitBoxMask);
        bool flag = false;
        for (int i = 0; i < hitBoxes.Length; i++)
        {
            // Hit boxes sit on a child object, so the unit is read from the collider's parent.
            // Colliders with no unit and targets that CanAttack rejects are skipped.
            unit target = hitBoxes[i].transform.parent.GetComponent<unit>();
            if (!(target == null) && base.parent.CanAttack(target))
            {
                float launchSpeed = this.knockup;
                // Closer targets fly higher: at the centre relativeDistance = 0 gives 200, and at
                // the edge relativeDistance = 1 gives 100.
                float relativeDistance = (target.Position() - base.parent.Position()).magnitude / this.radius;
                launchSpeed *= 1f + (1f - relativeDistance);
                // The damage amount is 0, so the hit only applies the stun for stun_power.
                target.Damage(this, 0, HitActions.MakeStun(stun_power), base.parent, default(Vector2), false, false);
                target.AddKnockUpVelocity(launchSpeed);
            }
        }
        camScript.inst.StartRumble(3f, 0.5f, 20f);
        base.parent.FinishActAbility(false);
        yield break;
    }

    public override void AIEvaluateChild(int queuePoint)
    {
        unit enemy = aiTools.FindClosestEnemy(base.parent, 500, false, false, false);
        // Returns unless an enemy was found within 90 percent of the radius (18 units at radius
        // 20) from the drag point.
        if (!(enemy != null) || !(Vector2.Distance(base.parent.GetCurrentDragPoint(), enemy.GetHome()) < this.radius * 0.9f))
        {
            return;
        }
        base.parent.aimingPower = this;
        this.FinishAiming();
    }
}
