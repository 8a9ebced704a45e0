/*
 * Base class for unit AIs. It answers shared alert-state queries, sets its aggro range on
 * Initialize and registers in a static list that ClearAIs must create first. Subclasses override
 * the empty virtual planning hooks. EvaluateQueuePoint goes through an overridable step to
 * EvaluatePowersRegular, which asks each usable ability to evaluate itself for a queue point.
 * Update clears this AI's list slot once its unit dies or is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class baseAI : MonoBehaviour {

	public unit self;

	/// <summary>
	/// Fixed 100-slot registry created by ClearAIs; it is null until then.
	/// </summary>
	public static baseAI[] allAIs;

	/// <summary>
	/// Slot this AI took in allAIs; Update uses it to clear the entry.
	/// </summary>
	private int indexOnAIList;

	public static int numAIs;

	public bool plansOnCommence;

	public static int numPlanners;

	public static int numCommencers;

	[HideInInspector]
	public bool planned;

	public bool passive;

	public bool alwaysAlert;

    public bool discloseActions = true;

	/// <summary>
	/// Set by Initialize; TargetForAbility reads it as its search range.
	/// </summary>
	[HideInInspector]
	public float aggroDist = 250f;

	[HideInInspector]
	public float activeSpotDist = 100f;

	public bool aggressiveOnHit = true;

	/// <summary>
	/// -1 means no override. Any other value replaces the 140 default and is copied to
	/// self.overrideAggroRadius, which FindClosestEnemy uses when it is positive.
	/// </summary>
	public float overrideAggroDist = -1f;

	static readonly float MAINAGGRODIST = 140f;


	public bool Engaging()
	{
        if (self == null)
            return false;

        return self.aggroTarget != null;
	}

	/// <summary>
	/// Engaging, Alert and UnAlert are exclusive. Engaging means there is an aggro target; Alert
	/// means not engaging but always alert or investigating; UnAlert is neither. All three return
	/// false without a unit.
	/// </summary>
	public bool Alert()
	{
        if (self == null)
            return false;

		return !Engaging() && (alwaysAlert || self.Investigating());
	}

	public bool UnAlert()
	{
        if (self == null)
            return false;

		return !Engaging () && !Alert();
	}

	/// <summary>
	/// Returns false in every case.
	/// </summary>
	public bool Reactive()
	{
        if (self == null)
            return false;

        return false;
	}

	public bool HasForesight()
	{
        if (self == null)
            return false;

        return false;
	}

	public bool Silent()
	{
		return !discloseActions;
	}

	/// <summary>
	/// ClearAIs must run first, or allAIs is null. The 101st Initialize after a clear throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void Initialize()
	{
		if (overrideAggroDist != -1f) 
		{
			aggroDist = overrideAggroDist;

			self.overrideAggroRadius = overrideAggroDist;
		}

		else
			aggroDist = MAINAGGRODIST;

		activeSpotDist = aggroDist;

		// indexation for AI
		allAIs[numAIs] = this;

		indexOnAIList = numAIs;

		numAIs++;
	}

	public static void ClearAIs()
	{
		allAIs = new baseAI[100];

		numAIs = 0;
	}

    public virtual void PrePlanningPhase()
    {

    }

    public virtual void PlanningPhase()
    {

    }

    public virtual void Commence()
    {

    }

    public virtual IEnumerator PlanMove()
	{
		// override this

		yield break;
	}

	public virtual void PlanUpdate()
	{

	}

	public virtual bool ActUpdate()
	{
		return false;
	}

    /// <summary>
    /// A dead or inactive unit's slot is set to null, but numAIs does not shrink, so freed slots
    /// are not reused until ClearAIs.
    /// </summary>
    void Update()
    {
        if (self != null)
        {
            if (self.health <= 0 || !self.gameObject.activeSelf)
            {
                allAIs[indexOnAIList] = null;
            }
        }
    }
	public virtual bool Prevented()
	{
		return self.ConditionPreventsAI ();
	}

	public void EvaluateQueuePoint(int numQueuePoints)
	{
        EvaluateQueuePointChild(numQueuePoints);
    }

    protected virtual void EvaluateQueuePointChild(int numQueuePoints)
	{
        EvaluatePowersRegular(numQueuePoints);
	}

	/// <summary>
	/// Powers are tried in slot order 0 to 3, or 3 to 0 when the behavior reverses priority. Slots
	/// past powers.Length and abilities that are null, disabled, cooling down or already queued are
	/// skipped.
	/// </summary>
	protected void EvaluatePowersRegular(int numQueuePoints)
	{
        int[] whichPower = { 0, 1, 2, 3 };

        if (self.behavior != null && self.behavior.reverseAbilityPriority)
        {
            whichPower = new int[] { 3, 2, 1, 0 };

        }

        for (int i = 0; i < whichPower.Length; i++)
        {
            int j = whichPower[i];

            if (j >= self.powers.Length)
                continue;

            ability k = self.powers[j];

            if (k == null)
                continue;

            if (!k.enabled)
                continue;

            if (self.cooldowns[j] > 0)
                continue;

            if (k.queued)
                continue;

            // is following investigation target
            // account for investigation

            if (self.Investigating() && self.aggroTarget == null)
            {
                if (aiTools.CloseEnoughToInvestigationTarget(self, numQueuePoints))
                {
                    k.AIEvaluate(numQueuePoints);
                }
            }
            else
            k.AIEvaluate(numQueuePoints);
        }
    }

	/// <summary>
	/// Runs this AI's own hook first, then passes the object to the unit's behavior if there is
	/// one.
	/// </summary>
	public void ImportantObject(GameObject g)
	{
        _ImportantObject(g);
        if (self.behavior != null)
            self.behavior.ImportantObject(g);
	}
    protected virtual void _ImportantObject(GameObject g)
    {

    }
}
