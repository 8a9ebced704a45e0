/// <summary>
/// What a won battle adds to the save, applied when the post-battle screen is left.
/// </summary>
public static class victoryProgression {
	/// <summary>
	/// Hands the items won in the battle to the caravan, and each ally's level, experience, stats
	/// and equipment to its party member.
	/// </summary>
	public static void IncorporateChanges() {
		fgm.EarnBattleRewards();
		foreach (unit u in spawnAllies.followersUnits) {
			fgm.GetCaravan().IncorporateAllyStats(u.repMan, u);
		}
	}
}
