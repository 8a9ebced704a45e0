/*
 * Watches a 2D collider area and fires once when the number of living units of one side inside it
 * lies between min and max. When it fires, it switches listed objects on or off and runs routines.
 * CheckForTrigger runs only during planning or move execution, as its flags allow, and sets
 * willTrigger. Update sees that flag on the next frame and starts the Do coroutine. Every instance
 * registers in a static list during Awake, and PreventWin scans that list so a battle is not won
 * while a flagged trigger has not set triggered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleTrigger : MonoBehaviour
{
	public GameObject[] toActivate;

	public GameObject[] toDeactivate;

	public doRoutine[] routines;

	public bool runRoutinesConsecutively;

	public bool triggerDuringPlanning = true;

	/// <summary>
	/// When set, PreventWin reports true until triggered is set, which happens only after Do's
	/// routine loop ends.
	/// </summary>
	public bool preventVictoryUntilTriggered;

	private bool triggered;

	public bool triggerDuringExecution;

	/// <summary>
	/// Shared registry filled in Awake. Destroyed instances compare equal to null under Unity's
	/// equality and are skipped by PreventWin.
	/// </summary>
	private static List<BattleTrigger> allTriggers;

	public BattleTrigger.TriggerType triggerType;

	/// <summary>
	/// min and max are inclusive bounds on the counted units of the side chosen by triggerType.
	/// </summary>
	public int min;

	public int max;

	private Collider2D col;

	private bool willTrigger;

	public bool HasBeenTriggered()
	{
		return this.triggered;
	}

	/// <summary>
	/// Returns true as soon as any live registered trigger blocks victory. It returns false when no
	/// trigger has been registered yet.
	/// </summary>
	public static bool PreventWin()
	{
		if (BattleTrigger.allTriggers == null)
		{
			return false;
		}
		foreach (BattleTrigger trigger in BattleTrigger.allTriggers)
		{
			if (trigger == null)
			{
				continue;
			}
			if (trigger.preventVictoryUntilTriggered && !trigger.HasBeenTriggered())
			{
				return true;
			}
		}
		return false;
	}

	private void Awake()
	{
		this.col = base.GetComponent<Collider2D>();
		if (BattleTrigger.allTriggers == null)
		{
			BattleTrigger.allTriggers = new List<BattleTrigger>();
		}
		BattleTrigger.allTriggers.Add(this);
	}

	public void Trigger()
	{
		base.StartCoroutine(this.Do());
	}

	/// <summary>
	/// With runRoutinesConsecutively, each routine runs on this component and waits for the
	/// previous one, so triggered is set only after the last finishes. Otherwise all routines start
	/// at once on fgm.inst and triggered is set immediately.
	/// </summary>
	private IEnumerator Do()
	{
		foreach (GameObject target in this.toActivate)
		{
			target.SetActive(true);
		}
		foreach (GameObject target in this.toDeactivate)
		{
			target.SetActive(false);
		}
		foreach (doRoutine routine in this.routines)
		{
			if (this.runRoutinesConsecutively)
			{
				yield return base.StartCoroutine(routine.Do());
			}
			else
			{
				fgm.inst.StartCoroutine(routine.Do());
			}
		}
		this.triggered = true;
		yield break;
	}

	private void Update()
	{
		// A trigger fires once: it stops checking, while its Do coroutine runs on.
		if (this.willTrigger)
		{
			base.enabled = false;
			this.Trigger();
		}
		else if (!this.triggered)
		{
			this.CheckForTrigger();
		}
	}

	private void CheckForTrigger()
	{
		// Only Planning and InMove are considered, and each is further gated by its own flag.
		if (manager.GetCurrentState() != BState.Planning && manager.GetCurrentState() != BState.InMove)
		{
			return;
		}
		if (manager.GetCurrentState() == BState.Planning && !this.triggerDuringPlanning)
		{
			return;
		}
		if (manager.GetCurrentState() == BState.InMove && !this.triggerDuringExecution)
		{
			return;
		}
		int friendlies = 0;
		int enemies = 0;
		// A unit is counted only if it is active and its position lies inside col. Any team other
		// than the player's counts as an enemy.
		foreach (unit u in manager.AllUnits())
		{
			if (u == null || !u.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (!this.col.OverlapPoint(u.transform.position))
			{
				continue;
			}
			if (u.team == player.Team())
			{
				friendlies++;
			}
			else
			{
				enemies++;
			}
		}
		// Example: NumEnemies with min 1 and max 2 and three enemies inside does not fire; with
		// two enemies inside, willTrigger is set.
		TriggerType triggerType = this.triggerType;
		if (triggerType != TriggerType.NumFriendlies)
		{
			if (triggerType == TriggerType.NumEnemies)
			{
				if (enemies <= this.max && enemies >= this.min)
				{
					this.willTrigger = true;
				}
			}
		}
		else if (friendlies <= this.max && friendlies >= this.min)
		{
			this.willTrigger = true;
		}
	}

	[Serializable]
	public enum TriggerType
	{
		NumFriendlies,
		NumEnemies
	}
}
