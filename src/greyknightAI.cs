/*
 * Runs an enemy that fights with its axe and, after losing it, walks to pick it back up. While it
 * holds the axe, planning rotates through abilities 0, 1 and 2 against an aggro target.
 * _ImportantObject records a dropped axe and marks the enemy unarmed, and planning then paths
 * toward the axe. ActUpdate gives the axe back once the enemy is within 24 units and destroys the
 * axe object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class greyknightAI : baseAI {

	GameObject axe;
	int pattern_index;
	bool searching_for_axe = false;
	bool hasAxe = true;

	public override void Commence (){

	}

	public override void PlanningPhase(){
		planned = false;

		StartCoroutine(Plan());
	}

	/// <summary>
	/// Waits two frames, then until any cutscene ends, then two more frames before deciding;
	/// planned stays false until the decision and any pathing are done.
	/// </summary>
	IEnumerator Plan(){
		planned = false;

		yield return 1;
		yield return 1;

		while (fgm.cutscene) yield return 1;

		yield return 1;
		yield return 1;

		planned = false;

		if (hasAxe){
			searching_for_axe = false;

			if (self.aggroTarget == null){
				self.aggroTarget = aiTools.FindAggroTarget(self, 10000, aiTools.priority.closest, false);
			}

			// The pattern only moves on when the current ability's cooldown has run out and a
			// target exists, so with no target the rotation stays on the same index.
			if (self.cooldowns[pattern_index] <= 0 && self.aggroTarget != null){
				self.UseAbilityPlan(pattern_index, self.aggroTarget.Pos(), ability.FiringMode.Manual, true);
				self.powers[pattern_index].autoInWalkDirection = true;
				self.powers[pattern_index].autoTowardAggroTarget = true;

				pattern_index++;

				// Wraps after index 2, so the order is 0, 1, 2, 0, and so on.
				if (pattern_index > 2) pattern_index = 0;
			}
		} else {

			searching_for_axe = true;
			self.aggroTarget = null;

			if (axe != null){
				yield return StartCoroutine(self.PathfindBlipsTo(axe.transform.position, true, false));
			}
		}
	
		planned = true;
	}

	public override bool ActUpdate () {
		self.mobStats.hasWeapon = hasAxe;

		// Checked every act update; within 24 units the axe is treated as picked up and its object
		// is removed.
		if (searching_for_axe && axe != null){
			if ((self.Pos() - (Vector2)axe.transform.position).magnitude < 24f){
				searching_for_axe = true;
				hasAxe = true;
				Destroy(axe);
				axe = null;

			}
		}

		return false;
	}

	protected override void _ImportantObject(GameObject g){
		axe = g;
		hasAxe = false;
	}
}
