/*
 * Weapon of total type that adds a flat 2 to strength.
 */
using UnityEngine;

[System.Serializable]
public class gauntlet : battleWeapon
{
	public gauntlet()
    {
        name = "Gauntlet";
        description = "Raises overall strength by 2.";
		_strength = 2;
		wepType = toolType.total;
	}
}
