/*
 * Accessory defined here only by its name and description.
 */
using UnityEngine;

[System.Serializable]
public class shockwaveboots : battleAccessory
{
	public shockwaveboots()
    {
        name = "Shockwave Boots";
        description = "Wearer applies stun when kicking enemies.";
    }
}
