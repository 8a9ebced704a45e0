using UnityEngine;

/// <summary>
/// What a hit does to the unit it lands on besides its damage.
/// </summary>
public static class HitActions
{
	/// <summary>
	/// Handed to unit.Damage, which applies it to the unit it hurts.
	/// </summary>
	public class Action
	{
		public int stun;

		/// <summary>
		/// Stuns the target for stun turns; a longer stun already on it is kept.
		/// </summary>
		public void Apply(unit target)
		{
			if (target.stun_turns < stun)
			{
				target.stun_turns = stun;
			}
		}
	}

	public static Action MakeStun(int turns)
	{
		Action a = new Action();
		a.stun = turns;
		return a;
	}
}
