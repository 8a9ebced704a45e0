/*
 * Weapon-slot shield that lowers damage by 1 when the attacker's current ability lists a bow among
 * its weapons.
 */
using UnityEngine;

[System.Serializable]
public class woodshield : battleWeapon
{
	public woodshield()
    {
        name = "Wood Shield";
        description = "Reduces damage from bow attacks.";
		wepType = toolType.none;
	}

    public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        // With no attacker there is no ability to inspect, so the damage passes unchanged.
        if (attacker == null)
            return dmg;
        ability a = attacker.usingPower;
        if (a != null && a.weapons.Contains(toolType.bow))
        {
            soundPlayer.PlayFromResources("sounds/woodhit", 1, 1);
            // Plain subtraction of 1; for example, 3 becomes 2.
            return dmg - 1;
        }

        return dmg;
    }
}
