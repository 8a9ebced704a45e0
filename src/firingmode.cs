using UnityEngine;

/// <summary>
/// Which equipment slot useitem uses, as its toUse holds it.
/// </summary>
public enum firingmode
{
	WEAPON,
	ACCESSORY
}
