using UnityEngine;

/// <summary>
/// The five stats, in the order of the job tables' rows.
/// </summary>
public enum stat
{
	HEALTH,
	ATTACK,
	DEF,
	SPEED,
	RANGE
}
