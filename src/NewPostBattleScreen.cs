using UnityEngine;

/// <summary>
/// The screen after a won battle. Go starts the scene's post-battle screen (winner's postBat),
/// which counts up the battle, hands out experience and, on the player's input, leaves for the
/// next map. active stays raised until the scene is left (Cleanup lowers it).
/// </summary>
public static class NewPostBattleScreen {
	public static bool active;

	public static bool Active() {
		return active;
	}

	public static void Go() {
		active = true;
		winner.inst.postBat.gameObject.SetActive(true);
		winner.inst.postBat.StartUp();
	}
}
