/*
 * Healing consumable: a click while aiming confirms, then Use heals the user, shows the yum prefab
 * and ends the action.
 */
using UnityEngine;

[System.Serializable]
public class donut : battleConsumable {
	public donut() {
		name = "Donut";
		description = "Healing item.";
		longDescription = "Tasty treat. Heals user for full health.";
	}
	private SpriteRenderer sr;
	/// <summary>
	/// Only hides the marker, so a later aim can enable the same one again.
	/// </summary>
	protected override void _CancelAim() {
		if (sr != null) sr.GetComponent<Renderer>().enabled = false;
	}
	public override void AimUpdateChild () {
		if (sr == null) {
			sr = GameObject.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			sr.transform.position = self.transform.position + new Vector3(0, 8, 0);
		}
		sr.GetComponent<Renderer>().enabled = true;
		
		if (unit.mouseClick) {
			user.FinishAiming();
			soundPlayer.PlayFromResources("confirm", 1, 1);
			sr.GetComponent<Renderer>().enabled = false;
		}
	}
	
	public override void Use () {
		// Healing by totalHealth minus health brings the user exactly to totalHealth; at full
		// health the amount is 0.
		self.HealWithEffect(self.totalHealth - self.health);
		GameObject yum = Instantiate(Resources.Load("yum")) as GameObject;
		yum.transform.position = self.transform.position;
		soundPlayer.PlaySound(26);
		self.FinishActAbility(true);
	}
}
