/*
 * Weapon whose stat modifiers are computed from the wearer's base stats, moving vitality above 1
 * plus all of range and speed into strength.
 */
using UnityEngine;

[System.Serializable]
public class crimsongauntlet : battleWeapon
{
	public crimsongauntlet()
    {
        name = "Crimson Gauntlet";
        description = "Converts all stats to strength, leaving user with 1 health.";
		wepType = toolType.total;
	}

	public override int Vitality(ability a = null)
	{
		if (selfMan == null)
			return 0;
		// Offset that leaves vitality at exactly 1; for example, base 5 gives -4.
		return -selfMan._vitality + 1;
	}
	public override int Strength(ability a = null)
	{
		if (selfMan == null)
			return 0;
		// For example, vitality 5, range 2 and speed 3 give +9 strength.
		return selfMan._vitality - 1 + selfMan._range + selfMan._speed;
	}
	public override int Range(ability a = null)
	{
		if (selfMan == null)
			return 0;
		return -selfMan._range;
	}
	public override int Speed(ability a = null)
	{
		if (selfMan == null)
			return 0;
		return -selfMan._speed;
	}
}
