/*
 * Runs spotting each update, then flees: when the turn timer is below 5 and the aggro target is
 * within 64 units, it pathfinds away from it and returns true.
 */
using UnityEngine;

public class ReactiveEvasiveAI : reactiveAI{
	public override bool ActUpdate(){
		SpotUpdate();
		
		float moveSpeed = self.moveSpeed;
		
		unit tar = self.aggroTarget;
		
		self.moving = false;
		
		if(manager.inst.GetTurnTimer() < 5 && !self.moving && tar != null)
			if(Vector2.Distance(tar.transform.position, transform.position) < 64 * 1){
				
				self.moving = true;
				
				// The offset points from the target to this unit and is not normalised, so an
				// offset of (10, 0) sends the unit to truePos plus (640, 0).
				Vector2 awayFromMe = transform.position - tar.transform.position;
				StartCoroutine(self.PathfindBlipsTo((Vector2)self.truePos + awayFromMe * 64, true,false, null, true));
				
				return true;
			}
		return false;
	}
}
