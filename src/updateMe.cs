using UnityEngine;

/// <summary>
/// Base of battle objects that step with the units: once reported to manager.ReportUpdater, the
/// manager calls DoFixedUpdate and DoLateUpdate on every battle tick and PlanningPhase and
/// ActingPhase at each phase change.
/// </summary>
public class updateMe : MonoBehaviour
{
	void Start()
	{
		OverrideStart();
	}

	/// <summary>
	/// Reports to the manager and runs DoStart. A subclass with its own Start, or a spawner that
	/// wants the object stepped from this frame on, calls it directly. Without a manager nothing
	/// steps the object.
	/// </summary>
	public void OverrideStart()
	{
		if (manager.inst != null)
		{
			manager.inst.ReportUpdater(this);
		}
		DoStart();
	}

	public virtual void DoStart()
	{
	}

	public virtual void DoFixedUpdate()
	{
	}

	public virtual void DoLateUpdate()
	{
	}

	public virtual void PlanningPhase()
	{
	}

	public virtual void ActingPhase()
	{
	}
}
