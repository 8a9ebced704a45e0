/*
 * Sword that leaves damage unchanged but applies a stun on each hit it deals.
 */
using UnityEngine;

[System.Serializable]
public class earthshaker : battleWeapon
{
	public earthshaker()
    {
        name = "Earthshaker";
        description = "Stuns enemies on hit.";
		wepType = toolType.sword;
	}

    public override int DealingDamage(int dmg, unit owner, unit defender)
    {
        // A separate zero-damage hit on the defender carries a stun of 1.
        defender.Damage(this,0,HitActions.MakeStun(1), owner);
        return dmg;
    }

	public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        return dmg;
    }
}
