//Unit gets Aura that makes their next attack unit deflect like a sword, knocking them back and disarming

using UnityEngine;
using System;

[System.Serializable]
public class disarm_deprec : ability
{
    /// <summary>
    /// Seconds left in the parry window; StartAbility resets it to fullTimer, 15.
    /// </summary>
    private float timer = 7f;
    private float fullTimer = 15f;
    private float sweetTimer;
    private float sweetFullTimer = 1f;
    private float knockBackVelocity = 50f;
    private float knockUpVelocity = 20f;

    private SpriteRenderer sr;
    private bool alreadyFired;
    private SpriteRenderer aura;
    private bool acting;

    public disarm_deprec()
    {
        this.name = "Disarm";
        this.description = "Unit deflects next\nattack, disarming\nthe attacker.";
    }

    protected override void _SetStats(man m)
    {
        this.totalCooldown = 2;
        this.guard = true;
        canUseAuto = false;
        other_formulae = new string[] { "Move during cast if %SPD >= 5" };
        // Matches the formula text above: a unit with speed 4 cannot move after casting, one with
        // speed 5 can.
        this.noMoveAfterCast = m.speed < 5;
    }

    public override void Reset()
    {
        ignoreForContinue = true;

        acting = false;
        alreadyFired = false;

        if (sr == null)
        {
            sr = GameObject.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }
        if (parent.drawer.drawBody != null)
            sr.transform.parent = parent.drawer.drawBody;
        else
            sr.transform.parent = parent.transform;

        if (aura == null)
        {
            aura = GameObject.Instantiate(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
            if (parent.drawer.drawBody != null)
                aura.transform.parent = parent.drawer.drawBody;
            else
                aura.transform.parent = parent.transform;
            aura.transform.localPosition = new Vector3(0, 6, 0);
        }

        sr.GetComponent<Renderer>().enabled = false;
        aura.GetComponent<Renderer>().enabled = false;

        code = 20;
        name = "Disarm";
        description = "Unit deflects next\nattack, disarming\nthe attacker.";
    }

    protected override void _CancelAim()
    {
        sr.GetComponent<Renderer>().enabled = false;
    }

    public override void AIEvaluateChild(int queuePoint)
    {
    }

    public override void AimUpdate()
    {
        sr.GetComponent<Renderer>().enabled = true;

        // Units on team 0 finish aiming on their first aim frame with no input; other teams keep
        // the reticle shown.
        if (parent.team == 0)
        {
            FinishAiming();

			sr.GetComponent<Renderer>().enabled = false;
        }
    }

    public override void StartAbility()
    {
        acting = true;
        timer = fullTimer;
        sweetTimer = sweetFullTimer;
        Debug.Log(timer);

        aura.GetComponent<Renderer>().enabled = true;
    }    

    public override void ActUpdate()
    { 
		timer -= unit.fdt();
        sweetTimer -= unit.fdt();

        // Only the timer ends the ability. A deflection clears acting, but the ability keeps
        // running until the window runs out, and later hits are taken normally.
        if (timer < 0)
        {
            timer = 0f;
            acting = false;
			aura.GetComponent<Renderer>().enabled = false;
			parent.FinishActAbility(false);
        }
    }

    public override void Stop()
    {
        Debug.Log("Disarm stopped");
        timer = 0f;
        aura.GetComponent<Renderer>().enabled = false;
    }

    protected override unit.DamageReturn OnDamage(int dmg, unit attacker)
	{
        Debug.Log("A");
        // acting is set in StartAbility and cleared by the first deflection or when the window
        // runs out, so one hit is deflected per cast.
        if (acting)
        {
            Debug.Log("b");
            if (attacker == null)
                return unit.DamageReturn.damaged;
            Debug.Log("C");
            acting = false;
            aura.GetComponent<Renderer>().enabled = false;
            soundPlayer.PlaySound(32);
            soundPlayer.PlaySound(3);
            soundPlayer.PlaySound(38);
            manager.Pause(.2f);

            // The attacker is pushed straight away from the defender at 50 and up at 20, with its
            // knock-back set rather than added to.
            attacker.SetKnockBackVelocity((attacker.truePos - parent.truePos).normalized * knockBackVelocity);
            attacker.SetKnockUpVelocity(knockUpVelocity);

            // The power the attacker is using gains 1 cooldown and each other power gains 2.
            for (int it = 0; it < attacker.powers.Length; it++)
            {
                if (attacker.usingPower == attacker.powers[it])
                {
                    attacker.cooldowns[it]++;
                }
                else
                {
                    attacker.cooldowns[it] += 2;
                }
            }

            Vector2 dir = (attacker.truePos - parent.truePos).normalized;
            // Lays ten parry sprites along the defender-to-attacker line at offsets 2*(i-5), from
            // -10 to +8 units around a point 7 up from the attacker. Frames (10-i)/2 run from 5 at
            // i=0 down to 0 at i=9, so the animations are staggered along the line.
            for (int i = 0; i < 10; i++)
            {
                GameObject e = Instantiate(abilityPrefabs.inst.parryEx);
                e.transform.position = tools.RoundVector((attacker.truePos + new Vector2(0, 7) + dir * 2 * (i - 5)), -50);
                e.transform.localScale = new Vector3(2, 2, 2);
                e.GetComponent<anim2D>().currentFrame = (10 - i) / 2;
            }
			GameObject ex = Instantiate(abilityPrefabs.inst.parryHit);
			ex.transform.position = tools.RoundVector((attacker.truePos + parent.truePos) / 2 + new Vector2(0, 7), -50);

            return unit.DamageReturn.deflected;
        }
        return unit.DamageReturn.damaged;
    }
}
