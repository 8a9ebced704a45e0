/*
 * Fires a single long-range tracking arrow at the owner's aggro target. While aiming, a bow sprite
 * follows the mouse and the reticle sits at full range along that line, or where an obstacle
 * linecast stops it. StartAbility breaks stealth and locks onto the aggro target, ending at once
 * if there is none or it is in shroud. ActUpdate waits one second, calls Fire, then waits again
 * before clearing the sprite and finishing. AIEvaluateChild aims when the closest enemy is in
 * reach with a clear line.
 */
using UnityEngine;

[System.Serializable]
public class snipe : ability {
	private bool pressing;
	private SpriteRenderer sr;
	private bool alreadyFired;
	public bool overrideDirection;
	private float ca;
	private float arrowVelocity = 100;
	private float arrowTimer = 5;
	public Vector2 direction = Vector2.one;
	private float timer = 1;
	private float fullTimer = 1;
	private int damage=10;
	private Vector2 origin = new Vector2(0,6);
	private Color c = new Color(1,0.7f,0.35f,0);
	public snipe() {
		code = 5;
		totalCooldown = 0;
		autoRadius = 50000;
		name = "Execution";
		description = "Keep your head low. Felina assassinates a target not concealed in brush.";
	}

	public override void Reset() {
		firesOver = true;
		alreadyFired=false;
		if (sr == null) {
			sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position +new Vector3(0,8,0);
		}
		if (parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		} else {
			sr.transform.parent = parent.transform;
		}
		sr.sprite=null;
		code = 5;
		totalCooldown = 0;
		autoRadius = 50000;
		name = "Execution";
		description = "Keep your head low. Felina assassinates a target not concealed in brush.";
		damage=10;

	}

	protected override void _SetStats (man m) {
		// Range grows 64 per point of the man's range stat. For example, a stat of 2 gives 12800 +
		// 128 = 12928.
		range = 12800 + m.range * 64;
	}

	public override void AimUpdate () {
		SetWeaponSprite(null);
		Vector2 mouseCamPos = (Vector2)Camera.main.ScreenToWorldPoint (FInput.mousePosition);
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mouseCamPos - parent.truePos),false);
		SetReticle (0,0);
		// Skips the preview when the mouse sits exactly on the unit, where the direction would
		// have no length to normalize.
		if (Vector2.Distance (mouseCamPos, parent.truePos) > 0) {
			float v = range;

			if (reticle != null) {
				Vector2 hit = parent.truePos + ((mouseCamPos - parent.truePos).normalized*v);
				RaycastHit2D ray = Physics2D.Linecast (parent.truePos + origin, hit, abilityPrefabs.inst.justObstMask);
				if (ray.collider != null) {
					hit = ray.point;
				}
				reticle.transform.position = tools.RoundVector(hit,-80);
			}

			// A click outside the GUI sets pressing and then passes the test below in the same
			// frame. A click over the GUI clears it.
			if (unit.mouseClick && !uiCam.overlapGUI) {
				pressing = true;
			}
			if (unit.mouseClick && !uiCam.overlapGUI && pressing) {
				direction = (mouseCamPos - parent.truePos).normalized;
				if (reticle != null) {
					reticle.transform.position = new Vector3 (-10000, 0, 0);
				}
				ResetWeaponSprite();

				FinishAiming();

				sr.sprite=null;
				pressing = false;
			} else if (unit.mouseClick) {
				pressing = false;
			}
		} else {
			if (reticle != null) {
				reticle.transform.position = new Vector3 (-10000, 0, 0);
			}
		}
		// Bow depth and the unit's facing flip with whether the mouse is above or below the unit.
		if (mouseCamPos.y > parent.truePos.y) {
			sr.transform.localPosition = new Vector3 (0, -1, 1);
			parent.facingUp=true;
		} else {
			sr.transform.localPosition = new Vector3 (0, -1, -1);
			parent.facingUp=false;
		}
	}

	public override void ActUpdate() {
		tools.SetAlpha(sr, 1f);
		if (!alreadyFired) {
			timer -= unit.fdt ();

			if (timer < 0) {
				Fire ();
				alreadyFired = true;
				// This 0.5 replaces the 0.7 that Fire sets, so the bow stays up for half a second
				// after the shot before the act ends.
				timer = 0.5f;
			}
		} else {
			timer -= unit.fdt ();
			if (timer < 0) {
				sr.sprite = null;
				parent.FinishActAbility (false);
				ResetWeaponSprite();
			}
		}
	}

	public override void StartAbility() {
		parent.stealthed=false;
		GameObject obj = Instantiate (Resources.Load ("felinaAim")) as GameObject;
		obj.transform.position = parent.transform.position + new Vector3 (0, 10,-15);
		// Targeting comes only from the aggro target, not from the aim direction. Without one, the
		// direction is set from the click but the act ends anyway.
		unit choiceAgTarget = parent.aggroTarget;
		if (choiceAgTarget != null) {
			if (choiceAgTarget.InShroud ()) {
				parent.FinishActAbility (false);
				return;
			}
			// tracking is stored so Fire can re-aim at wherever the target is when the shot goes
			// off.
			tracking = choiceAgTarget;
			if (choiceAgTarget != null) {
				Vector2 pos;
				if (choiceAgTarget.queuePoints > 2 && choiceAgTarget.currentPoint < choiceAgTarget.queuePoints) {

					pos = choiceAgTarget.truePos;
				} else {
					pos = choiceAgTarget.truePos;
				}
				direction = (pos - parent.truePos).normalized;
			} else {
				parent.FinishActAbility (false);
				return;
			}
		} else {
			direction = (clickPos - parent.truePos).normalized;
			parent.FinishActAbility (false);
			return;
		}
		Debug.Log (choiceAgTarget);
		parent.moving = false;
		SetWeaponSprite(null);
		sr.sprite = Resources.Load<Sprite> ("felinabow");
		sr.transform.right = direction;
		timer = fullTimer;
		float add = -1;
		// The bow rises 6 when its sprite hangs from the unit's own transform rather than the
		// drawn body, and sits at -1 otherwise.
		if (sr.transform.parent.GetComponent<unit> () != null) {
			add = 6;
		}
		if (direction.y > 0) {
			sr.transform.localPosition = new Vector3 (0, add, 1);
			parent.facingUp=true;
		} else {
			sr.transform.localPosition = new Vector3 (0, add, -1);
			parent.facingUp=false;
		}
	}

	private void Fire () {
		alreadyFired = true;
		timer = 0.7f;
		// A target that died during the one-second wait is dropped. Fire then returns with no
		// arrow, and ActUpdate still finishes after its delay.
		if (tracking!= null && tracking.Dead ()) {
			tracking=null;
		}
		if (tracking ==null) {
			return;
		}
		if (tracking != null) {
			// The shot aims at the target's position at fire time, not at the direction recorded
			// in StartAbility.
			direction = (tracking.truePos - parent.truePos);
		}
		sr.sprite = abilityPrefabs.inst.GetBow (tools.TrueAngle (direction), true);
		GameObject obj = Instantiate (Resources.Load ("snipeArrow")) as GameObject;
		// The arrow gets the tracking target too, is flagged unblockable, and leaves from the same
		// 6-up origin used for the aiming linecast.
		obj.GetComponent<arrow> ().unblockable = true;
		obj.name="SNIPEARROW";
		direction = direction.normalized;
		obj.GetComponent<arrow> ().velocity = direction*arrowVelocity;
		obj.GetComponent<arrow>().truePos = parent.truePos+origin;
		obj.transform.position=parent.truePos+origin;
		obj.GetComponent<arrow>().team = parent.team;
		obj.GetComponent<arrow>().damage = damage;
		obj.GetComponent<arrow>().parent = parent;
		obj.GetComponent<arrow> ().tracking = tracking;
		obj.GetComponent<arrow> ().burnWoolbrush = true;
		obj.GetComponent<arrow> ().radiusForCollision = 2;

		GameObject trail = Instantiate (Resources.Load ("snipeTrail")) as GameObject;
		trail.transform.parent = obj.transform;
		trail.transform.localPosition = Vector3.zero;
		soundPlayer.PlayFromResources ("sounds/felinaFire", 1, 1);
		obj.GetComponent<arrow>().OverrideStart();
		// rangeOut is set after OverrideStart, so whatever that call does runs before the range is
		// assigned.
		obj.GetComponent<arrow>().rangeOut = range;
	}

	public override void AIEvaluateChild (int queuePoint) {
		// The search reach is arrowVelocity times arrowTimer, 100 × 5 = 500. The distance check
		// below tests it again from the drag point, not the unit's position.
		unit target = aiTools.FindClosestEnemy (parent, arrowVelocity*arrowTimer, false, false, false);
		if (target == null) {
			return;
		}
		if (target != null) {
			if (Vector2.Distance (parent.GetCurrentDragPoint (), target.GetHome ())  < arrowVelocity * arrowTimer) {
				if (Physics2D.Linecast (parent.GetCurrentDragPoint (), target.GetHome (), abilityPrefabs.inst.justObstMask).collider == null) {
					parent.aimingPower = this;
					direction =( target.GetHome () - parent.GetCurrentDragPoint ()).normalized;
					// Zeroing spendingLeft before FinishAiming makes the AI commit to this shot
					// from this queue point.
					parent.spendingLeft = 0;
					FinishAiming ();
				}
			}
		}
	}
}
