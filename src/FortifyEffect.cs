/*
 * A status that turns all incoming damage to zero and shows particles attached to the unit's
 * drawer. At the next planning phase it detaches the particles and stops their emission, so the
 * existing ones can finish, then removes itself.
 */
using UnityEngine;

public class FortifyEffect : statusCondition {
	
	ParticleSystem ps;

	public override void Start () {
		ps = tools.CreateFromResources("fortifyEffectParticles").GetComponent<ParticleSystem>();
		ps.transform.parent = self.drawer.transform;
		ps.transform.localPosition = new Vector3(0f,7f,0.4f);
	}
	
	public override void StartPlanningPhase () {
		if (ps != null){
			ps.transform.parent = null;
			ps.Stop(true,ParticleSystemStopBehavior.StopEmitting);
		}
		self.RemoveStatus(this);
	}
	
	public override int ReceivingDamage(int dmg, unit owner, unit attacker){
		return 0;
	}
	
}
