/*
 * Runs a dash-and-stab that cannot be used manually. AimRtn shows the reach along the mouse
 * direction and records clickPos. ActRtn lunges a short way toward that point, or toward a tracked
 * unit, then sweeps a line out to range, damaging and launching every unit not on the parent's
 * team. _SetStats derives damage, range and autoRadius from the owner's stats, and AIEvaluateChild
 * picks a target for AI units. After each act the ability is handed back to its parent in Auto
 * firing mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class frenzy : ability
{
	float initialRange = 8;
	public frenzy()
	{
		name = "Frenzy";
		description = "Unit will stab enemies wherever they travel to.";
	}
	protected override void _SetStats(man m)
	{
		canUseManual = false;
		totalCooldown = 1;
		numHits = 1;
		initialRange = 6f;
		noMoveAfterCast = false;
		damage = 1 + m.strength / 2;
		dmg_formulae = "%STR/2 + 1";
		// Example: a range stat of 2 gives range 20 + 16 = 36 and autoRadius 16 + 8 = 24.
		range = 20f + (float)m.range * 8f;
		rng_formulae = "%RNGx8 + 20";
		autoRadius = 16f + (float)m.range * 4f;
		adj_formulae = "%RNGx4 + 16";

		totalCooldown = 0;
		autoAngle = 360f;
	}
	public override IEnumerator AimRtn()
	{
		SetReticle (0, 0, 0);
		while(true)
		{
			yield return 1;
			Vector2 mp = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
			if (Vector2.Distance (mp, parent.truePos) > 0) {
				// The reticle sits at the full reach, which is the lunge distance plus the sweep
				// range; secondRange marks the lunge part.
				Vector2 p = parent.truePos + (mp - parent.truePos).normalized * (initialRange + range);
				if (reticle.GetComponent<abilityReticle>() != null) {
					reticle.GetComponent<abilityReticle>().desiredPosition = p;
					reticle.GetComponent<abilityReticle>().secondRange = initialRange;
				}

				if (FullClick ()) {
					clickPos   = mp;
					FinishAiming ();
				}
			}
		}
	}
	public override IEnumerator ActRtn()
	{

		Vector2 pos = clickPos;
		if (useAutoTrack) {
			unit t = tracking;
			if (t != null) {
				pos = t.truePos;
			}
		}

		soundPlayer.PlayFromResources ("sounds/lunge");
		float speed = 200;
		Vector2 direction = (pos - parent.truePos).normalized;

		// The lunge covers initialRange in steps of speed times frame time, and the last step is
		// clamped to what is left. With initialRange 6 and a 0.016 s frame, the steps are 3.2 and
		// then 2.8. Any collider found by the cast ends the lunge early.
		float d = initialRange;
		while (d > 0) {
			float dd = speed * unit.fdt ();
			if (dd > d) {
				dd = d;
			}
			d -= dd;
			RaycastHit2D[] rhh = ActCast (parent.truePos, parent.truePos + direction * d, 3f, false, true);
			if (rhh.Length > 0 && rhh[0].collider != null) {
				soundPlayer.PlayFromResources ("sounds/impact");
				break;
			}

			parent.truePos += direction * dd;
			yield return 1;
		}

		GameObject g = tools.CreateFromResources ("KickEffect");
		g.transform.position = parent.transform.position + new Vector3 (0, 5, 0.5f);
		float regRange = 40f;
		// The effect is scaled against a 40-unit baseline, so range 36 gives an x scale of 0.9.
		g.transform.localScale = new Vector3 (range / regRange, 1, 1);
		g.transform.right = direction;

		float t2 = 0.1f;
		while (t2 > 0) {
			t2 -= unit.fdt ();
			yield return 1;
		}
		
		List<unit> uu = UnitCast (parent.truePos, parent.truePos + direction * range, 2f, true,false);
		foreach (unit u in uu) {

			if (u.team == parent.team) {
				continue;
			}
			u.Damage (this, damage, parent, direction);
			u.AddKnockBackVelocity (direction * 20);
			u.AddKnockUpVelocity (5);
		}

		t2 = 0.05f;
		while (t2 > 0) {
			t2 -= unit.fdt ();
			yield return 1;
		}

		parent.FinishActAbility (false);
		fMode = FiringMode.Auto;
		parent.UseAbilityAct (this);

	}
	public override void AIEvaluateChild (int queuePoint)
	{
		unit u;
		Vector2 pos = aiTools.TargetForAbility (parent, queuePoint, out u, 5f, false);
		if (u == null) {
			return;
		}
		// The AI leads by one queue point past a confirmed target and commits only if that point
		// is within range and the shot is clear.
		pos = aiTools.TargetForAbility (parent, 1 + queuePoint, out u, 5f, false);
		if (pos != Vector2.zero && Vector2.Distance (parent.GetCurrentDragPoint (), pos) < range) {
			if (ClearShot (parent.GetCurrentDragPoint (), pos, 6f, true, true)) {
				parent.aimingPower = this;
				clickPos = pos;
				parent.spendingLeft = 0;
				FinishAiming ();
			}
		}
	}
}
