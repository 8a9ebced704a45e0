/*
 * Base class for unit AI: public entry points call protected virtual hooks, which subclasses
 * override. StartActingPhase creates the acting coroutine, and each ActUpdate runs _ActUpdate and
 * then advances that coroutine one step. A yield in _ActRtn therefore waits one update, whatever
 * value it yields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class unitBehavior
{
	public string code = string.Empty;

	public unit parent;

	public bool reverseAbilityPriority;

	public bool dodgeCannons;

	private IEnumerator actRtn;

	public bool currentlyOverridingMovement;

	/// <summary>
	/// Builds a behaviour from a type name by reflection. An unknown name is logged and null is
	/// returned, and the type needs a public parameterless constructor.
	/// </summary>
	public static unitBehavior GetBehavior(string s)
	{
		Type type = Type.GetType(s);
		if (type == null)
		{
			Debug.Log(s);
			return null;
		}
		unitBehavior unitBehavior = (unitBehavior)Activator.CreateInstance(type);
		return unitBehavior;
	}

	public void StartUp()
	{
		_StartUp();
	}

	protected virtual void _StartUp()
	{
	}

	public bool Evaluate()
	{
		return _Evaluate();
	}

	protected virtual bool _Evaluate()
	{
		return false;
	}

	public void StartActingPhase()
	{
		_StartActingPhase();
		actRtn = _ActRtn();
	}

	protected virtual void _StartActingPhase()
	{
	}

	public void StartPlanningPhase()
	{
		_StartPlanningPhase();
	}

	protected virtual void _StartPlanningPhase()
	{
	}

	public void ActUpdate()
	{
		_ActUpdate();
		if (actRtn != null && !actRtn.MoveNext())
		{
			// Dropped once finished, so later updates skip it.
			actRtn = null;
		}
	}

	protected virtual void _ActUpdate()
	{
	}

	protected virtual IEnumerator _ActRtn()
	{
		yield break;
	}

	public virtual void ImportantObject(GameObject g)
	{
	}

	public virtual void CannonHit()
	{
	}

	/// <summary>
	/// dmg is passed by reference, so overrides may change the amount.
	/// </summary>
	public unit.DamageReturn OnDamage(ref int dmg, unit attacker)
	{
		return _OnDamage(ref dmg, attacker);
	}

	protected virtual unit.DamageReturn _OnDamage(ref int dmg, unit attacker)
	{
		return unit.DamageReturn.damaged;
	}
}
