/*
 * Consumable that stealths the user at once with no target to pick; turnsToUnstealth is added to,
 * so each use stacks two more turns.
 */
using UnityEngine;

[System.Serializable]
public class direpowder : battleConsumable {
	public direpowder() {
		name = "Dire Powder";
		description = "Unit becomes stealthed.";
		moveAfterUse = true;
		noMoveAfterCast = false;
		expendsMove = false;
		canUseAbilityAfterward = true;
	}
	public override void AimUpdateChild () {
		user.FinishAiming();
	}
	
	public override void Use () {
		self.stealthed = true;
		self.turnsToUnstealth += 2;
		sneak.SneakSmoke(self);
		self.FinishActAbility(true);
	}
}
