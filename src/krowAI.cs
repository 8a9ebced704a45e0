/*
 * Overrides the grunt's planning. If ability 1's cooldown is under 1 and the target's home is
 * within 200 units, it plans ability 1 at its own position half the time and does not move.
 * Otherwise it paths exactly to the target, or uses the grunt's planning when it has no target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class krowAI : gruntAI
{
    public krowAI()
    {
    }
    public override IEnumerator PlanMove()
    {
        bool willParry = self.cooldowns[1] < 1 && self.aggroTarget != null && self.aggroTarget.HomeDistanceFrom(self.GetHome()) < 200f;
        if (willParry && UnityEngine.Random.Range(0, 2) == 0)
            willParry = false;
        if (willParry)
        {
            self.UseAbilityPlan(1, self.truePos, ability.FiringMode.Manual);
            planned = true;
            yield break;
        }
        else
        {
            yield return true;
            if (self.aggroTarget != null)
                yield return StartCoroutine(self.PathfindBlipsTo(self.aggroTarget.GetHome(), exact: true));
            else
                yield return StartCoroutine(base.PlanMove());
        }
        planned = true;
    }
}
