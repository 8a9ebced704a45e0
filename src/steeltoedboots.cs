/*
 * Accessory with no overrides; this class sets only its name and description.
 */
using UnityEngine;

[System.Serializable]
public class steeltoedboots : battleAccessory
{
	public steeltoedboots()
    {
        name = "Steel Toed Boots";
        description = "Wearer deals 1 damage when kicking enemies.";
    }
}
