/*
 * Plans moves for a basic enemy unit across the turn phases. Pre-planning spots or drops an aggro
 * target and evaluates a shared patrol, planning starts PlanMove, and acting runs timed target
 * scans. PlanMove tries patrol movement first. It then takes the first branch that applies:
 * auto-fire for always-alert units, node investigation with no target, a custom behavior, or
 * closing on the target. Before planning and acting, the random seed is reset from battleID plus
 * the turn number, so a unit draws the same values again within a turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class gruntAI : baseAI
{
    public enum priorityTarget
    {
        closest,
        lowHealth,
        highHealth,
        lowLevel,
        highLevel,
        random,
    }

    /// <summary>
    /// Nodes farther than 600 or nearer than 8 units are skipped when choosing where to
    /// investigate, and 8 units is also how close counts as reaching an investigation point.
    /// </summary>
    protected static readonly float autoInvestigationRange = 600f;
    protected static readonly float minAutoInvestigationRange = 8f;

    float radiusForRetreat = 300f;
    int hpForRetreat;
    public bool foreseeEnemyPositions;
    [HideInInspector]
    public float attackOffsetRadius = 10f;
    public float healDist = 65f;
    public priorityTarget priority;
    Vector2 patrolOrder = Vector2.zero;
    public float roam = 15f;
    public float roamOnCooldown = 200f;
    gruntPatrol patrol;
    /// <summary>
    /// This grunt's offset from the shared patrol point is added to the node position when walking
    /// and subtracted when testing arrival, keeping members in formation.
    /// </summary>
    Vector2 relativePatrolPosition;
    public bool dontMove;
    public bool talkative;

    [System.Serializable]
    public class gruntPatrol
    {
        public bool enabled;
        [HideInInspector]
        public gruntAI[] patrolGroup;
        public Transform[] nodes;
        public int currentNode;
        public int loopBackNode;
        /// <summary>
        /// The first member to plan sets this and PlanningPhase clears it, so a shared patrol is
        /// evaluated once per turn however many grunts share it.
        /// </summary>
        public bool evaluated;
        public float allowDistanceFromNode = 36f;

        /// <summary>
        /// Moves on only once every free member has arrived, wrapping to loopBackNode after the
        /// last node, then orders each member that is neither fighting nor investigating to the
        /// current node. With 4 nodes and loopBackNode 1 the order runs 0, 1, 2, 3, 1, 2, 3.
        /// </summary>
        public void Evaluate()
        {
            evaluated = true;
            if (GroupIsAtNode(nodes[currentNode]))
            {
                currentNode++;
                if (currentNode >= nodes.Length)
                    currentNode = loopBackNode;
            }
            for (int i = 0; i < patrolGroup.Length; i++)
            {
                gruntAI grunt = patrolGroup[i];
                if (grunt == null || grunt.self == null || grunt.self.health <= 0)
                    continue;
                if (grunt.self.aggroTarget != null || grunt.self.Investigating()) //means we're in battle!
                    continue;
                grunt.patrolOrder = nodes[currentNode].transform.position;
            }
        }

        /// <summary>
        /// Missing, dead and busy members are skipped, so a group whose members are all busy counts
        /// as arrived.
        /// </summary>
        bool GroupIsAtNode(Transform node)
        {
            for (int i = 0; i < patrolGroup.Length; i++)
            {
                gruntAI grunt = patrolGroup[i];
                if (grunt == null || grunt.self == null || grunt.self.health <= 0)
                    continue;
                if (grunt.self.aggroTarget != null || grunt.self.Investigating()) //means we're in battle!
                    continue;

                if (!patrolGroup[i].AtNode(node, allowDistanceFromNode))
                {
                    Debug.Log("not at node");
                    return false;
                }
            }
            return true;
        }
    }


    public void SetPatrol(gruntPatrol pat, Vector2 relativePos)
    {
        relativePatrolPosition = relativePos;
        patrol = pat;
    }
    bool AtNode(Transform node, float dist)
    {
        return ((Vector2)transform.position - relativePatrolPosition - (Vector2)node.transform.position).magnitude < dist;
    }

    float activeSpotTimer = 0f;

    public gruntAI()
    {
        discloseActions = true;
    }
    public override void PrePlanningPhase()
    {
        // Spotting takes the closest unit within aggroDist, and a found target replaces any
        // investigation point.
        unit target = aiTools.FindAggroTarget(self, aggroDist, aiTools.priority.closest, true);
        planned = false;
        if (target != null)
        {
            if (talkative && self.aggroTarget != target)
                self.Say(Language.SpottedPhrase());
            self.aggroTarget = target;
            self.NotifyRadius(target, 64f);
            self.investigationTarget = Vector2.zero;
        }
        else if (self.aggroTarget != null && self.aggroTarget.Concealed())
        {
            self.investigationTarget = self.aggroTarget.lastVisibleSpot;
            self.aggroTarget = null;
        }

        self.patrolling = false;
        if (patrol != null && patrol.enabled)
        {
            if (!patrol.evaluated)
                patrol.Evaluate();

            // A zero investigationTarget means no investigation point.
            if (self.aggroTarget == null && self.investigationTarget == Vector2.zero)
                self.patrolling = true;
        }
    }
    public override void PlanningPhase()
    {
        UnityEngine.Random.InitState(self.battleID + manager.turnNumber);
        if (!gameObject.activeSelf)
        {
            planned = true;
            return;
        }

        if (passive)
        {
            self.aggroTarget = null;
            self.PathfindBlipsTo(self.truePos + UnityEngine.Random.insideUnitCircle * 48f, storeBlips: true);
            planned = true;
            return;
        }

        planned = false;

        // Units with nothing to chase, investigate or patrol finish planning without starting
        // PlanMove.
        if (self.aggroTarget == null && self.investigationTarget == Vector2.zero && !self.patrolling)
        {
            planned = true;
            return;
        }

        StartCoroutine(PlanMove());
        if (patrol != null && patrol.enabled)
            patrol.evaluated = false;
    }
    public override void Commence()
    {
        UnityEngine.Random.InitState(self.battleID + manager.turnNumber);
        // The first active scan comes 0.15 to 0.45 s into acting, and later ones come every 0.45
        // to 0.75 s.
        activeSpotTimer = UnityEngine.Random.Range(.15f, .45f);
        base.Commence();
    }
    protected bool alerted;
    protected List<AINode> investigatedNodes = new List<AINode>();

    /// <summary>
    /// Picks the nearest node in range not yet visited. When every node in range has been visited,
    /// the history restarts from the nearest one. For example, with A at 100 units and B at 200
    /// both visited, A is returned and the history holds only A, so B comes next.
    /// </summary>
    protected AINode FindNewInvestigationNode()
    {
        List<AINode> ins = AINode.GetNodes();
        AINode best = null;
        AINode bestInvestigated = null;
        float bestDist = 0;
        float bestInvestigatedDist = 0;
        for (int i = 0; i < ins.Count; i++)
        {
            AINode node = ins[i];
            if ((node.transform.position - transform.position).magnitude > autoInvestigationRange)
                continue;
            if ((node.transform.position - transform.position).magnitude < minAutoInvestigationRange)
                continue;
            // Note that investigatedNodes is created with the component, before this runs.
            if (investigatedNodes.Contains(node))
            {
                if (bestInvestigated == null || (node.transform.position - transform.position).magnitude < bestInvestigatedDist)
                {
                    bestInvestigated = node;
                    bestInvestigatedDist = (node.transform.position - transform.position).magnitude;
                }
            }
            else if (best == null || (node.transform.position - transform.position).magnitude < bestDist)
            {
                best = node;
                bestDist = (node.transform.position - transform.position).magnitude;
            }
        }
        if (best != null)
        {
            investigatedNodes.Add(best);
            return best;
        }
        else if (bestInvestigated != null)
        {
            investigatedNodes.Clear();
            investigatedNodes.Add(bestInvestigated);
            return bestInvestigated;
        }
        return null;
    }

    public override IEnumerator PlanMove()
    {
        if (!gameObject.activeSelf)
        {
            planned = true;
            yield break;
        }

        // PlanMove sets alerted but does not reset it, so a grunt that has fought or investigated
        // keeps searching nodes.
        if (self.aggroTarget != null || self.Investigating())
            alerted = true;
        UnityEngine.Random.InitState(self.battleID + manager.turnNumber);
        if (self.patrolling)
        {
            yield return StartCoroutine(self.PathfindBlipsTo(patrolOrder + relativePatrolPosition, featureFowardMove: true));
        }

        // Always-alert units only queue ability 0 to fire automatically along their walk when it
        // is off cooldown, and plan nothing else.
        if (alwaysAlert)
        {
            if (self.cooldowns[0] <= 0)
            {
                self.UseAbilityPlan(0, self.truePos, ability.FiringMode.Auto);
                self.powers[0].autoInWalkDirection = true;
            }
            planned = true;
            yield break;
        }

        if (self.aggroTarget == null)
        {
            if (alerted)
            {
                // A new node is chosen when there is no investigation point or the grunt is within
                // 8 units of it.
                if (!self.Investigating() || (self.truePos - self.investigationTarget).magnitude < minAutoInvestigationRange)
                {
                    AINode n = FindNewInvestigationNode();
                    if (n != null)
                        self.investigationTarget = n.transform.position;
                }
            }

            if (self.Investigating())
            {
                // Ability 0 is queued only when nothing else is planned and it is off cooldown.
                if (self.AbilitiesPlanned().Count == 0 && self.cooldowns[0] <= 0)
                {
                    self.UseAbilityPlan(0, self.truePos, ability.FiringMode.Auto);
                    Debug.Log("auto walk dir");
                    self.powers[0].autoInWalkDirection = true;
                    self.powers[0].autoTowardAggroTarget = true;
                }

                yield return StartCoroutine(self.PathfindBlipsTo(self.investigationTarget, featureFowardMove: true));
            }

            yield return true;
            planned = true;
            yield break;
        }

        // A behavior whose Evaluate returns true takes over the rest of planning.
        if (self.behavior != null && self.behavior.Evaluate())
        {
            planned = true;
            yield break;
        }
        yield return true;
        if (self.aggroTarget != null)
        {
            // The destination is the target's home plus a random offset of up to roam units, or up
            // to roamOnCooldown units while disarmed.
            Vector2 offset = UnityEngine.Random.insideUnitCircle * roam;
            if (self.Disarmed())
                offset = UnityEngine.Random.insideUnitCircle * roamOnCooldown;
            if (self.AbilitiesPlanned().Count == 0 && self.cooldowns[0] <= 0)
            {
                self.UseAbilityPlan(0, self.truePos, ability.FiringMode.Auto);
                self.powers[0].autoInWalkDirection = true;
                self.powers[0].autoTowardAggroTarget = true;
            }
            yield return StartCoroutine(self.PathfindBlipsTo(self.aggroTarget.GetHome() + offset, featureFowardMove: true));
            // If spendingLeft is still above 1 and the path ends over 64 units from the target's
            // home, another leg of 128 units in a random direction is added.
            if (self.spendingLeft > 1f)
            {
                Vector2 dif = self.LastQueuePoint().position - self.aggroTarget.GetHome();
                if (dif.magnitude > 64)
                    yield return StartCoroutine(self.PathfindBlipsTo(self.LastQueuePoint().position + UnityEngine.Random.insideUnitCircle.normalized * 128f, featureFowardMove: true));
            }
        }
        yield return true;
        planned = true;
    }

    public override bool ActUpdate()
    {
        if (passive)
            return false;
        UnityEngine.Random.InitState(self.battleID + manager.turnNumber);
        // Scans run only when activeSpotDist is set and there is no target yet.
        if (activeSpotDist > 0)
        {
            if (self.aggroTarget == null)
            {
                activeSpotTimer -= unit.fdt();
                if (activeSpotTimer <= 0f)
                {
                    activeSpotTimer = UnityEngine.Random.Range(.45f, .75f);
                    CheckActiveSpotting();
                }
            }
        }
        ChildUpdate();
        return false;
    }
    /// <summary>
    /// Hook that ActUpdate calls on every update, for subclasses to extend.
    /// </summary>
    public virtual void ChildUpdate()
    {

    }

    void CheckActiveSpotting()
    {
        // There is no scan while stunned, passive, or when PlayerIsCommander(false) is true.
        if (self.Stunned() || self.IsPassive())
            return;
        if (self.PlayerIsCommander(false))
            return;
        unit target = aiTools.FindAggroTarget(self, activeSpotDist, aiTools.priority.closest, true);
        if (target != null)
        {
            if (talkative && self.aggroTarget != target)
                self.Say(Language.SpottedPhrase());
            self.aggroTarget = target;
        }
    }
}
