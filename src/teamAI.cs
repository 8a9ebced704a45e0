/*
 * Directs one team's AI units. It gathers tagged units into preallocated friendly and enemy
 * buffers, picks each friendly's aggro target by range, visibility and a priority rule, and turns
 * that target into a movement order. GiveOrdersAsync is the coroutine that issues the orders,
 * handling one friendly per frame and possibly steering toward a ready power's desired spot or a
 * nearby cannon; ready and done report its progress. AssignAggroTargets, GiveOrdersAsync and
 * GiveOrders refresh the buffers through UpdateBelligerents first, and the other queries read
 * whatever the last refresh left.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;

public class teamAI : MonoBehaviour
{


    /// <summary>
    /// Rules for choosing among several valid enemies. The health and level variants let a newer
    /// candidate win a tie only when it is closer than the current pick. random is honoured only by
    /// FindAggroTarget; elsewhere it falls to the default case and keeps the first enemy found in
    /// range.
    /// </summary>
    public enum priorityTarget
    {
        closest,
        lowHealth,
        highHealth,
        lowLevel,
        highLevel,
        random
    }

    //the complete directive of this ai: combat what/who/when/where

    public static float defaultAggroRange = -1;

    /// <summary>
    /// Team index this AI commands; units whose team equals it fill friendlies.
    /// </summary>
    public int team;
    int aiType;
    /// <summary>
    /// Fixed-size buffer filled by UpdateBelligerents. Only the first friendlyNum entries are
    /// current, and later slots may still hold units from an earlier refresh.
    /// </summary>
    public unit[] friendlies;
    public unit[] enemies;
    /// <summary>
    /// Team indices treated as hostile by CheckIfEnemy; by default only team 0.
    /// </summary>
    public int[] enemyTeams = new int[] { 0 };
    public int friendlyNum;
    public int enemyNum;

    /// <summary>
    /// Cap for the random jitter added around a target: a friendly closer than this scatters by its
    /// own distance instead.
    /// </summary>
    public float radiusForAttack = 10;
    public float radiusForCooldown = 100;
    /// <summary>
    /// How far a retreating unit moves away from its target. retreatAndCooldownOffsetPercent scales
    /// the extra random scatter, so 0.2 of 300 gives 60.
    /// </summary>
    public float radiusForRetreat = 300;
    public float retreatAndCooldownOffsetPercent = .2f;
    /// <summary>
    /// Largest random offset added to ability targets in TargetForAbility.
    /// </summary>
    public float attackOffsetRadius = 10;
    /// <summary>
    /// Default aggro radius, replaced per unit by a positive overrideAggroRadius.
    /// </summary>
    public float aggroDist = 500;
    /// <summary>
    /// Search radius for FindHealTarget, also replaced by a positive overrideAggroRadius.
    /// </summary>
    public float healDist = 500;
    /// <summary>
    /// Tolerance passed to each StartPathJob call.
    /// </summary>
    public float roam = 5;

    /// <summary>
    /// Cleared when GiveOrdersAsync starts and set when it, or GiveOrders, finishes.
    /// </summary>
    public bool ready;
    /// <summary>
    /// Set once GiveOrdersAsync completes; nothing here clears it.
    /// </summary>
    public bool done;

    /// <summary>
    /// When a unit has neither a target nor an investigation point, sends it to its closest node
    /// instead of leaving it in place.
    /// </summary>
    public bool returnIfNoAggro;

    public bool ignoreInteractables;

    /// <summary>
    /// Health below which an engaged unit moves away from its target rather than toward it.
    /// </summary>
    public int hpForRetreat;
    

    /// <summary>
    /// When set, orders aim at the enemy's current or queued position; otherwise they aim at its
    /// home point.
    /// </summary>
    public bool foreseeEnemyPositions;

    public priorityTarget priority;
    /// <summary>
    /// Guards the one-time refresh in the first Update.
    /// </summary>
    bool b;

    /// <summary>
    /// Guards the one-time reseed in FindRandomEnemy.
    /// </summary>
    bool bfrr;


    /// <summary>
    /// Instance used by the static RefreshAggroTargets; while it is null that call does nothing.
    /// </summary>
    public static teamAI lastTeamAI;



    void Awake()
    {
        // Publishes this instance's aggro radius as the shared default before the component is
        // removed.
        defaultAggroRange = aggroDist;
        Destroy(this);
    }

    void Start()
    {
        // Registers with the manager, then sets this AI as commander of every current friendly.
        manager.ReportAI(this);
        UpdateBelligerents();
        for (int i = 0; i < friendlyNum; i++)
        {
            friendlies[i].commander = this;
        }
    }

    void Update()
    {
        // Repeats the refresh and commander assignment once, on the first Update.
        if (!b)
        {
            b = true;
            UpdateBelligerents();
            for (int i = 0; i < friendlyNum; i++)
            {
                friendlies[i].commander = this;
            }
        }
    }

    public static void RefreshAggroTargets()
    {
        // Static entry point for callers that hold no instance reference.
        if (lastTeamAI != null)
        {
            lastTeamAI.AssignAggroTargets();
        }
    }


    //set every friendlies' aggrotargets or investigation targets (final)
    public void AssignAggroTargets()
    {
        // Refreshes the buffers so the loop bound and enemy list match the scene.
        UpdateBelligerents();

        for (int i = 0; i < friendlyNum; i++)
        {
            // A positive per-unit override replaces the team-wide radius; for example, aggroDist
            // 500 with an override of 200 searches 200.
            float aggroForThisUnit = aggroDist;
            if (friendlies[i].overrideAggroRadius > 0)
            {
                aggroForThisUnit = friendlies[i].overrideAggroRadius;
            }
            // A target the team can no longer see is dropped, and the unit is sent to investigate
            // its own home point.
            if (friendlies[i].aggroTarget != null)
            {
                if (!friendlies[i].aggroTarget.VisibleToTeam(team)) // again, here insEnts have an interesting preoccupation with vis to team.
                {
                    friendlies[i].aggroTarget = null;
                    friendlies[i].investigationTarget = friendlies[i].GetHome();

                }
            }

            if (friendlies[i].aggroTarget != null)
            {
                if (!friendlies[i].aggroTarget.VisibleToTeam(team)) // again, here insEnts have an interesting preoccupation with vis to team.
                {
                    friendlies[i].aggroTarget = null;

                }
            }

            // A null result leaves the unit's current target and investigation point as they are;
            // a blind unit gets back the target it already has.
            unit target = FindAggroTarget(friendlies[i], aggroForThisUnit);


            // A found target replaces the old one and resets the investigation point to
            // Vector2.zero.
            if (target != null)
            {
                friendlies[i].aggroTarget = target;
                friendlies[i].investigationTarget = Vector2.zero;

            }

        }
    }

    //decide if we want the ai to path to a cannon
    smallCannon UseThisCannonInstead(unit u, Vector2 moveTo)
    {
        // Units flagged noCannon never redirect to a cannon.
        if (u.noCannon)
        {
            return null;
        }

        // Scans every interactable for the nearest smallCannon that accepts this unit and
        // destination; any cannon nearer than the start radius can qualify.
        float newrad = 100000;
        smallCannon outCannon = null;

        for (int i = 0; i < interactable.allInteractables.Count; i++)
        {

            // Exact type match, so subclasses of smallCannon are skipped.
            if (interactable.allInteractables[i].GetType() == typeof(smallCannon))
            {
                smallCannon miiii = interactable.allInteractables[i] as smallCannon;

                Vector2 tempDif = (Vector2)miiii.transform.position - u.truePos;

                if (tempDif.magnitude < newrad && miiii.SuitableForAI(u, moveTo))
                {
                    outCannon = miiii;
                    newrad = ((Vector2)miiii.transform.position - u.truePos).magnitude;
                }
            }
        }
        if (outCannon != null)
        {
            // Only the winning cannon is claimed.
            outCannon.Claim();
        }
        return outCannon;
    }

    //this is the main method called to find targets. Each friendly is checked for aggro targets, and paths are taken if targets are found.
    public IEnumerator GiveOrdersAsync()
    {
        // Stays cleared for the whole run; callers can poll ready and done to learn when every
        // friendly has been handled.
        ready = false;

        UpdateBelligerents();

        // Each pass handles at most one friendly, the first that is active and not yet pathed,
        // then yields a frame.
        bool more = true;

        while (more)
        {
            // With no friendlies the loop ends after this pass.
            if (friendlyNum == 0)
            {
                more = false;
            }

            for (int i = 0; i < friendlyNum; i++)
            {
                if (!friendlies[i].pathed && friendlies[i].active)
                {
                    // A unit still waiting for a path result ends the pass with no action, so
                    // later units wait behind it.
                    if (!friendlies[i].waitingForPathfind)
                    {
                        bool beh = false;

                        if (friendlies[i].behavior != null)
                        {
                            // A behavior that returns true takes over, and the unit follows the
                            // no-target branch instead.
                            beh = friendlies[i].behavior.Evaluate();
                        }

                        unit target = friendlies[i].aggroTarget;


                        if (target != null && !beh)
                        {
                            friendlies[i].commander = this;
                            Vector2 moveTo = friendlies[i].truePos;

                            // Base destination: the enemy's live position or, without foresight,
                            // its home point.
                            if (foreseeEnemyPositions)
                            {
                                moveTo = target.truePos;
                            }
                            else
                            {
                                moveTo = target.GetHome();
                            }

                            if (friendlies[i].health < hpForRetreat)
                            {
                                // Retreat steps away along the line from target to friendly by
                                // radiusForRetreat, plus a random scatter. With the friendly at
                                // (0,0) and the target and its home at (100,0), values of 300 and
                                // 0.2 give about (-200,0), give or take 60.
                                moveTo += (friendlies[i].truePos - target.truePos).normalized * radiusForRetreat + UnityEngine.Random.insideUnitCircle.normalized * radiusForRetreat * retreatAndCooldownOffsetPercent;
                            }
                            else
                            {

                                float radForAttack;

                                radForAttack = (friendlies[i].truePos - target.truePos).magnitude;

                                // Attack jitter is a random direction scaled by the current
                                // distance when that is under radiusForAttack. A unit 6 away
                                // scatters by 6, while one 50 away scatters by 10.
                                if (radForAttack < radiusForAttack)
                                {
                                    moveTo += UnityEngine.Random.insideUnitCircle.normalized * radForAttack;
                                }
                                else
                                {
                                    moveTo += UnityEngine.Random.insideUnitCircle.normalized * radiusForAttack;
                                }
                            }

                            //if we know that we can use a power right now at one of our enemies locations, do so
                            for (int j = friendlies[i].powers.Length - 1; j >= 0; j--)
                            {
                                // Powers are walked from last to first, so the lowest-index ready
                                // power with a non-zero desired position has the final say.
                                // Vector2.zero means the power wants no spot.
                                if (friendlies[i].cooldowns[j] <= 0 && friendlies[i].powers[j] != null)
                                {
                                    Vector2 pos = friendlies[i].powers[j].AIDesiredPosition();
                                    if (pos != Vector2.zero)
                                    {
                                        moveTo = pos;
                                    }
                                }
                            }


                            // A suitable cannon overrides the destination: the unit paths to the
                            // cannon, then interacts with it aimed from the cannon toward moveTo.
                            smallCannon sc = UseThisCannonInstead(friendlies[i], moveTo);

                            if (sc != null)
                            {
                                friendlies[i].StartPathJob(sc.transform.position, roam);
                                friendlies[i].AddInteractAfterJobEnd(sc, (moveTo - (Vector2)sc.transform.position).normalized);
                            }
                            else
                            {
                                // cannonOnly units never walk straight to the target; without a
                                // cannon they are pathed to their own position.
                                if (!friendlies[i].cannonOnly)
                                {
                                    friendlies[i].StartPathJob(moveTo, roam);
                                }
                                else
                                {
                                    friendlies[i].StartPathJob(friendlies[i].truePos, roam);
                                }
                            }

                            // Yields after each issued path, so path jobs are spread across
                            // frames.
                            yield return null;

                        }
                        else
                        {
                            // With no target, or with a behavior in control, the unit investigates
                            // if it has an investigation point pending. Otherwise it may return to
                            // a node and is marked pathed.
                            if (friendlies[i].Investigating())
                            {
                                friendlies[i].StartPathJob(friendlies[i].investigationTarget, roam);

                            }
                            else 
                            {
                                if (returnIfNoAggro)
                                {
                                    friendlies[i].PathToClosestNode();
                                }
                                // Only this branch sets pathed directly. After the other branches
                                // the unit remains selectable until pathed is set or it becomes
                                // inactive.
                                friendlies[i].pathed = true;
                            }
                        }
                    }

                    // Stops the pass after the first eligible unit, so the end check below is
                    // reached only for units that were skipped.
                    break;
                }

                // Reaching the last index without breaking means every friendly is pathed or
                // inactive, which ends the loop.
                if (i >= friendlyNum - 1)
                {
                    more = false;
                }
            }
            yield return null;
        }
        ready = true;
        done = true;

        yield break;
    }

    //CAUTION!!! legacy code alert
    public bool CloseEnoughToInvestigationTarget(unit friendly, int queuePoint)
    {
        // Compares the stored investigation point with the queued position at queuePoint, which
        // must be a valid index; a vision range of 100 accepts a gap under 70.
        if ((friendly.investigationTarget - friendly.queue[queuePoint].position).magnitude < friendly.GetVisionRange() * .7f) //if our estimated original position and that of the item are less than a distance two thirds of our vision radius, we are close enough to investigate.
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //this doesn't need to be that flexible... this is where you would add points of functionality for what projection ghosts to launch, extending behavior.
    public Vector2 TargetForAbility(unit friendly, int queuePoint, out unit unitToTarget)
    {
        // The enemy comes from FindViableEnemy, so range and priority rules apply but visibility
        // is not checked.
        unit enemy = FindViableEnemy(friendly);

        unitToTarget = null;

        // No enemy yields Vector2.zero and a null out unit.
        if (enemy == null)
        {
            return Vector2.zero;
        }

        Vector2 target;


        if (foreseeEnemyPositions)
        {
            // A queue point at or beyond the enemy's count reads the entry at index queuePoints
            // instead.
            if (queuePoint >= enemy.queuePoints)
            {
                target = enemy.queue[enemy.queuePoints].position;
            }
            else
            {
                target = enemy.queue[queuePoint].position;
            }

        }
        else
        {
            target = enemy.GetHome();
        }
        // insideUnitCircle is not normalised here, so the offset can be any length up to
        // attackOffsetRadius, unlike the jitter in movement orders, which always lands on the
        // circle's edge.
        target += UnityEngine.Random.insideUnitCircle * attackOffsetRadius;

        unitToTarget = enemy;
        return target;
    }

    //This is the obsolete version of the models of assessing and directing units from GiveOrdersAsync
    public void GiveOrders()
    {
        // Synchronous variant: it recomputes each friendly's enemy with FindViableEnemy instead of
        // reading aggroTarget, and issues every path in one frame.
        UpdateBelligerents();

        for (int i = 0; i < friendlyNum; i++)
        {

            unit enemy = FindViableEnemy(friendlies[i]);

            if (enemy != null)
            {
                friendlies[i].commander = this;
                Vector2 moveTo = friendlies[i].truePos;
                if (foreseeEnemyPositions)
                {
                    moveTo = enemy.truePos;
                }
                else
                {
                    moveTo = enemy.GetHome();
                }


                if (friendlies[i].health < hpForRetreat)
                {
                    moveTo += (friendlies[i].truePos - enemy.truePos).normalized * radiusForRetreat + UnityEngine.Random.insideUnitCircle.normalized * radiusForRetreat * retreatAndCooldownOffsetPercent;
                }
                else
                {

                    float radForAttack;

                    radForAttack = (friendlies[i].truePos - enemy.truePos).magnitude;

                    if (radForAttack < radiusForAttack)
                    {
                        moveTo += UnityEngine.Random.insideUnitCircle.normalized * radForAttack;
                    }
                    else
                    {
                        moveTo += UnityEngine.Random.insideUnitCircle.normalized * radiusForAttack;
                    }
                }

                //if we know that we can use a power right now at one of our enemies locations, do so
                for (int j = friendlies[i].powers.Length - 1; j >= 0; j--)
                {
                    if (friendlies[i].cooldowns[j] <= 0)
                    {
                        Vector2 pos = friendlies[i].powers[j].AIDesiredPosition();
                        if (pos != Vector2.zero)
                        {
                            moveTo = pos;
                        }
                    }
                }

                // Paths directly with PathfindBlipsAllAtOnce; cannons and behaviors are not
                // considered here.
                friendlies[i].PathfindBlipsAllAtOnce(moveTo, false, true, null);



            }

        }
        // done is left untouched by this variant.
        ready = true;
    }

    //finds all potentially engageable enemies
    public void UpdateBelligerents()
    {
        // Counts restart from zero and the buffers are overwritten in place. Each array must
        // already have room for every tagged unit on its side, or the write throws
        // IndexOutOfRangeException.
        friendlyNum = 0;
        enemyNum = 0;

        foreach (GameObject iter in GameObject.FindGameObjectsWithTag("unit"))
        {
            unit iterUnit = iter.GetComponent<unit>();

            // Tagged objects without a unit component are skipped, and units on neither this team
            // nor a listed enemy team are ignored.
            if (iterUnit != null)
            {
                if (iterUnit.team == team)
                {
                    friendlies[friendlyNum] = iterUnit;
                    friendlyNum++;
                }
                else if (CheckIfEnemy(iterUnit.team))
                {
                    enemies[enemyNum] = iterUnit;
                    enemyNum++;
                }
            }
        }
    }




    public bool CheckIfEnemy(int uteam)
    {
        // Linear membership test over enemyTeams; an empty array makes every team non-hostile.
        for (int i = 0; i < enemyTeams.Length; i++)
        {
            if (uteam == enemyTeams[i])
            {
                return true;
            }
        }
        return false;
    }

    //incorporate room lighting dif. into vis ai calcs.
    public bool AccountForMapVisibility(unit target, unit from, float visionRange)
    {


        // Outside poor-visibility maps the check always passes, whatever the distance.
        if (!mapInfo.PoorVisibility())
        {
            return true;
        }

        // In poor visibility the target must stand in light and within visionRange;
        // FindAggroTarget passes 32.
        if (lightCollider.InLight(target.truePos))
        {
            if ((from.truePos - target.truePos).magnitude <= visionRange)
            {
                return true;
            }
        }


        return false;
    }



    ////utility methods below this point

    //for teleport power and ocassional double aggro
    public unit FindNearestEnemyUnit(Vector2 v)
    {
        // Any unit of another team counts, not only those in enemyTeams, and distance is measured
        // to each unit's home point. Returns null when no such unit exists.
        unit u = null;
        float curRange = 10000000;
        for (int i = 0; i < manager.numUnits; i++)
        {
            unit fu = manager.allUnits[i];
            if (fu.team != team)
            {
                // The null test lets the first candidate win regardless of curRange.
                if (u == null || (fu.GetHome() - v).magnitude < curRange)
                {
                    u = fu;
                    curRange = (fu.GetHome() - v).magnitude;
                }

            }
        }
        return u;
    }

    //for repositioning detention units... not very useful currently (here for code completion)
    public GameObject FindMostRemoteNode(string searchName)
    {
        // An empty searchName matches every aiNode; otherwise names must match exactly. The node
        // whose nearest enemy home is farthest away wins, and null is returned when no node
        // matches.
        float range = 0;
        GameObject best = null;
        foreach (GameObject point in GameObject.FindGameObjectsWithTag("aiNode"))
        {
            if (point.name == searchName || searchName == string.Empty)
            {
                if ((FindNearestEnemyUnit(point.transform.position).GetHome() - (Vector2)point.transform.position).magnitude > range)
                {
                    range = (FindNearestEnemyUnit(point.transform.position).GetHome() - (Vector2)point.transform.position).magnitude;
                    best = point;
                }
            }
        }
        return best;
    }

    public unit FindRandomEnemy()
    {
        // Seeds Unity's random generator from the current millisecond, once per instance.
        if (!bfrr)
        {
            DateTime uTime = DateTime.Now;
            UnityEngine.Random.InitState(uTime.Millisecond);
            bfrr = true;
        }
        unit tEnemy = null;
        // Makes up to 100 draws to get past null slots; returns null when enemyNum is 0 or every
        // draw hits null.
        for (int i = 0; tEnemy == null && enemyNum > 0 && i < 100; i++)
        {
            tEnemy = enemies[UnityEngine.Random.Range(0, enemyNum)];
        }
        return tEnemy;
    }

    public unit FindAggroTarget(unit u, float range)
    {
        // A blind unit cannot acquire targets and keeps whatever target it already has.
        if (u.Blind())
        {
            return u.aggroTarget;
        }
        float leastRange = range;
        unit luid = null;

        // Only units on this AI's team are served; any other unit gets null.
        if (u.team == team)
        {
            for (int i = 0; i < enemyNum; i++)
            {

                DateTime uTime = DateTime.Now;
                UnityEngine.Random.InitState(uTime.Millisecond);
                // A fresh index is drawn for every enemy. Under random priority, any enemy whose
                // index matches its own draw becomes the pick, bypassing the range and visibility
                // filters, and a later match replaces an earlier one.
                int randomTarget = UnityEngine.Random.Range(0, enemyNum);

                float thisDistance;

                thisDistance = (enemies[i].GetHome() - u.GetHome()).magnitude;


                unit thisUnit = enemies[i];

                if (priority == priorityTarget.random && i == randomTarget)
                {
                    luid = thisUnit;
                    leastRange = (thisUnit.GetHome() - u.GetHome()).magnitude;
                }
                else
                {


                    // A candidate must be within range, seen by the team, pass the lighting test
                    // at 32 units, and be in this unit's own sight.
                    if (thisDistance < range && thisUnit.VisibleToTeam(team) && AccountForMapVisibility(thisUnit, u, 32) && thisUnit.VisibleToUnit(u))       //within vision range and sight lines and visibility conditions
                    {

                        bool isCloser = thisDistance < leastRange;                  //set this beforehand; avoid having to have nested layers of if(no luid) and if(tdist<least) etc.

                        // The first valid enemy is taken outright; later ones replace it only
                        // under the priority rule.
                        if (luid == null)
                        {
                            luid = thisUnit;
                            leastRange = (thisUnit.GetHome() - u.GetHome()).magnitude;
                        }
                        else
                        {

                            switch (priority)
                            {
                                case priorityTarget.closest:
                                    if (isCloser)
                                    {
                                        luid = enemies[i];
                                        leastRange = (enemies[i].GetHome() - u.GetHome()).magnitude;
                                    }
                                    break;
                                case priorityTarget.highHealth:
                                    // Higher health wins; on equal health, distance decides, so a
                                    // closer enemy with the same health replaces the pick.
                                    if (thisUnit.health > luid.health || (thisUnit.health == luid.health && isCloser != false))
                                    {
                                        luid = thisUnit;
                                        leastRange = (thisUnit.GetHome() - u.GetHome()).magnitude;
                                    }
                                    break;
                                case priorityTarget.lowHealth:
                                    if (thisUnit.health < luid.health || (thisUnit.health == luid.health && isCloser != false))
                                    {
                                        luid = thisUnit;
                                        leastRange = (thisUnit.GetHome() - u.GetHome()).magnitude;
                                    }
                                    break;
                                case priorityTarget.highLevel:
                                    if (thisUnit.repMan.level > luid.repMan.level || (thisUnit.repMan.level == luid.repMan.level && isCloser != false))
                                    {
                                        luid = thisUnit;
                                        leastRange = (thisUnit.GetHome() - u.GetHome()).magnitude;
                                    }
                                    break;
                                case priorityTarget.lowLevel:
                                    if (thisUnit.repMan.level < luid.repMan.level || (thisUnit.repMan.level == luid.repMan.level && isCloser != false))
                                    {
                                        luid = thisUnit;
                                        leastRange = (thisUnit.GetHome() - u.GetHome()).magnitude;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            return null;
        }

        // With nothing found, the unit borrows a target from a friendly within 64, kept only if
        // the team can see it.
        if (luid == null)
        {
            luid = AskFriendliesForAggro(u, 64);

            if (luid != null)
            {
                if (!luid.VisibleToTeam(team))
                {
                    luid = null;
                }
            }
        }

        // Neighbours within 64 are notified even when the result is null.
        u.NotifyRadius(luid, 64); 

        return luid;
    }

    public unit AskFriendliesForAggro(unit u, float radius)
    {
        // Returns the target of the first active friendly in buffer order that is within radius,
        // not the nearest one; the asking unit itself is skipped.
        for (int i = 0; i < friendlyNum; i++)
        {
            unit curFriendly = friendlies[i];
            if (curFriendly.gameObject.activeSelf && curFriendly != u)
            {
                if (curFriendly.aggroTarget != null)
                {
                    if ((u.truePos - curFriendly.truePos).magnitude <= radius)
                    {
                        return curFriendly.aggroTarget;
                    }
                }
            }
        }
        return null;
    }

    public unit FindViableEnemy(unit u)
    {
        // Applies the same priority selection as FindAggroTarget, but measures from the unit's
        // current drag point and makes no visibility or blindness checks.
        float range = aggroDist;

        if (u.overrideAggroRadius > 0)
        {
            range = u.overrideAggroRadius;
        }
        float leastRange = range;
        unit luid = null;

        if (u.team == team)
        {
            for (int i = 0; i < enemyNum; i++)
            {

                float thisDistance;

                thisDistance = (enemies[i].GetHome() - u.GetCurrentDragPoint()).magnitude;


                unit thisUnit = enemies[i];

                if (thisDistance < range)
                {
                    bool isCloser = thisDistance < leastRange;                  //set this beforehand; avoid having to have nested layers of if(no luid) and if(tdist<least) etc.

                    if (luid == null)
                    {
                        luid = thisUnit;
                        leastRange = (thisUnit.GetHome() - u.GetCurrentDragPoint()).magnitude;
                    }
                    else
                    {

                        switch (priority)
                        {
                            case priorityTarget.closest:
                                if (isCloser)
                                {
                                    luid = enemies[i];
                                    leastRange = (enemies[i].GetHome() - u.GetCurrentDragPoint()).magnitude;
                                }
                                break;
                            case priorityTarget.highHealth:
                                if (thisUnit.health > luid.health || (thisUnit.health == luid.health && isCloser != false))
                                {
                                    luid = thisUnit;
                                    leastRange = (thisUnit.GetHome() - u.GetCurrentDragPoint()).magnitude;
                                }
                                break;
                            case priorityTarget.lowHealth:
                                if (thisUnit.health < luid.health || (thisUnit.health == luid.health && isCloser != false))
                                {
                                    luid = thisUnit;
                                    leastRange = (thisUnit.GetHome() - u.GetCurrentDragPoint()).magnitude;
                                }
                                break;
                            case priorityTarget.highLevel:
                                if (thisUnit.repMan.level > luid.repMan.level || (thisUnit.repMan.level == luid.repMan.level && isCloser != false))
                                {
                                    luid = thisUnit;
                                    leastRange = (thisUnit.GetHome() - u.GetCurrentDragPoint()).magnitude;
                                }
                                break;
                            case priorityTarget.lowLevel:
                                if (thisUnit.repMan.level < luid.repMan.level || (thisUnit.repMan.level == luid.repMan.level && isCloser != false))
                                {
                                    luid = thisUnit;
                                    leastRange = (thisUnit.GetHome() - u.GetCurrentDragPoint()).magnitude;
                                }
                                break;
                            default:
                                break;
                        }
                    }

                }
            }
        }
        else
        {
            return null;
        }

        return luid;
    }

    public unit FindClosestEnemy(unit u)
    {
        // Plain nearest-within-range search from the drag point that ignores priority; leastRange
        // starts at the range, so anything beyond it is rejected.
        float range = aggroDist;

        if (u.overrideAggroRadius > 0)
        {
            range = u.overrideAggroRadius;
        }
        float leastRange = range;
        unit luid = null;

        if (u.team == team)
        {
            for (int i = 0; i < enemyNum; i++)
            {
                if (enemies[i].team != u.team)
                {
                    if ((enemies[i].GetHome() - u.GetCurrentDragPoint()).magnitude < leastRange)
                    {
                        luid = enemies[i];
                        leastRange = (enemies[i].GetHome() - u.GetCurrentDragPoint()).magnitude;
                    }
                }
            }
        }
        else
        {
            return null;
        }

        return luid;
    }

    /// <summary>
    /// Reads manager.allUnits directly; the array is trimmed to the number of same-team units
    /// found there.
    /// </summary>
    public unit[] AllAllies()
    {
        unit[] allies = new unit[manager.numUnits];
        int alliesCount = 0;
        for (int i = 0; i < manager.numUnits; i++)
        {
            if (manager.allUnits[i].team == team)
            {
                allies[alliesCount] = manager.allUnits[i];
                alliesCount++;
            }
        }
        // For example, 10 managed units with 4 on this team leave a 4-element array.
        Array.Resize(ref allies, alliesCount);

        return allies;
    }

    public unit FindHealTarget(unit u)
    {
        // Uses healDist unless the unit has a positive overrideAggroRadius, the same override that
        // aggro uses.
        float range = healDist;

        if (u.overrideAggroRadius > 0)
        {
            range = u.overrideAggroRadius;
        }
        float leastRange = range;
        unit luid = null;

        // Starts at 0 with a strict comparison, so units at full health are never chosen and the
        // first of several equally hurt allies wins.
        int mostMissingHealth = 0;

        if (u.team == team)
        {
            for (int i = 0; i < friendlyNum; i++)
            {
                if (friendlies[i] != null)
                {
                    // Skips the healer itself and inactive objects; distance runs from the
                    // healer's drag point to each ally's home.
                    if ((friendlies[i].GetHome() - u.GetCurrentDragPoint()).magnitude < range && friendlies[i].gameObject.activeSelf && friendlies[i] != u && friendlies[i].totalHealth - friendlies[i].health > mostMissingHealth)
                    {
                        mostMissingHealth = friendlies[i].totalHealth - friendlies[i].health;
                        luid = friendlies[i];
                    }
                }
            }
        }
        else
        {
            return null;
        }

        return luid;
    }
}
