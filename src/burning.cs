/*
 * On the first acting phase, this status pushes the unit's remaining queued movement in random
 * directions and attaches fire particles. It then deals 1 damage per second for 5 seconds while
 * preventAI stays set. Once damage has started, StartPlanningPhase stops the particles and removes
 * the status.
 */
using UnityEngine;

public class burning : statusCondition {
    public GameObject burningParticles;
    bool doingDamage = false;

    float timer;
    float fullTimer;
    public burning()
    {
        preventAI = true;
    }

    public override void StartActingPhase()
    {
        if (!doingDamage)
        {
            doingDamage = true;
            timer = 1;
            fullTimer = 5;
            // The loop relies on each DirectBlipsTo call lowering spendingLeft; each target lies
            // 20 units from the last queued point in a random direction.
            while (self.spendingLeft > 0)
            {
                self.DirectBlipsTo(self.LastQueuePoint().position + Random.insideUnitCircle.normalized * 20, true);
            }
            burningParticles = GameObject.Instantiate(Resources.Load("manBurning")) as GameObject;
            burningParticles.transform.parent = self.drawer.drawBody;
            burningParticles.transform.localPosition = Vector3.zero;
        }
        else
        {
            burningParticles.GetComponent<ParticleSystem>().Stop();
        }
    }

    public override void DoActUpdate()
    {
        if (doingDamage)
        {
            timer -= unit.fdt();
            fullTimer -= unit.fdt();
            // timer++ keeps the overshoot, so ticks land about one second apart, at roughly 1, 2,
            // 3, 4 and 5 seconds. That is 5 damage in total, since fullTimer + fdt is this frame's
            // starting value.
            if(timer <= 0 && fullTimer + unit.fdt() > 0)
            {
                timer++;
                self.Damage(this, 1, null, default(Vector2), false, false);
            }
            // Holds mob.mobActing true each frame until the 5 seconds run out, then clears
            // preventAI.
            if(fullTimer > 0)
            {
                mob.mobActing = true;
            }
            else
            {
                preventAI = false;
            }
        }
    }

    public override void StartPlanningPhase()
    {
        if (doingDamage)
        {
            preventAI = false;
            burningParticles.GetComponent<ParticleSystem>().Stop();
            self.RemoveStatus(this);
        }
    }
    
}
