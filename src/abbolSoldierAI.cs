/*
 * An AI that, whenever its unit is not already using an ability, counts down a random timer of
 * 0.25 to 0.35 seconds and then starts a manual brawl ability. It builds a fresh brawl for the
 * next use.
 */
using UnityEngine;

public class abbolSoldierAI : baseAI {
	
	
	brawl b;

	public override void Commence(){
		
	}

	
	float checkTimer = 0f;
	
	public override bool ActUpdate(){
		if (b == null){
			b = new brawl();
			b.parent = self;
			b.Reset();
		}

		if (self.usedAbility || self.usingPower != null) return false;

		checkTimer -= unit.fdt();

		if (checkTimer < 0){
			checkTimer = Random.Range(.25f,.35f);
			self.usingPower = b;
			b.fMode = ability.FiringMode.Manual;
			b.StartAbility();
			
			b = null;
		}

		return true;
	}
}
