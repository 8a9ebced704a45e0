/*
 * Passive accessory that adds 1 to speed and cannot be used.
 */
using UnityEngine;

[System.Serializable]
public class hikingboots : battleAccessory
{
	public hikingboots()
    {
        usable = false;

        name = "Hiking Boots";
        description = "Increases SPEED by 1.";
		longDescription = description;
		_speed = 1;
    }
}
