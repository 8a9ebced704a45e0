/*
 * Sword-type weapon that adds 1 to range through _range.
 */
using UnityEngine;

[System.Serializable]
public class longsword : battleWeapon
{
	public longsword()
    {
        name = "Longsword";
        description = "Increases range of sword attacks.";
		_range = 1;
        wepType = toolType.sword;
	}
}
