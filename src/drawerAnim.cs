using UnityEngine;

public static class drawerAnim
{
	/// <summary>
	/// The values of unitDrawer.currentState.
	/// </summary>
	public enum animState
	{
		idleDown,
		idleUp,
		walkDown,
		walkUp
	}
}
