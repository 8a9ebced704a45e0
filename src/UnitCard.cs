using UnityEngine;

public static class UnitCard
{
	/// <summary>
	/// What the unit card shows: the highlighted or selected unit, or a preparation spawn point;
	/// player sets it every frame.
	/// </summary>
	public static MonoBehaviour CURRENT;
}
