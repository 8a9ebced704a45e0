/*
 * Turns a unit's move into a stealthed dash. A click while aiming doubles the unspent movement
 * budget. StartAbility then doubles move speed, speeds up the run animation, and adds two turns of
 * stealth. Reset must run before aiming, because it creates the reticle and aura sprites that
 * AimUpdate and _CancelAim show and hide. While acting, each frame drops kick smoke if the unit is
 * moving and then calls FinishActAbility, and OnDamage turns any hit taken during movement into a
 * dodge.
 */
using UnityEngine;
using System;

[System.Serializable]
public class direfoot : ability
{
    private float timer = 7f;
    private float fullTimer = 15f;
    private float sweetTimer;
    private float sweetFullTimer = 1f;
    private float knockBackVelocity = 20f;
    private float knockUpVelocity = 10f;

    private SpriteRenderer sr;
    private bool alreadyFired;
    private SpriteRenderer aura;
    private bool acting;

    private int count = 3;



    /// <summary>
    /// Holds the run animation frame time as it was before StartAbility divided it by the
    /// multiplier.
    /// </summary>
    float drawerBaseFrameSpeed;
    /// <summary>
    /// Scales both the remaining move budget in AimUpdate and the move speed in StartAbility; Reset
    /// puts it back to 2.
    /// </summary>
    private float multiplier = 2f;
    private float rad = 16f;

    unit[] alreadyHit;
    int numHit;

    float smokeTimer;

    public direfoot()
    {
        this.code = 10;
        this.name = "Direfoot";
        this.noMoveAfterCast = false;
        this.description = "Unit stealths, then doubles movement range and dashes aggressively.";
        this.count = 3;

        this.expendsMove = false;
        this.canUseAbilityAfterward = true;
        this.ignoreForContinue = true;
    }

    protected override void _SetStats(man m)
    {
        this.totalCooldown = 2;
        this.guard = true;
        expendsMove = false;
        canUseAuto = false;
        this.noMoveAfterCast = false;
        expendsMove = false;
        canUseAbilityAfterward = true;
        unstealths = false;
    }

    public override void Reset()
    {
        multiplier = 2f;
        ignoreForContinue = true;

        acting = false;
        alreadyFired = false;

        if (sr == null)
        {
            // Created only while sr is null and then reused across resets; the parent is refreshed
            // on every reset below so it follows the current draw body.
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

        noMoveAfterCast = false;

        count = 3;
    }

    protected override void _CancelAim()
    {
        sr.GetComponent<Renderer>().enabled = false;
    }

    public override void AimUpdate()
    {
        sr.GetComponent<Renderer>().enabled = true;

        if (unit.mouseClick && !uiCam.overlapGUI)
        {
            FinishAiming();

			sr.GetComponent<Renderer>().enabled = false;

            // Captured before spendingLeft is scaled. E.g. TotalSpending() 4 and 5 left give an
            // override of 9, then spendingLeft becomes 10.
            parent.overrideTotalSpending = parent.TotalSpending() + parent.spendingLeft;

            parent.spendingLeft = multiplier * parent.spendingLeft;
        }
    }

    public override void AIEvaluateChild(int queuePoint)
    {
        // The AI path selects and finishes the ability at once; unlike the click in AimUpdate, it
        // leaves overrideTotalSpending and spendingLeft unchanged.
        parent.aimingPower = this;

        FinishAiming();
    }

    public override void StartAbility()
    {
		parent.status.AddKnockUpVelocity(120);

        drawerBaseFrameSpeed = parent.drawer.runFrameTime;
        // With multiplier 2, the frame time is halved, so the run cycle plays twice as fast to
        // match the doubled moveSpeed.
        parent.drawer.runFrameTime = parent.drawer.runFrameTime / multiplier;
        parent.moveSpeed = multiplier * parent.moveSpeed;

        GameObject sSmoke = (GameObject)GameObject.Instantiate(Resources.Load("sneakSmoke"));
        sSmoke.transform.position = (parent.drawer.drawBody != null ? parent.drawer.drawBody.position : parent.transform.position) + new Vector3(0, 4, 0);

        soundPlayer.PlayFromResources("sounds/sneak", 1, 1f);

        parent.stealthed = true;
        // Adds to any stealth turns already remaining instead of replacing them.
        parent.turnsToUnstealth += 2;
    }

    public override void ActUpdate()
    {
        if (parent.moving)
        {
            smokeTimer -= Time.deltaTime;
            if (smokeTimer < 0)
            {
                // Adding rather than assigning keeps the overshoot, and the random .08 to .13 s
                // gap makes the puffs uneven; smokeTimer starts at 0, so the first moving frame
                // spawns one.
                smokeTimer += UnityEngine.Random.Range(.08f, .13f);
                GameObject.Instantiate(abilityPrefabs.inst.kickSmoke, tools.RoundVector(parent.truePos, parent.transform.position.z + .5f), abilityPrefabs.inst.kickSmoke.transform.rotation);
            }
        }
		// Runs every frame after the smoke step, whether or not the unit is moving.
		parent.FinishActAbility(false);
    }

    protected override unit.DamageReturn OnDamage(int dmg, unit u)
    {
        if (parent.moving)
        {
            soundPlayer.PlaySound(33);
            parent.AddKnockUpVelocity(160);
            // Direction of the last step; when the unit has not moved since prevPos, a random
            // direction is used so the normalized knock-back is not zero.
            Vector2 becky = parent.truePos - parent.prevPos;
            if (becky == Vector2.zero)
                becky = UnityEngine.Random.insideUnitCircle;
            parent.AddKnockBackVelocity(becky.normalized * 30);
            parent.overrideToDodge = true;
            return unit.DamageReturn.dodged;
        }
        // Hits taken while the unit is not moving are applied normally.
        return unit.DamageReturn.damaged;
    }
}
