/*
 * Hits every attackable unit around the caster once, with damage equal to the man's strength plus
 * knockback and knock-up. StartAbility spawns a spinner child and plays sounds. ActUpdate waits
 * 0.25 s, then counts tttimer down from 0.3. While the timer is in [0.15, 0.29), the spinner moves
 * forward in depth, the unit faces up, and the overlap test runs on the first such frame only. The
 * act ends only once the spinner object has been destroyed, which a Unity null check reports as
 * null.
 */
using UnityEngine;

[System.Serializable]
public class spinslash : ability {

	private float radius=38;
	private float timer = 0.4f;
	private SpriteRenderer sr;
	private bool alreadyFired;
	private float knockBackV = 50;
	private float knockUpV = 30;
	private bool prevFacing;
	private GameObject spinner;
	private float init_timer;
	public spinslash () {
		name = "Spin Slash";
		description = "Unit spins sword in an arc, hitting all nearby units.";
	}

	protected override void _SetStats (man m) {
		numHits = -1;
		canUseAuto = false;
		totalCooldown = 3;
		damage = m.strength;
		expendsMove = false;
		canUseAbilityAfterward=true;
		noMoveAfterCast=false;
	}

	float tttimer = 0.3f;
	public override void Reset() {
		alreadyFired=false;
		if (sr == null) {
			sr = Instantiate<GameObject> (abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer> ();
			sr.transform.position = parent.transform.position + new Vector3 (0, 8, 0);
			sr.GetComponent<Renderer> ().enabled = false;
		}
		if (parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		} else {
			sr.transform.parent = parent.transform;
		}
	}

	protected override void _CancelAim () {
		sr.GetComponent<Renderer>().enabled=false;
	}
	public override void AimUpdate ()
	{
		SetReticle(1,radius);
		reticle.transform.position = parent.transform.position;
		reticle.GetComponent<radialReticle>().degreesPerSecond=-45;
		sr.GetComponent<Renderer>().enabled=false;
		if (unit.mouseClick && !uiCam.overlapGUI) {
			FinishAiming();
			sr.GetComponent<Renderer>().enabled=false;
		}
	}

	public override void StartAbility() {

		SetWeaponSprite(null);
		spinner = Instantiate<GameObject> (Resources.Load<GameObject> ("SpinSlashAnim"));
		spinner.transform.parent = parent.transform;
		spinner.transform.localPosition = new Vector3 (0, 6, -0.1f);
		TrailRenderer trail = spinner.transform.Find ("Trail").GetComponent<TrailRenderer>();
		// Offsetting the trail by half the radius and making it a full radius wide spans it from
		// the centre to the edge. With radius 38, the offset is 19 and the trail covers 0 to 38.
		trail.transform.localPosition = new Vector3 (radius / 2, 0, 0);
		trail.startWidth=radius;
		trail.endWidth=0;
		init_timer=0.25f;
		tttimer=0.3f;
		soundPlayer.PlaySound (17);
		soundPlayer.PlayFromResources ("sounds/greyknightspin", 1, 1);
		// The facing before the spin is kept so it can be restored when the act ends, since the
		// spin flips facingUp each frame.
		prevFacing = parent.facingUp;


	}

	public override void ActUpdate () {
		if (init_timer > 0) {
			init_timer -= unit.fdt();
			return;
		}
		tttimer-=unit.fdt();
		if (spinner == null) {
			parent.FinishActAbility (false);
			ResetWeaponSprite();
			parent.facingUp = prevFacing;

		} else if (tttimer >= 0.15f && tttimer < 0.29f) {
			spinner.transform.localPosition = new Vector3 (0, 6, 0.1f);
			parent.facingUp=true;
			if (!alreadyFired) {
				alreadyFired=true;
				// The circle is centred on the spinner, which sits 6 above the unit, not on the
				// unit's own position.
				Collider2D[] cols = Physics2D.OverlapCircleAll (spinner.transform.position, radius,abilityPrefabs.inst.justHitBoxMask);
				bool somethingHit=false;
				for (int x = 0; x < cols.Length; x++) {
					// Hitbox colliders belong to a child object, so the unit is read from the
					// collider's parent. Units the caster cannot attack are skipped.
					unit closest = cols [x].transform.parent.GetComponent<unit> ();
					if (closest != null && parent.CanAttack (closest)) {
						closest.Damage (this, damage, parent, default (Vector2), false);
						// Knockback points away from the caster at speed 50. A unit at exactly the
						// caster's position normalizes to zero and gets none.
						closest.AddKnockBackVelocity ((closest.truePos - parent.truePos).normalized * knockBackV);
						closest.AddKnockUpVelocity (knockUpV);
						if (!somethingHit) {
							somethingHit=true;
						}
					}
				}
			}
		} else {
			parent.facingUp=false;
			spinner.transform.localPosition = new Vector3 (0, 6, -0.1f);
		}
	}
	public override void AIEvaluateChild (int queuePoint) {
		unit target = aiTools.FindClosestEnemy (parent, 500, false, false, false);
		// The AI uses the spin only when the closest enemy within 500 is under 0.9 × 38 = 34.2
		// from the current drag point.
		if (target != null && Vector2.Distance (parent.GetCurrentDragPoint (), target.GetHome ()) < radius*0.9f) {
			parent.aimingPower =this;
			FinishAiming ();
		}
	}
}
