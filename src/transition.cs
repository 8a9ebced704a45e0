global using BState = transition;
global using GS = transition;
global using TurnState = transition;
global using GameState = transition;
global using combatState = transition;
global using phase = transition;
using UnityEngine;

/// <summary>
/// The battle's states as manager.currentState holds them, under each name the battle code gives
/// them, and the screen's transition into a phase. 2 is a battle won or lost (and, for
/// TransitionTo, a replayed turn).
/// </summary>
public class transition
{
	/// <summary>The player plans the turn.</summary>
	public const int PLANNING_PHASE = 0, planning = 0, PLANNING = 0, Planning = 0, PLAN = 0, Player = 0, select = 0, drag = 0, StartPlanningState = 0;

	/// <summary>The planned moves are carried out.</summary>
	public const int ACTION_PHASE = 1, action = 1, acting = 1, EXECUTE = 1, InMove = 1, executing = 1, ENEMY_TURN = 1, StartState = 1;

	/// <summary>No phase yet: the manager starts planning from here.</summary>
	public const int Plan = 3;

	/// <summary>Held by a script: no phase begins.</summary>
	public const int Summary = 4;

	/// <summary>
	/// The screen's transition into a phase; nothing is drawn here.
	/// </summary>
	public static void TransitionTo(int state)
	{
	}
}
