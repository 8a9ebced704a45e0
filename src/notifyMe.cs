using UnityEngine;

/// <summary>
/// Base of objects that hear of the battle's phase changes and deaths: once reported to
/// manager.ReportNotifier, the manager calls PlanningPhase, ActingPhase and ReportDead.
/// </summary>
public class notifyMe : MonoBehaviour
{
	void Start()
	{
		if (manager.inst != null)
		{
			manager.inst.ReportNotifier(this);
		}
	}

	public virtual void PlanningPhase()
	{
	}

	public virtual void ActingPhase()
	{
	}

	public virtual void ReportDead(unit dead, unit killer)
	{
	}
}
