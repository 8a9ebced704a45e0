/*
 * Plans moves for a unit that stays idle until it first gains an aggro target, then each turn
 * chooses between chasing, wandering and two abilities. PrePlanningPhase picks a target. If no new
 * target is found and the current one is concealed, it drops that target and investigates its last
 * visible spot. PlanningPhase seeds randomness and starts PlanMove, which sets planned once its
 * choice is made.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class rogueAI : baseAI{

    /// <summary>
    /// Latches true once a target is seen and is never reset here, so the unit keeps acting after
    /// losing its target.
    /// </summary>
    private bool alreadyStartled;
	
	public override void PrePlanningPhase(){
		var tar = aiTools.FindAggroTarget(self, aggroDist, aiTools.priority.closest, false);
		planned = false;
		if(tar != null){
			self.aggroTarget = tar;
			self.NotifyRadius(tar);
			self.investigationTarget = Vector2.zero;
		}else if(self.aggroTarget != null)
			if(self.aggroTarget.Concealed()){
				self.investigationTarget = self.aggroTarget.lastVisibleSpot;
				self.aggroTarget = null;
			}
		
	}
	
	public override void PlanningPhase(){
		// The same battle ID and turn give the same seed, so PlanMove's random choices repeat.
		Random.InitState(self.battleID + manager.turnNumber);
		StartCoroutine(PlanMove());
	}

	public override IEnumerator PlanMove(){

        if (self.aggroTarget != null)
        {
            alreadyStartled = true;
        }

        if(!alreadyStartled)
        {
            planned = true;
            yield break;
        }

        // While stealthed, abilities are skipped: the unit closes on its target or drifts to a
        // random point within 56 units.
        if (self.stealthed)
        {
            if (self.aggroTarget != null)
            {
                yield return StartCoroutine(self.PathfindBlipsTo(self.aggroTarget.truePos, true, true));
                planned = true;
                yield break;
            }
            else
            {
                var ena = self.truePos + Random.insideUnitCircle * 56;
                yield return StartCoroutine(self.PathfindBlipsTo(ena, true, true));
                planned = true;
                yield break;
            }
        }

        // Random.Range(0,2) returns 0 or 1, so an ability that is off cooldown is tried half the
        // time.
        if (self.cooldowns[2] <= 0)
        {
            if (Random.Range(0,2) == 0)
            {
                self.UseAbilityPlan(2, self.truePos, ability.FiringMode.Manual);
                planned = true;
                yield break;
            }
        }
		// Slot 1 is used only out of stealth and is followed by a move to a point exactly 128
		// units away in a random direction.
		if(self.cooldowns[1] <= 0 && !self.stealthed){
			if(Random.Range(0, 2) == 0){
                self.UseAbilityPlan(1, self.truePos, ability.FiringMode.Manual);
                var ena = self.truePos + Random.insideUnitCircle.normalized * 128;
                yield return StartCoroutine(self.PathfindBlipsTo(ena, false, false));
                planned = true;
				yield break;
			}
		}
		if(self.aggroTarget != null){
            yield return StartCoroutine(self.PathfindBlipsTo(self.aggroTarget.truePos, true, true));
            planned = true;
			yield break;
		}
		else{
			// With no target, the unit wanders to a random point within 32 units.
			var ena = self.truePos + Random.insideUnitCircle * 32;
            yield return StartCoroutine(self.PathfindBlipsTo(ena, true, true));
			planned = true;
			yield break;
		}
	}
}
