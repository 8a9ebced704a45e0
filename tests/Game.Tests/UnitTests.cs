using UnityEngine;
using Xunit;

public class UnitTests
{
	internal static unit Spawn(string name, int team, Vector2 pos)
	{
		var go = new GameObject(name);
		go.transform.position = pos;
		// The drawer draws from art that isn't here: its own updates stay off.
		go.AddComponent<unitDrawer>().enabled = false;
		unit u = go.AddComponent<unit>();
		u.repMan = new man { _vitality = 20 };
		u.team = team;
		return u;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) StandIn.Frame();
	}

	// Frames until the manager is in the given state (at most max); returns how many ran.
	static int FramesTo(int state, int max)
	{
		int n = 0;
		while (manager.GetCurrentState() != state && n < max) { StandIn.Frame(); n++; }
		return n;
	}

	static void Execute()
	{
		manager.PressPhaseButton();
		Assert.InRange(FramesTo(transition.ACTION_PHASE, 5), 1, 5);
	}

	[Fact]
	public void AHitWoundsAndAFatalOneKillsAndIsReportedToTheBattle()
	{
		BattleTests.StartBattle();
		unit a = Spawn("knight", 0, new Vector2(0, 0));
		unit b = Spawn("bandit", 1, new Vector2(40, 0));
		FramesTo(transition.PLANNING_PHASE, 30);
		int full = b.health;
		int alive = manager.unitsAlive;
		Assert.True(full > 3);
		Assert.Equal(2, alive);

		Assert.Equal(unit.DamageReturn.damaged, b.Damage(a, 3, a));
		Assert.Equal(full - 3, b.health);
		Assert.False(b.Dead());

		Assert.Equal(unit.DamageReturn.killed, b.Damage(a, full, a));
		Assert.True(b.Dead());
		Assert.False(b.gameObject.activeSelf);
		Assert.False(manager.alive[b.battleID]);
		Assert.Equal(alive - 1, manager.unitsAlive);
		Assert.True(unit.allyExp > 0);

		Assert.Equal(unit.DamageReturn.immune, b.Damage(a, 3, a));
		Assert.Equal(0, b.health);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AnAdvanceStanceInUseDeflectsNearHitsAlongItsSpearButNotFromBehindUnblockableOrFarOnes()
	{
		BattleTests.StartBattle();
		unit a = Spawn("knight", 0, new Vector2(0, 0));
		unit b = Spawn("spearman", 1, new Vector2(5, 0));
		unit behind = Spawn("knight", 0, new Vector2(10, 0));
		unit far = Spawn("archer", 0, new Vector2(60, 0));
		FramesTo(transition.PLANNING_PHASE, 30);
		var adv = new advance();
		adv.StartUp(b);
		adv.direction = a.truePos - b.truePos;
		b.usingPower = adv;
		int full = b.health;

		Assert.Equal(unit.DamageReturn.deflected, b.Damage(a, 3, a));
		Assert.Equal(full, b.health);
		Assert.Equal(unit.DamageReturn.damaged, b.Damage(behind, 1, behind));
		Assert.Equal(full - 1, b.health);
		Assert.Equal(unit.DamageReturn.damaged, b.Damage(far, 3, far));
		Assert.Equal(full - 4, b.health);
		Assert.Equal(unit.DamageReturn.damaged, b.Damage(a, 3, a, unblockable: true));
		Assert.Equal(full - 7, b.health);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void APlannedPathIsWalkedAtMoveSpeedInTheActingPhase()
	{
		BattleTests.StartBattle();
		unit u = Spawn("knight", 0, new Vector2(10, 10));
		Assert.InRange(FramesTo(transition.PLANNING_PHASE, 30), 1, 29);
		Vector2 home = u.truePos;
		Vector2 target = home + new Vector2(2f * u.moveSpeed, 0);

		u.PathfindBlipsAllAtOnce(target, false);
		Assert.Equal(target, u.truePos);
		Execute();

		// One second into the turn it is a second's walk from home, and it arrives in two.
		Frames(60);
		Assert.InRange(u.truePos.x - home.x, u.moveSpeed - 2f, u.moveSpeed + 2f);
		Assert.Equal(home.y, u.truePos.y);
		int n = 60;
		while (u.StillMoving() && n < 600) { StandIn.Frame(); n++; }
		Assert.InRange(n, 117, 123);
		Assert.Equal(target, u.truePos);
		Assert.Equal(target, (Vector2)u.transform.position);

		// With nothing moving the turn ends soon, and the next one starts from where it stopped.
		Assert.InRange(FramesTo(transition.PLANNING_PHASE, 120), 1, 40);
		Assert.Equal(target, u.GetHome());
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AStunningHitStopsTheWalkAndCostsTheNextTurn()
	{
		BattleTests.StartBattle();
		unit u = Spawn("knight", 0, new Vector2(0, 0));
		unit trap = Spawn("trapper", 1, new Vector2(0, 200));
		FramesTo(transition.PLANNING_PHASE, 30);
		Vector2 target = new Vector2(2f * u.moveSpeed, 0);
		u.PathfindBlipsAllAtOnce(target, false);
		Execute();

		Frames(60);
		u.Damage(trap, 1, HitActions.MakeStun(1), trap);
		Vector2 stopped = u.truePos;
		Assert.True(stopped.x < target.x);

		// It stops at once, and the turn ends as soon as nothing else moves.
		Assert.InRange(FramesTo(transition.PLANNING_PHASE, 900), 1, 40);
		Assert.Equal(stopped, u.truePos);

		// The stunned turn: no path can be laid, and the unit stays put.
		Assert.True(u.Stunned());
		u.PathfindBlipsAllAtOnce(target, false);
		Assert.Equal(0, u.queuePoints);
		Execute();
		Assert.InRange(FramesTo(transition.PLANNING_PHASE, 900), 1, 100);
		Assert.Equal(stopped, u.truePos);

		// The turn after, it walks again.
		Assert.False(u.Stunned());
		u.PathfindBlipsAllAtOnce(target, false);
		Execute();
		FramesTo(transition.PLANNING_PHASE, 900);
		Assert.Equal(target, u.truePos);
		Assert.Empty(StandIn.errors);
	}
}
