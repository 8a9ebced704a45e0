/*
 * Spear that adds 2 to every hit it deals, while stunning its own wielder and bouncing it away.
 */
using UnityEngine;

[System.Serializable]
public class unwieldypike : battleWeapon
{
	public unwieldypike()
    {
        name = "Unwieldy Pike";
        description = "Spear attacks deal +2 damage, but user gets knocked and badly stunned.";
		wepType = toolType.spear;
	}

    public override int DealingDamage(int dmg, unit owner, unit defender)
    {
        owner.Damage(this, 0,HitActions.MakeStun(2));
        // Reseeds Unity's global random generator from both units' health and the job type, so the
        // knockback direction repeats for the same state.
        Random.InitState(owner.health * 10 + defender.health * 5 + (int)defender.repMan.jobType);
        owner.AddKnockUpVelocity(35f);
        owner.AddKnockBackVelocity(Random.insideUnitCircle * 25f);
        return dmg + 2;
    }
}
