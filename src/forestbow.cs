/*
 * Bow that clears the unstealths flag on each ability it adjusts, marking those abilities as not
 * breaking stealth.
 */
using UnityEngine;

[System.Serializable]
public class forestbow : battleWeapon
{
	public forestbow()
    {
        name = "Forest Bow";
        description = "Allows ally to shoot arrows without breaking stealth.";
		longDescription = "Allows ally to shoot arrows without breaking stealth.";
		wepType = toolType.bow;
	}

    protected override void _AdjustAbilityStats(ability a)
    {
        a.unstealths = false;
    }
}
