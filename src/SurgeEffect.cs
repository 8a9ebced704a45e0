/*
 * A status that adds 4 to each damage value passed through DealingDamage, with a rumble, a sound,
 * a parry effect and a short pause. Start attaches particles to the unit's drawer.
 * StartPlanningPhase detaches and stops them and removes the status, so it lasts until the next
 * planning phase.
 */
using UnityEngine;

public class SurgeEffect : statusCondition {

    ParticleSystem ps;

    public override void Start()
    {
        ps = tools.CreateFromResources("surgeEffectParticles").GetComponent<ParticleSystem>();
        ps.transform.parent = self.drawer.transform;
        ps.transform.localPosition = new Vector3(0, 7, .4f);
    }
    public override void StartPlanningPhase()
    {
        ps.transform.parent = null;
        ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        self.RemoveStatus(this);
    }
    public override int DealingDamage(int dmg, unit owner, unit defender)
    {
        Debug.Log("Surge damage!");
        if(camScript.inst != null)
        {
            camScript.inst.StartRumble(5, .4f, 20);
        }
        soundPlayer.PlaySound(21);
        GameObject g = GameObject.Instantiate(abilityPrefabs.inst.parrySweet);
        g.transform.position = tools.RoundVector(defender.truePos / 2 + new Vector2(0, 7),-50);
        manager.Pause(.2f);
        // For example, a 3-damage hit becomes 7.
        return dmg + 4;
    }
}
