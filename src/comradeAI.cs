/*
 * AI for allied units that builds on gruntAI. PlanMove seeds Random with the unit's battle ID plus
 * the turn number, so each turn's plan repeats for the same inputs. A following unit picks the
 * nearest follower to trail. A unit with alwaysAlert and dontMove fires ability 0 in place.
 * Without a target it paths toward the unit it follows; otherwise it tries its behaviour and then
 * closes in on the target. Each finished path sets planned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class comradeAI : gruntAI {
	public bool following;
	public unit toFollow;

	public override IEnumerator PlanMove(){
		Random.InitState(self.battleID + manager.turnNumber);
		Debug.Log("COMRADE PLANMOVE");
		if(following && toFollow == null){
			// u being null accepts the first follower; after that, only a closer one replaces it.
			float c = -1f;
			unit u = null;
			for(int i = 0; i < spawnAllies.followersUnits.Count; i++){
				if(u == null || (spawnAllies.followersUnits[i].truePos - self.truePos).magnitude < c){
					u = spawnAllies.followersUnits[i];
					c = (spawnAllies.followersUnits[i].truePos - self.truePos).magnitude;
				}
			}
			toFollow = u;
		}
		if(alwaysAlert && dontMove){
			if(self.cooldowns[0] <= 0){
				self.UseAbilityPlan(0, self.truePos, ability.FiringMode.Auto, false);
			}
			planned = true;
			yield break;
		}
		if(self.aggroTarget == null){
			if(following && toFollow != null){
				// The normalized offset puts the goal exactly 6 units from the followed unit, in a
				// random direction.
				yield return StartCoroutine(self.PathfindBlipsTo(toFollow.truePos + (Random.insideUnitCircle.normalized * 6), true));
			}
			yield return true;
			planned = true;
			yield break;
		}
		if(self.behavior != null && self.behavior.Evaluate()){
			planned = true;
			yield break;
		}
		yield return true;
		if(self.aggroTarget != null){
			Vector2 rand = (Random.insideUnitCircle * roam);
			if(self.Disarmed()){rand = Random.insideUnitCircle * roamOnCooldown;}
			yield return StartCoroutine(self.PathfindBlipsTo(self.aggroTarget.truePos + rand, false, true));
			// When movement is left over and the last queued point is more than 64 units from the
			// target, it adds a 128-unit hop in a random direction.
			if(self.spendingLeft > 1){
				Vector2 c = self.LastQueuePoint().position - self.aggroTarget.truePos;
				if(c.magnitude > 64f){
					yield return StartCoroutine(self.PathfindBlipsTo(self.LastQueuePoint().position + (Random.insideUnitCircle.normalized * 128f), false, true));
				}
			}
			if(self.LastPower() != null && alwaysAlert){
				(self.LastPower()).AttemptSetFiringMode(ability.FiringMode.Auto);
			}
		}
		yield return true;
		planned = true;
		yield break;
	}

	public override void PrePlanningPhase(){
		base.PrePlanningPhase();
	}
}
