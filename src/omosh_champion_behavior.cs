/*
 * Boss behaviour that blocks all damage, playing a block animation, unless it is stunned or
 * vulnerable. Each acting phase it waits for a leap, then for the landing or the leap's end, and
 * shows a stunned animation. Once the power ends it stuns itself and stays vulnerable until the
 * next planning phase.
 */
using System.Collections;

public class omosh_champion_behavior : unitBehavior
{
	private bool vulnerable;

	protected override void _StartUp()
	{
		vulnerable = false;
	}

	protected override void _StartActingPhase()
	{
	}

	protected override IEnumerator _ActRtn()
	{
		vulnerable = false;
		while (true)
		{
			yield return 1;
			if (parent.usingPower != null && parent.usingPower is leap)
			{
				break;
			}
		}
		bool lastKnockedUp = parent.status.knockedUp;
		while (parent.usingPower != null)
		{
			yield return 1;
			// A landing shows as knockedUp turning from true to false.
			if (lastKnockedUp && !parent.status.knockedUp)
			{
				break;
			}
			lastKnockedUp = parent.status.knockedUp;
		}
		parent.TrySetAnimation("stunned", true);
		while (parent.usingPower != null)
		{
			yield return 1;
		}
		// Deals zero damage carrying a stun action.
		parent.Damage(this, 0, HitActions.MakeStun(1), parent);
		vulnerable = true;
	}

	protected override unit.DamageReturn _OnDamage(ref int dmg, unit attacker)
	{
		if (vulnerable || parent.Stunned())
		{
			return unit.DamageReturn.damaged;
		}
		parent.TrySetAnimation("block", false);
		return unit.DamageReturn.deflected;
	}

	protected override void _StartPlanningPhase()
	{
		parent.TryStopAnimation();
		vulnerable = false;
	}
}
