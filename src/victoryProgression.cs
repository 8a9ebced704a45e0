/// <summary>
/// What a won battle adds to the save, applied when the post-battle screen is left.
/// </summary>
public static class victoryProgression {
	/// <summary>
	/// Hands the items won in the battle to the caravan.
	/// </summary>
	public static void IncorporateChanges() {
		fgm.EarnBattleRewards();
	}
}
