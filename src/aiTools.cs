/*
 * Static helpers the AI uses to choose targets and places. The target searches walk
 * manager.AllUnits() up to manager.numUnits while keeping a running best distance. FindAggroTarget
 * also filters by range, team visibility and a line-of-sight linecast. If it finds nothing, it
 * falls back to a nearby ally's target and then reports the result through NotifyRadius.
 * TargetForAbility turns a unit's current or newly found target into an aim point. The remaining
 * helpers test vision under poor map visibility, check closeness to an investigation target, and
 * find the aiNode farthest from units of other teams.
 */
using System;
using UnityEngine;

// stuff that all classes use for decisions - an object consults another unit's public or private variables to make these choices

public class aiTools {

	/// <summary>
	/// Ordering rule for FindAggroTarget. For the four priorities other than closest, ties are
	/// broken by distance.
	/// </summary>
	public enum priority { closest, highHealth, lowHealth, highLevel, lowLevel }

    /// <summary>
    /// Returns u's existing aggro target if it has one. Otherwise it returns the nearest living
    /// unit that u knows to attack, within range, or within u.overrideAggroRadius when that is
    /// positive. Returns null if none qualifies.
    /// </summary>
    public static unit FindClosestEnemy(unit u, float range = 500f, bool useTruePos = false, bool checkForObstacles = false, bool makeSureIsUnObscured = false)
    {
        if (u.aggroTarget != null)
            return u.aggroTarget;

        if (u.overrideAggroRadius > 0f)
            range = u.overrideAggroRadius;

        // record starts at the range, so only units strictly closer than it can win; it then
        // shrinks to each better distance.
        float record = range;

        unit target = null;

        for (int i = 0; i < manager.numUnits; i++)
        {
            unit referenceUnit = manager.AllUnits()[i];

            // With makeSureIsUnObscured, units in shroud are skipped.
            if (makeSureIsUnObscured && referenceUnit.InShroud())
                continue;

            if (u.KnowsToAttack(referenceUnit) && !referenceUnit.Dead())
            {
                // useTruePos measures between truePos values. Otherwise it measures from the other
                // unit's home to u's current drag point.
                if (useTruePos)
                {
                    if (checkForObstacles)
                    {
                        // An obstacle on the line between the two units rules that unit out.
                        RaycastHit2D hit = Physics2D.Linecast(referenceUnit.truePos, u.truePos, abilityPrefabs.inst.justObstMask);

                        if (hit && hit.collider != null)
                            continue;
                    }

                    if ((referenceUnit.truePos - u.truePos).magnitude < record)
                    {
                        target = referenceUnit;
                        record = (referenceUnit.truePos - u.truePos).magnitude;
                    }
                }

                else
                {
                    if (checkForObstacles)
                    {
                        RaycastHit2D hit = Physics2D.Linecast(referenceUnit.GetHome(), u.GetCurrentDragPoint(), abilityPrefabs.inst.justObstMask);

                        if (hit && hit.collider != null)
                            continue;
                    }

                    if ((referenceUnit.GetHome() - u.GetCurrentDragPoint()).magnitude < record)
                    {
                        target = referenceUnit;
                        record = (referenceUnit.GetHome() - u.GetCurrentDragPoint()).magnitude;
                    }
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Picks a visible, unobstructed unit that u knows to attack within range, ranked by prio.
    /// onlyAggro overrides everything, and a blind unit keeps its current aggro target.
    /// </summary>
    public static unit FindAggroTarget(unit u, float range, priority prio = priority.closest, bool useTruePos = false)
    {
		if (u.onlyAggro != null)
			return u.onlyAggro;

        if (u.Blind())
            return u.aggroTarget;

        float record = range;

        unit target = null;

        for (int i = 0; i < manager.numUnits; i++)
        {
            DateTime now = System.DateTime.Now;

            UnityEngine.Random.InitState(now.Millisecond);

            unit iUnit = manager.AllUnits()[i];

            if (!u.KnowsToAttack(iUnit))
                continue;

            // Distance is measured home to home by default, or truePos to truePos with useTruePos.
            float magnitude = (iUnit.GetHome() - u.GetHome()).magnitude;

            if (useTruePos)
            {
                magnitude = (iUnit.truePos - u.truePos).magnitude;
            }


            // Inside shroud, only obstacles block the sight linecast; otherwise visMask is used.
            var mask = abilityPrefabs.inst.visMask;

            if (u.InShroud())
                mask = abilityPrefabs.inst.justObstMask;

            if (magnitude < range && iUnit.VisibleToTeam(u.team) && !Physics2D.Linecast(u.truePos, iUnit.truePos, mask))
            {
                // sqr is true when this candidate is closer than the current record. It decides
                // the closest priority and breaks ties in the others.
                var sqr = magnitude < record;

                // set the first thing we see to the aggro target
                if (target == null)
                {
                    // The first qualifying unit is taken unconditionally, and its distance becomes
                    // the record.
                    target = iUnit;

                    record = (iUnit.GetHome() - u.GetHome()).magnitude;

                    if (useTruePos)
                    {
                        record = (iUnit.truePos - u.truePos).magnitude;
                    }
                }
                else
                // now switch based on priority
                    switch (prio)
                    {
                        case priority.closest:

                            if (sqr)
                            {
                                target = iUnit;

                                record = (iUnit.GetHome() - u.GetHome()).magnitude;

                                if (useTruePos)
                                {
                                    record = (iUnit.truePos - u.truePos).magnitude;
                                }
                            }

                            break;

                        case priority.highHealth:

                            // Example: the current target has 5 health. A candidate with 7 wins
                            // outright, one with 5 wins only if it is closer, and one with 3 never
                            // wins.
                            if (iUnit.health > target.health || iUnit.health == target.health && sqr != false)
                            {
                                target = iUnit;

                                // record follows the chosen target. After a switch to a farther
                                // but healthier unit, later ties are compared against that farther
                                // distance.
                                record = (iUnit.GetHome() - u.GetHome()).magnitude;

                                if (useTruePos)
                                {
                                    record = (iUnit.truePos - u.truePos).magnitude;
                                }
                            }
                            break;

                        case priority.lowHealth:

                            if (iUnit.health < target.health || iUnit.health == target.health && sqr != false)
                            {
                                target = iUnit;

                                record = (iUnit.GetHome() - u.GetHome()).magnitude;

                                if (useTruePos)
                                {
                                    record = (iUnit.truePos - u.truePos).magnitude;
                                }
                            }
                            break;

                        case priority.highLevel:

                            if (iUnit.repMan.level > target.repMan.level || iUnit.repMan.level == target.repMan.level && sqr != false)
                            {
                                target = iUnit;

                                record = (iUnit.GetHome() - u.GetHome()).magnitude;

                                if (useTruePos)
                                {
                                    record = (iUnit.truePos - u.truePos).magnitude;
                                }
                            }
                            break;

                        case priority.lowLevel:

                            if (iUnit.repMan.level < target.repMan.level || iUnit.repMan.level == target.repMan.level && sqr != false)
                            {
                                target = iUnit;

                                record = (iUnit.GetHome() - u.GetHome()).magnitude;

                                if (useTruePos)
                                {
                                    record = (iUnit.truePos - u.truePos).magnitude;
                                }
                            }
                            break;
                    }

               
            }
        }

        // ask friendlies 

        if (target == null)
        {
            // When nothing is seen directly, an ally within 64 units lends its aggro target. It is
            // kept only if visible to u's team.
            target = AskFriendliesForAggro(u, 64f);

            if (target != null && !target.VisibleToTeam(u.team))
                target = null;
        }

        // NotifyRadius gets the result, even when it is null, with a radius of 64.
        u.NotifyRadius(target, 64f);

        return target;
    }
    
	/// <summary>
	/// Among aiNode-tagged objects matching the name filter, returns the one whose nearest unit
	/// with VisualTeam other than 1 is farthest away. Returns null when no node matches.
	/// </summary>
	public static GameObject FindMostRemoteNode(string s)
	{
		float distance = 0f;

		GameObject retr = null;

		var objects = GameObject.FindGameObjectsWithTag("aiNode");

        foreach (var g in objects)
        {
            if (g.name == s || s == string.Empty)
            {
                var magnitude = (FindNearestEnemyUnit(g.transform.position, 1).GetHome() - (Vector2)g.transform.position).magnitude;

                if (magnitude > distance)
                {
                    distance = (FindNearestEnemyUnit(g.transform.position, 1).GetHome() - (Vector2)g.transform.position).magnitude;

                    retr = g;
                }
            }
        }

		return retr;
	}

	/// <summary>
	/// Linear scan for the unit nearest v whose VisualTeam differs from team. The first such unit
	/// is always accepted, so the starting length excludes nobody. Returns null when no unit
	/// qualifies.
	/// </summary>
	public static unit FindNearestEnemyUnit(Vector2 v, int team = 1)
	{
		unit returning = null;

		float length = 10000000f;

		for (int i = 0; i < manager.numUnits; i++)
		{
			unit u = manager.allUnits[i];

			if (u.VisualTeam() != team)
			{
				if (returning == null || (u.GetHome() - v).magnitude < length)
				{
					returning = u;

					length = (u.GetHome () - v).magnitude;
				}
			}
		}

        return returning;
	}

    /// <summary>
    /// Returns the aggro target of the first active ally (not u) within radius of u's truePos that
    /// has one, in GetAllies order. This is not necessarily the nearest ally.
    /// </summary>
    public static unit AskFriendliesForAggro(unit u, float radius)
    {

        foreach (unit friendly in manager.GetAllies(u.team))
        {
            if (friendly.gameObject.activeSelf && friendly != u && friendly.aggroTarget != null)
            {
                if ((u.truePos - friendly.truePos).magnitude <= radius)
                {
                    return friendly.aggroTarget;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Under poor map visibility, the target counts as seen only if it stands in light and within
    /// visionRange of from. Otherwise the result is true.
    /// </summary>
    public static bool AccountForMapVisibility(unit target, unit from, float visionRange)
    {
        if (mapInfo.PoorVisibility())
        {
            if (lightCollider.InLight(target.truePos))
            {
                if ((from.truePos - target.truePos).magnitude <= visionRange)
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// True when friendly's queue point lies within 70% of its vision range of its investigation
    /// target; with vision 100, that means under 70 units.
    /// </summary>
    public static bool CloseEnoughToInvestigationTarget(unit friendly, int queuePoint)
    {
        // is following investigation target

        if ((friendly.investigationTarget - friendly.queue[queuePoint].position).magnitude < friendly.GetVisionRange() * .7f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Aim point for an ability at queue point queuePoint. An existing aggro target returns its
    /// exact home with no offset. Otherwise a target is searched for within the AI's aggroDist (250
    /// without an AI). A result of Vector2.zero with a null unitToTarget means nothing was found.
    /// </summary>
    public static Vector2 TargetForAbility(unit friendly, int queuePoint, out unit unitToTarget, float attackOffsetRadius = 5f, bool foreseePositions = false)
    {
        float aggroDist = 250f;

        var g2 = friendly.GetComponent<gruntAI>();

        // A gruntAI with foreseeEnemyPositions turns prediction on whatever the caller passed.
        if (g2 != null && g2.foreseeEnemyPositions)
        {
            foreseePositions = true;
        }

        if (friendly.currentAI != null)
			aggroDist = friendly.currentAI.aggroDist;

        var target = friendly.aggroTarget;

        if (target != null)
        {
            unitToTarget = target;

            return target.GetHome();
        }

        if (target == null)
        {
            target = aiTools.FindAggroTarget(friendly, aggroDist);
        }

		unitToTarget = null;

        if (target == null)
        {
            return Vector2.zero;
        }


        Vector2 pos;
		
        // Prediction reads the target's own queue at the same queue point. When queuePoint is at
        // or past target.queuePoints, index target.queuePoints is read instead.
        if (foreseePositions)
        {
            if (queuePoint >= target.queuePoints)
				pos = target.queue [target.queuePoints].position;

			else
				pos = target.queue [queuePoint].position;
        }

        else
        {
            pos = target.GetHome();
        }

        // Adds a random offset inside a circle of attackOffsetRadius; with the default 5, a target
        // at (10, 0) may be aimed anywhere within 5 units of it.
        pos += (Vector2)UnityEngine.Random.insideUnitCircle * attackOffsetRadius;

        unitToTarget = target;

        return (pos);
    }
}
