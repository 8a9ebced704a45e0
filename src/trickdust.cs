/*
 * Consumable that, once a click confirms the aim, disguises nearby allies as the user: Use takes
 * each hit box within 32 units of the user and calls DisguiseSelf on each unit of the same team
 * other than the user, then shakes the camera.
 */
using UnityEngine;

[System.Serializable]
public class trickdust : battleConsumable {
	public trickdust() {
		name = "Trick Dust";
		description = "Disguise all surrounding allies as you.";
		moveAfterUse = true;
		noMoveAfterCast = false;
		expendsMove = false;
		canUseAbilityAfterward = true;
	}
	protected override void _CancelAim() {
		if (reticle != null) {
			reticle.gameObject.SetActive(false);
			reticle.transform.position = new Vector3(-10000,0,0);
			reticle.GetComponent<radialReticle>().parent = null;
			reticle.GetComponent<radialReticle>().radius = 32;
		}
	}
	public override void AimUpdateChild () {
		user.SetReticle(1, 0, 0);
		reticle.transform.position = tools.RoundVector (self.truePos, -80);
		// The 32-unit reticle matches the 32-unit radius searched in Use, so the circle shows who
		// will be disguised.
		reticle.GetComponent<radialReticle>().radius = 32;
		if (unit.mouseClick && !uiCam.overlapGUI) {
			user.FinishAiming();
			if (reticle != null) {
				reticle.gameObject.SetActive(false);
				// Parking the reticle off screen, unparenting it and restoring radius 32 returns
				// it to a neutral state for the next ability.
				reticle.transform.position = new Vector3(-10000,0,0);
				reticle.GetComponent<radialReticle>().parent = null;
				reticle.GetComponent<radialReticle>().radius = 32;
			}
		}
	}


	public override void Use () {
		GameObject effect = Instantiate(Resources.Load("trickdustBurst")) as GameObject;
		effect.transform.position = self.transform.position;


		Collider2D[] col = Physics2D.OverlapCircleAll(self.truePos, 32, abilityPrefabs.inst.justHitBoxMask);
		bool anyone = false;
		for (int i = 0; i < col.Length; i++) {
			unit unitNear = col[i].transform.parent.GetComponent<unit>();
			if (unitNear != null && unitNear != self && unitNear.team == self.team) {
				unitNear.DisguiseSelf(self, false);
			}
		}
		camScript.inst.StartRumble(2.5f, 2f, 30f);
		self.FinishActAbility(true);
	}
}
