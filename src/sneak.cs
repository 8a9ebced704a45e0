/*
 * Gives a unit a stealth ability. Starting it spawns smoke, plays a sound, marks the owner
 * stealthed and adds two to its turns-to-unstealth count, then ends the act on the same call.
 * Reset attaches a hidden reticle sprite that AimUpdate shows until a click outside the GUI
 * finishes aiming. NewTurn flags a still-stealthed unit to leave stealth when its turn ends.
 */
using UnityEngine;

[System.Serializable]
public class sneak : ability {

	private bool activated;
	private bool unstealthOnTurnEnd;
	private SpriteRenderer sr;
	private float timer = 0.5f;
	private float fullTimer = 0.5f;
	public sneak() {
		code = 20;
		totalCooldown = 3;
		name = "Sneak";
		expendsMove = false;
		description = "Unit becomes stealthed\nuntil the end of their\nnext turn.";
		canUseAbilityAfterward = true;
		noMoveAfterCast = false;
		noMoveDuringCast = false;
		canUseAuto = false;
		ignoreForContinue = true;
		canKickDuring = true;
		guard = true;
	}
	public override void Reset() {
		if (sr == null) {
			// The sprite is created only on the first Reset; later resets just reparent it, so a
			// redrawn body still carries it.
			sr = Instantiate<GameObject>(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position +new Vector3(0,8,0);
		}
		if (parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		} else {
			sr.transform.parent = parent.transform;
		}
		sr.GetComponent<Renderer>().enabled=false;
		unstealths = false;
	}
	protected override void _CancelAim () {
		sr.GetComponent<Renderer>().enabled=false;
	}
	public override void AimUpdate() {
		sr.GetComponent<Renderer>().enabled = true;
		if (unit.mouseClick && !uiCam.overlapGUI) {
			FinishAiming();
			sr.GetComponent<Renderer>().enabled=false;
		}
	}

	public static void SneakSmoke (unit u) {
		GameObject obj = Instantiate (Resources.Load ("sneakSmoke")) as GameObject;
		obj.transform.position = (u.drawer.drawBody != null ? u.drawer.drawBody.position : u.transform.position) + new Vector3 (0, 4, 0);
		soundPlayer.PlayFromResources ("sounds/sneak", 1, 1);
	}

	public override void StartAbility() {
		SneakSmoke (parent);
		parent.stealthed =true;
		timer = fullTimer;
		activated = true;
		// Adds rather than assigns, so casting again while already stealthed extends the remaining
		// count by two.
		parent.turnsToUnstealth+=2;
		parent.FinishActAbility(false);
	}

	public override void NewTurn() {
		// Only acts while the unit is still stealthed; once stealth is gone, neither flag changes.
		if (parent.stealthed) {
			activated =false;
			unstealthOnTurnEnd=true;
		}
	}

	public override void EndAct () {
	}

	public override void ActUpdate() {
		timer-=unit.fdt();
	}

	public override void Stop () {
		timer=0;
	}

	/// <summary>
	/// Reports a plain hit for every incoming amount and attacker.
	/// </summary>
	protected override unit.DamageReturn OnDamage (int dmg, unit attacker) {
		return unit.DamageReturn.damaged;
	}
}
