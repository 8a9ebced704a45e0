/*
 * AI for the legion unit, built on gruntAI. When it has an aggro target and ability slot 2 is off
 * cooldown, it aims that ability at the target's home. It then pathfinds toward the target by
 * TotalSpending distance; otherwise it falls back to the grunt plan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class legionAI : gruntAI {
    public override IEnumerator PlanMove()
    {
        if (self.aggroTarget != null && self.cooldowns[2] <= 0)
        {
            self.UseAbilityPlan(2, self.aggroTarget.GetHome(), ability.FiringMode.Manual);
            // The destination is truePos moved along the unit direction toward the target, by the
            // length returned by TotalSpending.
            yield return StartCoroutine(self.PathfindBlipsTo(self.truePos + (self.aggroTarget.GetHome() - self.truePos).normalized * self.TotalSpending(), true, false, null, true));
            planned = true;
        } else
        {
            // planned is set only after the base plan coroutine has finished.
            yield return base.PlanMove();
            planned = true;
        }
    }

    public IEnumerator PlanMove2()
    {
        // Alternate plan with a fixed direction (-1, -2): it aims slot 2 one step that way and
        // moves TotalSpending along it.
        Vector2 direction = new Vector2(-1, -2);
        self.UseAbilityPlan(2, self.truePos + direction, ability.FiringMode.Manual);
        yield return StartCoroutine(self.PathfindBlipsTo(self.truePos + direction.normalized * self.TotalSpending(), true, false, null, true));
        planned = true;
    }
}
