/*
 * Bow-type weapon that adds 1 to range through _range.
 */
using UnityEngine;

[System.Serializable]
public class longbow : battleWeapon
{
	public longbow()
    {
        name = "Longbow";
        description = "Increases range of all bow abilities.";
		wepType = toolType.bow;
		_range = 1;
	}
}
