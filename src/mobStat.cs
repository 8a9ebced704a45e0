using UnityEngine;

/// <summary>
/// What makes a unit a mob: its sheet name under mobs/, its stats and powers.
/// </summary>
[System.Serializable]
public class mobStat
{
	public string name = string.Empty;
	public int level = 1;
	public int vitality;
	public int speed;
	public ability[] powers;
	public bool hasWeapon = true;
	/// <summary>Experience the mob gives when beaten; -1 leaves the usual amount.</summary>
	public int experienceOverride = -1;

	public mobStat()
	{
	}

	public mobStat(man m)
	{
		name = m.mobName;
		level = m.level;
		vitality = m.vitality;
		speed = m.speed;
		powers = m.powers;
	}
}
