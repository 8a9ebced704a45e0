/*
 * A movement buff. Committing it doubles the remaining move budget, and StartAbility then doubles
 * move speed and run animation speed after a small hop. While the owner moves, ActUpdate leaves
 * smoke and OnDamage turns incoming hits into dodges.
 */
using UnityEngine;
[System.Serializable]
public class fleetfoot:ability{
    float timer = 7;
    SpriteRenderer sr;
    bool alreadyFired;
    SpriteRenderer aura;
    float fullTimer = 15;
    float sweetTimer;
    float sweetFullTimer = 1;
    float knockBackVelocity = 20;
    float knockUpVelocity = 10;
    bool acting;
    float drawerBaseFrameSpeed;
    unit[] alreadyHit;
    int count = 3;
    int numHit;
    /// <summary>
    /// Factor applied to the remaining move budget, the move speed and the run animation speed.
    /// </summary>
    float multiplier = 2;
    float smokeTimer;
    float rad = 16;
    public fleetfoot() {
        code = 10;
        name = "Fleetfoot";
        noMoveAfterCast = false;
        description = "Unit doubles movement range and dashes aggressively.";
        count = 3;
        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveDuringCast = false;
    }
    protected override void _SetStats(man m) {
        totalCooldown = 2;
        guard = true;
        expendsMove = false;
        canUseAuto = false;
        noMoveAfterCast = false;
        expendsMove = false;
        canUseAbilityAfterward = true;
    }
    public override void Reset() {
        multiplier = 2;
        ignoreForContinue = true;
        acting = false;
        alreadyFired = false;
        // The spin reticle and aura are created once. The reticle is reparented on every reset,
        // and both start hidden.
        if(sr == null) {
            sr = GameObject.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0,8,0);
        }
        if(parent.drawer.drawBody != null) {
            sr.transform.parent = parent.drawer.drawBody;
        } else {
            sr.transform.parent = parent.transform;
        }
        if(aura == null) {
            aura = GameObject.Instantiate(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>(); ;
            if(parent.drawer.drawBody != null) {
                aura.transform.parent = parent.drawer.drawBody;
            } else {
                aura.transform.parent = parent.transform;
            }
            aura.transform.localPosition = new Vector3(0,6,0);
        }
        sr.GetComponent<Renderer>().enabled = false;
        aura.GetComponent<Renderer>().enabled = false;
        noMoveAfterCast = false;
        count = 3;
    }
    protected override void _CancelAim() {
        sr.GetComponent<Renderer>().enabled = false;
    }
    public override void AimUpdate() {
        sr.GetComponent<Renderer>().enabled = true;
        if(unit.mouseClick && !uiCam.overlapGUI) {
            FinishAiming();
            sr.GetComponent<Renderer>().enabled = false;
            // The total is captured before the doubling. Example: with 60 spent and 40 left,
            // overrideTotalSpending becomes 100 and spendingLeft becomes 80.
            parent.overrideTotalSpending = parent.TotalSpending() + parent.spendingLeft;
            parent.spendingLeft = multiplier*parent.spendingLeft;
        }
    }
	public override void AIEvaluateChild(int queuePoint) {
		// The AI takes this ability without checking for any target.
		parent.aimingPower = this;
		FinishAiming();
	}
	public override void StartAbility() {
        parent.status.AddKnockUpVelocity(120);
        // The run frame time is saved and then divided by the multiplier, so the run animation
        // plays twice as fast to match the doubled moveSpeed.
        drawerBaseFrameSpeed = parent.drawer.runFrameTime;
        parent.drawer.runFrameTime = parent.drawer.runFrameTime / multiplier;
        parent.moveSpeed = multiplier * parent.moveSpeed;
    }
    public override void ActUpdate() {
        if(parent.moving) {
            // Smoke puffs spawn at random 0.08 to 0.13 second intervals, only while the owner is
            // moving.
            smokeTimer -= Time.deltaTime;
            if(smokeTimer < 0) {
                smokeTimer += Random.Range(0.08f, 0.13f);
                GameObject obj = Instantiate(abilityPrefabs.inst.kickSmoke, parent.truePos.RoundVector(parent.transform.position.z + 0.5f), abilityPrefabs.inst.kickSmoke.transform.rotation);
            }
        }
    }
    protected override unit.DamageReturn OnDamage(int dmg, unit u) {
        // While moving, every hit becomes a dodge: a hop of 160 and a knock-back of 30 along last
        // frame's travel, or in a random direction if the owner did not move that frame. Standing
        // still takes damage normally.
        if(parent.moving) {
            soundPlayer.PlaySound(33);
            parent.AddKnockUpVelocity(160);
            Vector2 direction = parent.truePos - parent.prevPos;
            if(direction == Vector2.zero) {
                direction = Random.insideUnitCircle;
            }
            parent.AddKnockBackVelocity(direction.normalized * 30);
            parent.overrideToDodge = true;
            return unit.DamageReturn.dodged;
        }
        return unit.DamageReturn.damaged;
    }
}
