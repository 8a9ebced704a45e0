/*
 * Implements a guard ability. Once cast, it waits up to fullTimer seconds for a hit from an
 * attacker and turns that hit into a dodge. Reset creates the reticle sprite and the aura on first
 * use and hides both. AimUpdate shows where a short dash toward the mouse would end, stopping at
 * the first obstacle, and a click finishes aiming. StartAbility arms the guard and ActUpdate
 * counts its window down. While the guard is armed, OnDamage cancels a hit that has an attacker
 * and throws the unit up and toward clickPos instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class dodge : ability
{
    /// <summary>
    /// Seconds left in the guard window. StartAbility overwrites this starting value with
    /// fullTimer, and ActUpdate counts it down.
    /// </summary>
    private float timer = 7f;

    private float fullTimer = 15f;

    private float moveTimer;

    private float moveFullTimer = 0.1f;

    private float sweetTimer;

    private float sweetFullTimer = 1f;

    private float knockBackVelocity = 50f;

    private float knockUpVelocity = 20f;

    /// <summary>
    /// Together with moveFullTimer this sets how far the aimed reticle reaches: 300 * 0.1 = 30
    /// units from the unit.
    /// </summary>
    private float chargeSpeed = 300f;

    private float acceleration = 3500f;

    private SpriteRenderer sr;

    private bool alreadyFired;

    private SpriteRenderer aura;

    /// <summary>
    /// Set by StartAbility; OnDamage dodges only while this is true, and a dodge or the timer
    /// running out clears it.
    /// </summary>
    private bool acting;

    private float currentSpeed;

    private bool pressing;

    private Vector2 velocity;

    private bool hitYet;

    private bool moving;

    private float smokeTimer;

    private float stepTimer;

    public dodge()
    {
        this.name = "Dodge";
        this.description = "Unit evades next\nattack, in a direction.";
    }

    /// <summary>
    /// Marks the ability as a guard with a two-turn cooldown. noMoveAfterCast and expendsMove both
    /// follow the unit's speed: a unit with speed 4 gets both true, and one with speed 5 gets both
    /// false.
    /// </summary>
    protected override void _SetStats(man m)
    {
        this.guard = true;
        this.totalCooldown = 2;
        this.canUseAuto = false;
        this.moveTimer = this.moveFullTimer;
        this.other_formulae = new string[]
        {
            "Move during cast if %SPD >= 5"
        };
        this.noMoveAfterCast = (m.speed < 5);
        this.expendsMove = this.noMoveAfterCast;
    }

    /// <summary>
    /// Clears the per-use flags and creates the two sprites only when they are missing, so repeated
    /// calls reuse them. On every call both are parented to drawBody when the drawer has one,
    /// otherwise to the unit's transform, and left hidden.
    /// </summary>
    public override void Reset()
    {
        this.ignoreForContinue = true;
        this.acting = false;
        this.alreadyFired = false;
        this.pressing = false;
        this.moving = false;
        this.hitYet = false;
        if (this.sr == null)
        {
            this.sr = UnityEngine.Object.Instantiate<GameObject>(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            this.sr.transform.position = base.parent.transform.position + new Vector3(0f, 8f, 0f);
        }
        if (base.parent.drawer.drawBody != null)
        {
            this.sr.transform.parent = base.parent.drawer.drawBody;
        }
        else
        {
            this.sr.transform.parent = base.parent.transform;
        }
        if (this.aura == null)
        {
            this.aura = UnityEngine.Object.Instantiate<GameObject>(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
            if (base.parent.drawer.drawBody != null)
            {
                this.aura.transform.parent = base.parent.drawer.drawBody;
            }
            else
            {
                this.aura.transform.parent = base.parent.transform;
            }
            // Set after parenting, so the 6-unit offset is measured from the new parent.
            this.aura.transform.localPosition = new Vector3(0f, 6f, 0f);
        }
        this.sr.GetComponent<Renderer>().enabled = false;
        this.aura.GetComponent<Renderer>().enabled = false;
        this.queued = false;
    }

    protected override void _CancelAim()
    {
        this.sr.GetComponent<Renderer>().enabled = false;
        this.SetReticle(0, 0f, 0);
    }

    /// <summary>
    /// Runs each frame while aiming. The sprite is shown first and hidden again if this frame's
    /// click finishes aiming; the reticle is still placed on that frame.
    /// </summary>
    public override void AimUpdate()
    {
        this.sr.GetComponent<Renderer>().enabled = true;
        if (unit.mouseClick && !uiCam.overlapGUI)
        {
            this.FinishAiming();
            this.sr.GetComponent<Renderer>().enabled = false;
        }
        Vector2 b = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        this.SetReticle(0, 0f, 0);
        // When the mouse sits exactly on the unit the direction would have zero length, so the
        // reticle is left where it was.
        if (Vector2.Distance(b, base.parent.truePos) > 0f)
        {
            float d = this.chargeSpeed * this.moveFullTimer;
            if (this.reticle != null)
            {
                Vector2 truePos = base.parent.truePos;
                Vector2 a = b - base.parent.truePos;
                Vector2 targetPoint = truePos + a.normalized * d;
                // If a wall lies between the unit and the dash end, the reticle is pulled back to
                // the hit point.
                RaycastHit2D raycastHit2D = Physics2D.Linecast(base.parent.truePos, targetPoint, (int)abilityPrefabs.inst.obstMask);
                if (raycastHit2D.collider != null)
                {
                    targetPoint = raycastHit2D.point;
                }
                this.reticle.transform.position = tools.RoundVector(targetPoint, -80f);
            }
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                this.pressing = true;
            }
        }
    }

    /// <summary>
    /// The velocity is the unit vector from truePos toward clickPos. The facing follows its signs:
    /// y &gt; 0 faces up, x &gt; 0 faces right, and x == 0 counts as left. Setting moving makes
    /// ActUpdate hand each tick to MoveUpdate.
    /// </summary>
    public void StartMove()
    {
        this.velocity = (this.clickPos - base.parent.truePos).normalized;
        this.moveTimer = this.moveFullTimer;
        soundPlayer.PlaySound(33);
        if (this.velocity.y > 0f)
        {
            base.parent.facingUp = true;
            base.parent.drawer.currentState = 1;
        }
        else
        {
            base.parent.facingUp = false;
            base.parent.drawer.currentState = 0;
        }
        if (this.velocity.x > 0f)
        {
            base.parent.facingLeft = false;
        }
        else
        {
            base.parent.facingLeft = true;
        }
        base.parent.drawer.SetDisplacement();
        base.parent.drawer.stopDisplacing = true;
        base.parent.drawer.animScale = 4f;
        this.moving = true;
        base.parent.drawer.crouched = true;
    }

    public override void StartAbility()
    {
        this.acting = true;
        this.timer = this.fullTimer;
        this.sweetTimer = this.sweetFullTimer;
        this.aura.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Both timers drop by unit.fdt() each tick. With fullTimer at 15, the guard closes after 15
    /// seconds of ticks unless a dodge ends it first.
    /// </summary>
    public override void ActUpdate()
    {
        if (this.moving)
        {
            MoveUpdate();
            return;
        }
        this.timer -= unit.fdt();
        this.sweetTimer -= unit.fdt();
        if (timer < 0f)
        {
            // Clamped so the timer never stays negative after the window closes.
            this.timer = 0f;
            this.acting = false;
            this.aura.GetComponent<Renderer>().enabled = false;
            base.parent.FinishActAbility(false);
        }
    }

    public override IEnumerator ActRtn()
    {
        yield break;
    }

    public void MoveUpdate()
    {
    }

    /// <summary>
    /// Casts along velocity from truePos over this tick's travel (currentSpeed * fdt) plus 5 units.
    /// The loop returns on its first pass, so any hit sets hitYet, pushes the unit 50 opposite its
    /// velocity and 70 upward, and returns true.
    /// </summary>
    private bool RayTest(Vector2 origin)
    {
        RaycastHit2D[] array = Physics2D.RaycastAll(base.parent.truePos, this.velocity.normalized, this.currentSpeed * unit.fdt() + 5f, (int)abilityPrefabs.inst.obstMask);
        if (array.Length > 0)
        {
            for (int i = 0; i < array.Length; i++)
            {
                this.hitYet = true;
                base.parent.AddKnockBackVelocity((-this.velocity).normalized * 50f);
                base.parent.AddKnockUpVelocity(70f);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Puts the drawer back to normal speed and displacement and ends the ability.
    /// </summary>
    private void Finish()
    {
        base.parent.drawer.animScale = 1f;
        base.parent.FinishActAbility(false);
        base.parent.drawer.stopDisplacing = false;
    }

    /// <summary>
    /// Closes the guard window, hides the aura and uncrouches the unit.
    /// </summary>
    public override void Stop()
    {
        this.timer = 0f;
        this.aura.GetComponent<Renderer>().enabled = false;
        base.parent.drawer.crouched = false;
    }

    /// <summary>
    /// Returning damaged leaves the hit to normal handling, so a hit with no attacker is never
    /// dodged. A dodge uses up the guard, pushes the unit up by 100 and 60 toward clickPos, and
    /// ends the ability.
    /// </summary>
    protected override unit.DamageReturn OnDamage(int dmg, unit attacker)
    {
        if (!this.acting)
        {
            return unit.DamageReturn.damaged;
        }
        if (attacker == null)
        {
            return unit.DamageReturn.damaged;
        }
        this.acting = false;
        this.aura.GetComponent<Renderer>().enabled = false;
        soundPlayer.PlaySound(33);
        base.parent.AddKnockUpVelocity(100f);
        base.parent.AddKnockBackVelocity((this.clickPos - base.parent.truePos).normalized * 60f);
        base.parent.FinishActAbility(false);
        return unit.DamageReturn.dodged;
    }

}
