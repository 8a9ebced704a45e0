/*
 * Thrown flare: aiming places a circular reticle toward the mouse, clamped to maxDist and stopped
 * at the first obstacle, and a click stores that point in user.clickPos. Use launches a vial on an
 * arc timed to land there, and ActUpdate flies it each frame until its height drops to 1, then
 * spawns the flare prefab and ends the action.
 */
using UnityEngine;

[System.Serializable]
public class flaros : battleConsumable {
	private float radius = 55;
	private float maxDist = 256;
	private float knockUpV = 55;
	private float knockBackV = 25;
	private float jumpVelocity = 250;
	public flaros() {
		name = "Flaros";
		description = "Visibility item.";
		longDescription = "Powder satchel. Burns brightly to reveal a large area briefly.";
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
		if (Vector2.Distance (mousePos, self.truePos) > 0) {
			float dist = Vector2.Distance (mousePos, self.truePos);
			if (dist > maxDist) dist = maxDist;
			if (dist < minDist) dist = minDist;
			if (user.reticle != null) {
				user.reticle.transform.position = tools.RoundVector (self.truePos + (mousePos - self.truePos).normalized * dist, -80);
				user.reticle.GetComponent<radialReticle>().parent = self;
				user.reticle.GetComponent<radialReticle>().radius = radius;
				
			}
			// This block overwrites the position set just above with the same point cut short at
			// the first obstacle on the straight line, so the flare cannot land beyond a wall.
			if (user.reticle != null) {
				Vector2 endPos = self.truePos + (mousePos - self.truePos).normalized * dist;
				RaycastHit2D hit = Physics2D.Linecast(self.truePos, endPos, abilityPrefabs.inst.justObstMask);
				if (hit.collider != null) endPos = hit.point;
				user.reticle.transform.position = tools.RoundVector (endPos, -80);
				user.reticle.GetComponent<radialReticle>().parent = self;
			}
			if (unit.mouseClick && !uiCam.overlapGUI) {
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
			// With the mouse exactly on the unit there is no direction to aim along, so the
			// reticle is parked far off screen.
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
		// Rising at jumpVelocity against gravity, the vial is back at its start height after
		// 2*jumpVelocity/gravity seconds; spreading the distance over that time lands it on the
		// click. With gravity 1000 the flight takes 0.5 s and a 128-unit throw moves 256 units per
		// second.
		float timeTotalToTarget = jumpVelocity*2/gravity;
		float v = Vector2.Distance(user.clickPos, self.truePos)/timeTotalToTarget;
		GameObject vialObj = Instantiate(Resources.Load("flarosObj")) as GameObject;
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
		// vialY is drawn as an upward offset while the shadow stays on the ground track; a z of
		// 0.01 times y depth-sorts both by ground position.
		vial.transform.position = tools.RoundVector(vialPos + new Vector2(0, vialY), 0.01f*vialPos.y);
		vialShadow.transform.position = tools.RoundVector(vialPos, 0.01f*vialPos.y);
		if (vialY <= 1) {
			soundPlayer.PlaySound(18);
			GameObject explosion = Instantiate(Resources.Load("flare")) as GameObject;
			soundPlayer.PlayFromResources("felinaWoosh", 1, 1);
			explosion.transform.position = vialPos;
			vial.GetComponent<anim2D>().Die();
			self.FinishActAbility(false);
		}
	}
}
