/*
 * Consumable that plants a shrub: aiming only shows the spinReticle marker over the user until a
 * click confirms, and Use spawns the woolsprout prefab 11 units below the user's position and ends
 * the action.
 */
using UnityEngine;

[System.Serializable]
public class woolsprout : battleConsumable {
	public woolsprout() {
		name = "Wool Sprout";
		description = "Stealth item.";
		longDescription = "Plants a small shrub to hide in.";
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
		// The marker follows the unit every frame while aiming, 8 units above it.
		sr.transform.position = self.transform.position + new Vector3(0, 8, 0);
		sr.GetComponent<Renderer>().enabled = true;
		
		if (unit.mouseClick) {
			user.FinishAiming();
			soundPlayer.PlayFromResources("confirm", 1, 1);
			sr.GetComponent<Renderer>().enabled = false;
		}
	}

	public override void Use () {
		GameObject sprout = Instantiate(Resources.Load("flora/woolsproutPrefab")) as GameObject;
		sprout.transform.position = self.transform.position + new Vector3(0,-11,0);
		soundPlayer.PlaySound(19);
		self.FinishActAbility(true);
	}
}
