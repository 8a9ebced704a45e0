using UnityEngine;

/// <summary>
/// A spawn point on a NetGamesMap: the units of team start around it, or, for an enemy point, a
/// gamemode's enemies come from it.
/// </summary>
public class NetGamesMap_Spawn : MonoBehaviour {
	public int team;
	public bool enemy;
}
