/*
 * Consumable that, once a click confirms the aim, spawns the cherryBombSpawn prefab at the user's
 * position and ends the action, with flags that leave the unit free to move and act afterward.
 */
using UnityEngine;

[System.Serializable]
public class cherrybomb : battleConsumable {
	public cherrybomb() {
		name = "Cherry Bomb";
		description = "Detonates the next turn.";
		longDescription = "Explosive. Detonates next turn, at the same time it was placed.";
		moveAfterUse = true;
		noMoveAfterCast = false;
		expendsMove = false;
		canUseAbilityAfterward = true;
	}
	private SpriteRenderer sr;
	protected override void _CancelAim() {
		if (sr != null) sr.GetComponent<Renderer>().enabled = false;
	}
	public override void AimUpdateChild () {
		if (sr == null) {
			sr = GameObject.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			sr.transform.position = self.transform.position + new Vector3(0, 8, 0);
		}
		// Repositioning every frame keeps the spinReticle marker 8 units above the unit while it
		// moves during aiming.
		sr.transform.position = self.transform.position + new Vector3(0, 8, 0);
		sr.GetComponent<Renderer>().enabled = true;

		if (unit.mouseClick) {
			user.FinishAiming();
			soundPlayer.PlayFromResources("confirm", 1, 1);
			// Hiding rather than destroying the marker lets the same one be shown again on the
			// next aim.
			sr.GetComponent<Renderer>().enabled = false;
		}
	}

	public override void Use () {
		GameObject sprout = Instantiate(Resources.Load("cherryBombSpawn")) as GameObject;
		sprout.transform.position = self.transform.position;
		soundPlayer.PlaySound(19);
		self.FinishActAbility(true);
	}
}
