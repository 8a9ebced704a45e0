/*
 * Accessory with only a name and description and no behavior overrides.
 */
using UnityEngine;

[System.Serializable]
public class knockoutboots : battleAccessory
{
	public knockoutboots()
    {
        name = "Knockout Boots";
        description = "Wearer will kick units farther than usual.";
    }
}
