/*
 * Performs a passive lunge. While active, each passive update takes the first attackable unit
 * within range as the target and claims the parent's active power. ActUpdate then moves the unit
 * toward that target until it is within hitRange, strikes once and ends.
 */
using UnityEngine;

[System.Serializable]
public class punt : ability {
    
    private unit target;
    private float hitRange = 12;
    private int damage = 1;
    private Vector2 prevPos;
    private float speed = 200;
    private float knockBackSpeed = 300;
    private float knockUpSpeed = 30;

    public punt() {
        totalCooldown = 2;
        name = "Punt";
        description = "N/A";
    }

    public override void Reset() {
        code = -4;
        totalCooldown = 2;
        target = null;
        active = true;
        damage = 1;
    }

    public override void PassiveUpdate() {
        if(active) {
            DoPassiveUpdate();
        }
    }

    private void DoPassiveUpdate() {
        Vector2 dir = (parent.truePos - prevPos).normalized;
        prevPos = parent.truePos;
        Collider2D[] cols = Physics2D.OverlapCircleAll(parent.truePos, range, abilityPrefabs.inst.justHitBoxMask);
        if(cols.Length > 0) {
            for(int i = 0; i < cols.Length; i++) {
                unit thisUnit = cols[i].transform.parent.GetComponent<unit>();
                if(thisUnit != null && parent.CanAttack(thisUnit)) {
                    // Only the first attackable collider is taken, and the method returns before
                    // reaching the description line below.
                    target = thisUnit;
                    parent.usingPower = this;
                    return;
                }
            }
        }
        description = "Unit lunges, \nknocking back enemies.";
    }

    public override void ActUpdate() {
        if(target == null) {
          parent.FinishActAbility();
        } else if(Vector2.Distance(parent.truePos, target.truePos) > hitRange) {
            // The unit moves at 200 units per second, so a target 52 units away comes within
            // hitRange after about 0.2 s.
            parent.truePos = Vector2.MoveTowards(parent.truePos, target.truePos, speed * unit.fdt());
        } else {
            target.AddKnockBackVelocity((target.truePos-parent.truePos).normalized * knockBackSpeed );
            target.AddKnockUpVelocity(knockUpSpeed);
            target.Damage(this, damage, parent);
            // The unit recoils at a quarter of the target's knock-back (75) and half its knock-up
            // (15).
            parent.AddKnockBackVelocity((parent.truePos-target.truePos).normalized * (knockBackSpeed/4) );
            parent.AddKnockUpVelocity(knockUpSpeed/2);

            // Clearing target makes any later ActUpdate without a new target finish at once.
            target = null;
            parent.FinishActAbility();
        }
    }
}
