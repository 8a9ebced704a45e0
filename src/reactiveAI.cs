/*
 * Base AI that lets a unit with no aggro target look for the closest target within activeSpotDist.
 * It checks at random intervals of 0.45 to 0.75, unless the unit is passive.
 */
using UnityEngine;

public class reactiveAI : baseAI{
	protected float activeSpotTimer = 0;
	protected bool SpotUpdate(){
		if(passive)
			return false;
		// Seeding with battle ID plus turn number makes the interval draws repeat for the same
		// unit and turn.
		Random.InitState(self.battleID + manager.turnNumber);
		if(activeSpotDist > 0)
			if(self.aggroTarget == null){
				activeSpotTimer -= unit.fdt();
				if(activeSpotTimer <= 0){
					activeSpotTimer = Random.Range(0.45f, 0.75f);
					CheckActiveSpotting();
				}
			}
		return false;
	}
	protected void CheckActiveSpotting(){
		if(self.Stunned() || self.IsPassive())
			return;
		if(self.PlayerIsCommander())
			return;
		var aggroTarget = aiTools.FindAggroTarget(self, activeSpotDist, aiTools.priority.closest, true);
		if(aggroTarget != null){
			self.aggroTarget = aggroTarget;
		}
	}
}
