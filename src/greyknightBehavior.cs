/*
 * AI for a unit that enables one of three powers per turn, cycling through them. After
 * ImportantObject reports its axe dropped, it walks back to pick it up. Without the axe it moves
 * at a blended speed, and its footstep smoke and sounds are smaller and faster-paced.
 */
using System;
using UnityEngine;

public class greyknightBehavior : unitBehavior
{
	public Transform axe;

	private bool goingToPickUp;

	private bool newTurn;

	private bool hasAxe = true;

	private UnityEngine.Vector2 prevPos;

	/// <summary>
	/// The index of the single power enabled at evaluation; it starts at 1.
	/// </summary>
	private int abi = 1;

	private float st = 0.2f;

	private float at = 0.4f;

	protected override void _StartUp()
	{
		code = "greyknight";
		hasAxe = true;
		prevPos = parent.truePos;
	}

	protected override bool _Evaluate()
	{
		prevPos = parent.truePos;
		for (int i = 0; i < 3; i++)
		{
			if (i == abi)
			{
				parent.powers[i].enabled = true;
			}
			else
			{
				parent.powers[i].enabled = false;
			}
		}
		// Lets _ActUpdate advance abi once, on the first frame a power is in use.
		newTurn = true;
		if (hasAxe)
		{
			return false;
		}
		if (axe != null)
		{
			// Set after the enable loop, so it only affects later evaluations.
			abi = 0;
			parent.PathfindBlipsAllAtOnce(axe.position, false, false, null);
			goingToPickUp = true;
			return true;
		}
		return false;
	}

	public override void ImportantObject(GameObject g)
	{
		axe = g.transform;
		hasAxe = false;
		goingToPickUp = false;
	}

	protected override void _ActUpdate()
	{
		if (newTurn && parent.usingPower != null)
		{
			abi++;
			newTurn = false;
			// Wraps the cycle 0, 1, 2, 0.
			if (abi >= 3)
			{
				abi = 0;
			}
		}
		parent.mobStats.hasWeapon = hasAxe;
		// Pickup needs the unit within 24 units of the axe with no power running.
		if (goingToPickUp && ((Vector2)axe.position - (Vector2)parent.transform.position).magnitude < 24f && parent.usingPower == null)
		{
			hasAxe = true;
			abi = 1;
			UnityEngine.Object.Destroy(axe.gameObject);
			parent.powers[0].enabled = true;
			parent.powers[1].enabled = true;
			parent.powers[2].enabled = true;
			goingToPickUp = false;
			soundPlayer.PlaySound(26);
		}
		if (!hasAxe)
		{
			// A speed of 60 gives (120 + 120) / 3 = 80.
			parent.moveSpeed = (parent.mobStats.speed * 2f + 120f) / 3f;
			// The timers only run on frames the unit has moved: smoke spawns every 0.2 s within 2
			// units, and the step sound plays every 0.3 s.
			if (prevPos != parent.truePos && parent.status.CanMove())
			{
				st -= unit.fdt();
				at -= unit.fdt();
				if (st < 0f)
				{
					st = 0.2f;
					GameObject smoke = UnityEngine.Object.Instantiate(abilityPrefabs.inst.kickSmoke);
					smoke.transform.position = tools.RoundVector(parent.truePos + UnityEngine.Random.insideUnitCircle * 2f, 0.01f * parent.truePos.y);
				}
				if (at < 0f)
				{
					at = 0.3f;
					soundPlayer.PlaySound(39);
				}
			}
		}
		else if (prevPos != parent.truePos && parent.status.CanMove())
		{
			st -= unit.fdt();
			at -= unit.fdt();
			if (st < 0f)
			{
				st = 0.2f;
				GameObject smoke = UnityEngine.Object.Instantiate(abilityPrefabs.inst.kickSmoke);
				smoke.transform.position = tools.RoundVector(parent.truePos + UnityEngine.Random.insideUnitCircle * 8f, 0.01f * parent.truePos.y);
			}
			if (at < 0f)
			{
				// With the axe, smoke spreads within 8 units and the sound repeats every 0.4 s.
				at = 0.4f;
				soundPlayer.PlaySound(39);
			}
		}
		prevPos = parent.truePos;
	}
}
