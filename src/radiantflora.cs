/*
 * Thrown healing vial: aiming and flight match the other vial items, with a 24-unit circle thrown
 * at most 128 units. On landing it finds hit boxes in the circle and restores each unit of the
 * user's team found on a collider's parent, running ResetTotalHealth before the heal.
 */
using UnityEngine;

[System.Serializable]
public class radiantflora : battleConsumable {
	private float radius = 24;
	private float maxDist = 128;
	private float knockUpV = 55;
	private float knockBackV = 25;
	private float jumpVelocity = 250;
	private int healAmount = 5;
	public radiantflora() {
		name = "Radiant Flora";
		description = "Medication. Heals all allies back to their original health.";
	}
	private bool hit;
	protected override void _CancelAim() {
		if (user.reticle != null) GameObject.Destroy (user.reticle);
	}
	private float minDist;
	public override void AimUpdateChild () {
		if (user.reticle != null) user.reticle.gameObject.SetActive(true);
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		user.SetReticle(1, radius, 0);
		// A zero distance means the mouse sits on the unit and gives no direction, so the else
		// branch parks the reticle instead.
		if (Vector2.Distance (mousePos, self.truePos) > 0) {
			float dist = Vector2.Distance (mousePos, self.truePos);
			if (dist > maxDist) dist = maxDist;
			if (dist < minDist) dist = minDist;
			if (user.reticle != null) {
				user.reticle.transform.position = tools.RoundVector (self.truePos + (mousePos - self.truePos).normalized * dist, -80);
				user.reticle.GetComponent<radialReticle>().parent = self;
				user.reticle.GetComponent<radialReticle>().radius = radius;
				
			}
			if (user.reticle != null) {
				Vector2 endPos = self.truePos + (mousePos - self.truePos).normalized * dist;
				RaycastHit2D hit = Physics2D.Linecast(self.truePos, endPos, abilityPrefabs.inst.justObstMask);
				// Cutting the end point at the first obstacle keeps the landing spot on the
				// thrower's side of walls.
				if (hit.collider != null) endPos = hit.point;
				user.reticle.transform.position = tools.RoundVector (endPos, -80);
				user.reticle.GetComponent<radialReticle>().parent = self;
			}
			if (unit.mouseClick && !uiCam.overlapGUI) {
				// The reticle position is stored before the reticle is parked at -10000, since
				// that move would lose the chosen point.
				user.clickPos = user.reticle.transform.position;
				if (user.reticle != null) {
					user.reticle.transform.position = new Vector3(-10000,0,0);
					user.reticle.GetComponent<radialReticle>().parent = null;
				}
				user.FinishAiming ();
				soundPlayer.PlayFromResources("confirm", 1, 1);
			}
		}
		else {
			if (user.reticle != null) {
				user.reticle.transform.position = new Vector3(-10000,0,0);
			}
		}
	}
	private Vector2 vialVelocity;
	private float vialY, vialYVelocity;
	private SpriteRenderer vial, vialShadow;
	private Vector2 vialPos;
	public override void Use () {
		float gravity = self.status.knockUpGravity;
		// Flight time is how long jumpVelocity takes to rise and fall back under gravity; dividing
		// the distance by it lands the vial on clickPos. With gravity 500 the flight lasts 1 s, so
		// a 128-unit throw travels 128 units per second.
		float timeTotalToTarget = jumpVelocity*2/gravity;
		float v = Vector2.Distance(user.clickPos, self.truePos)/timeTotalToTarget;
		GameObject vialObj = Instantiate(Resources.Load("vialObj")) as GameObject;
		vial = vialObj.GetComponent<SpriteRenderer>();
		vialShadow = vial.transform.Find("vialShadow").GetComponent<SpriteRenderer>();
		vialVelocity = (user.clickPos - self.truePos).normalized*v;
		vialYVelocity = jumpVelocity;
		vialPos = self.truePos;
		vialY = 7;
		soundPlayer.PlaySound(19);
	}
	public override void ActUpdate () {
		vialPos += vialVelocity*unit.fdt();
		vialYVelocity -= self.status.knockUpGravity*unit.fdt();
		vialY += vialYVelocity*unit.fdt();
		vial.transform.position = tools.RoundVector(vialPos + new Vector2(0, vialY), 0.01f*vialPos.y);
		vialShadow.transform.position = tools.RoundVector(vialPos, 0.01f*vialPos.y);
		// Starting at height 7, the vial counts as landed once it drops to 1 or lower, a little
		// after the computed flight time.
		if (vialY <= 1) {
			GameObject explosion = Instantiate(Resources.Load("healSplodeRadiant")) as GameObject;
			explosion.transform.position = vialPos;
			soundPlayer.PlaySound(18);
			soundPlayer.PlayFromResources("sounds/ahh", 1, 1);
			Collider2D[] col = Physics2D.OverlapCircleAll(vialPos, radius, abilityPrefabs.inst.justHitBoxMask);
			bool playSound = false;
			for (int i = 0; i < col.Length; i++) {
				unit unitNear = col[i].transform.parent.GetComponent<unit>();
				if (unitNear != null && unitNear.team == self.team) {
					unitNear.ResetTotalHealth();
					// The heal is sized as AbsoluteFullHealth minus current health, taken after
					// ResetTotalHealth has run.
					unitNear.HealWithEffect(unitNear.AbsoluteFullHealth() - unitNear.health);
					// The heal sound plays once per landing, however many allies are healed.
					if (!playSound) {
						playSound = true;
						soundPlayer.PlaySound(26);
					}
				}
			}
			vial.GetComponent<anim2D>().Die();
			self.FinishActAbility(false);
		}
	}
}
