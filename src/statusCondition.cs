/*
 * Base class for unit status conditions, where self is the affected unit. Subclasses override the
 * phase hooks and the two damage filters, which by default return the damage unchanged.
 */
using UnityEngine;

public class statusCondition {

    public unit self;
    public bool preventAI = false;

    public virtual void Start()
    {

    }
    public virtual void StartPlanningPhase()
    {

    }
    public virtual void StartActingPhase()
    {

    }
    public virtual void DoActUpdate()
    {

    }
    public virtual void DoPlanUpdate()
    {

    }
    public virtual int DealingDamage(int dmg, unit owner, unit defender)
    {
        return dmg;
    }
    public virtual int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        return dmg;
    }
    
}
