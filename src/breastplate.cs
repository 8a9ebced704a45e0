/*
 * Armor accessory that only adds one point of defense through _armor.
 */
using UnityEngine;

[System.Serializable]
public class breastplate : battleAccessory
{
	public breastplate()
    {
        name = "Breastplate";
        description = "Raises defense by 1.";
        _armor = 1;
    }
}
