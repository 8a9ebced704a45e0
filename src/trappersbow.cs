/*
 * Bow that keeps damage unchanged and adds a zero-damage stun hit on the defender each time it
 * deals damage.
 */
using UnityEngine;

[System.Serializable]
public class trappersbow : battleWeapon
{
	public trappersbow()
    {
        name = "Trapper's Bow";
        description = "Bow attacks will stun enemies.";
		wepType = toolType.bow;
	}

    public override int DealingDamage(int dmg, unit owner, unit defender)
    {
        defender.Damage(this, 0,HitActions.MakeStun(1), self);
        return dmg;
    }
}
