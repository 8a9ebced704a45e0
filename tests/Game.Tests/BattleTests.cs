using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests
{
	class countingUpdater : updateMe
	{
		public int plans, acts, ticks;
		public override void PlanningPhase() { plans++; }
		public override void ActingPhase() { acts++; }
		public override void DoFixedUpdate() { ticks++; }
	}

	// A battle scene: the player's team, the sound player and the manager that drives the phases.
	// player.Awake needs the player's own prefabs, so the player sits on an inactive holder
	// (player.inst set as Awake would).
	internal static void StartBattle()
	{
		StandIn.Reset();
		manager.inst = null;
		player.inst = null;
		winner.inst = null;
		soundPlayer.inst = null;
		Pathfinder.inst = null;
		Gridmap.inst = null;
		manager.stillActing = manager.preventTurnEnd = manager.STAYONNOPHASE = manager.totalPause = false;
		fgm.cutscene = loadingScreen.isLoading = false;
		loadingScreen.done = true;
		unit.timeScale = 1f;
		unit.GlobalDamageCheckers.Clear();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("tbattle").FullName);
		// The manager runs here without the battle's UI, which reads the level's camera, map and save.
		StandIn.Prefab("TOTALUI", null);

		var holder = new GameObject("holder");
		holder.SetActive(false);
		player.inst = holder.AddComponent<player>();
		winner.inst = holder.AddComponent<winner>();

		var sound = new GameObject("sound");
		sound.SetActive(false);
		sound.AddComponent<AudioSource>();
		sound.AddComponent<soundPlayer>().sounds = new AudioClip[0];
		sound.SetActive(true);

		manager m = new GameObject("manager").AddComponent<manager>();
		m.canWin = false;
		m.canLose = false;
		m.noTransitionSound = true;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) StandIn.Frame();
	}

	// Frames run until planning is back (at most max).
	static int FramesToPlanning(int max)
	{
		int n = 0;
		while (manager.GetCurrentState() != transition.PLANNING_PHASE && n < max) { StandIn.Frame(); n++; }
		return n;
	}

	static void Execute()
	{
		manager.PressPhaseButton();
		Frames(3);
		Assert.Equal(transition.ACTION_PHASE, manager.GetCurrentState());
	}

	// A battle scene's Gridmap (scanned from layer 10's colliders on Awake) with its Pathfinder,
	// over 80 by 80 from the origin, and a wall of the given size at (40, 40).
	static Pathfinder MapWithWall(Vector2 wallSize)
	{
		var wall = new GameObject("wall");
		wall.layer = 10;
		wall.transform.position = new Vector3(40, 40, 0);
		wall.AddComponent<BoxCollider2D>().size = wallSize;

		var map = new GameObject("Gridmap");
		map.SetActive(false);
		Gridmap gm = map.AddComponent<Gridmap>();
		gm.autoStart = true;
		gm.createFromScan = true;
		gm.scanWidth = 80;
		gm.scanHeight = 80;
		gm.scanMask = 1 << 10;
		Pathfinder pf = map.AddComponent<Pathfinder>();
		pf.currentGrid = gm;
		map.SetActive(true);
		return pf;
	}

	static void AssertClear(Gridmap gm, Vector2[] points)
	{
		foreach (Vector2 p in points) Assert.False(gm.ClosestGrid(p).blocked, "waypoint in a blocked cell: " + p);
	}

	[Fact]
	public void ManagerPlansThenActsWithItsUpdatersAndReturnsToPlanning()
	{
		StartBattle();
		var u = new GameObject("updater").AddComponent<countingUpdater>();

		Frames(20);
		Assert.Equal(transition.PLANNING_PHASE, manager.GetCurrentState());
		Assert.Equal(1, u.plans);
		Assert.Equal(0, u.acts);
		Assert.True(u.ticks > 0);

		Execute();
		Assert.Equal(1, u.acts);
		Assert.Equal(1, manager.TurnNumber());

		// Nothing moves, so the turn's wait is cut to 1.4 s.
		int n = FramesToPlanning(600);
		Assert.InRange(n, 70, 100);
		Assert.Equal(2, u.plans);
		Assert.Equal(1, u.acts);
		Assert.Equal(1, manager.TurnNumber());
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void PathfinderFindsAWayRoundAWall()
	{
		StartBattle();
		Pathfinder pf = MapWithWall(new Vector2(4, 28));
		Assert.True(pf.currentGrid.ClosestGrid(new Vector2(40, 40)).blocked);

		Vector2[] path = pf.GetVectorArray(new Vector2(16, 40), new Vector2(64, 40));

		Assert.Equal(new Vector2(64, 40), path[path.Length - 1]);
		AssertClear(pf.currentGrid, path);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void WithTheGoalWalledOffThePathStopsAtTheWallAndOffTheMapThereIsNone()
	{
		StartBattle();
		Pathfinder pf = MapWithWall(new Vector2(4, 400));

		Vector2[] path = pf.GetVectorArray(new Vector2(16, 40), new Vector2(64, 40));
		Assert.Equal(new Vector2(32, 40), path[path.Length - 1]);
		AssertClear(pf.currentGrid, path);

		Assert.Null(pf.GetVectorArray(new Vector2(16, 40), new Vector2(400, 40)));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void TheTurnLastsWhileAUnitWalksRoundTheWall()
	{
		StartBattle();
		MapWithWall(new Vector2(4, 28));
		var go = new GameObject("knight");
		go.transform.position = new Vector3(16, 40, 0);
		unit k = go.AddComponent<unit>();
		Frames(20);

		k.PathfindBlipsAllAtOnce(new Vector2(64, 40));
		Execute();
		int n = 0;
		while (k.StillMoving() && n < 600)
		{
			Assert.Equal(transition.ACTION_PHASE, manager.GetCurrentState());
			Assert.False(Pathfinder.inst.currentGrid.ClosestGrid(k.truePos).blocked);
			StandIn.Frame();
			n++;
		}
		Assert.True(n > 120);
		Assert.Equal(new Vector2(64, 40), k.truePos);
		Assert.InRange(FramesToPlanning(100), 1, 40);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AnUpdaterStillActingHoldsTheTurnButEightSecondsEndIt()
	{
		StartBattle();
		airshipMover ship = new GameObject("airship").AddComponent<airshipMover>();
		Frames(20);

		// Lands 40 units on, well within the 8 seconds: planning follows half a second after.
		ship.GoTo(new Vector3(40, 0, 160));
		Execute();
		int n = 0;
		while (ship.moving && n < 600) { Assert.Equal(transition.ACTION_PHASE, manager.GetCurrentState()); StandIn.Frame(); n++; }
		Assert.InRange(n, 90, 400);
		Assert.InRange(FramesToPlanning(100), 25, 40);

		// Flying far off, it would hold the turn for ever: at 8 s planning comes regardless.
		ship.GoTo(new Vector3(100000, 0, 160));
		Execute();
		Frames(470);
		Assert.Equal(transition.ACTION_PHASE, manager.GetCurrentState());
		Assert.InRange(FramesToPlanning(30), 1, 20);
		Assert.True(ship.moving);
		Assert.Equal(2, manager.TurnNumber());
		Assert.Empty(StandIn.errors);
	}
}
