using System;
using System.IO;
using UnityEngine;
using Xunit;

// The enemy AI in battle: a MainSpawner spawns an enemy type whose prefab carries a gruntAI; in the planning phase
// the grunt spots the player's unit and plans its walk and attack, and the acting phase carries the plan out.
public class AITests : IDisposable
{
	readonly unit knight;
	readonly string dir = Directory.CreateTempSubdirectory("tai").FullName;

	public AITests()
	{
		StandIn.Reset();
		fgm.inst = null;
		manager.inst = null;
		player.inst = null;
		winner.inst = null;
		soundPlayer.inst = null;
		abilityPrefabs.inst = null;
		spriteRef.inst = null;
		jobNames.inst = null;
		Pathfinder.inst = null;
		Gridmap.inst = null;
		loadingScreen.inst = null;
		manager.stillActing = manager.preventTurnEnd = manager.STAYONNOPHASE = manager.totalPause = false;
		fgm.cutscene = loadingScreen.isLoading = false;
		loadingScreen.done = true;
		unit.timeScale = 1f;
		unit.GlobalDamageCheckers.Clear();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);

		// The start's prefabs (the grunts' looks, the swordsman with his lunge and grunt AI), and an elite swordsman
		// who spots from farther.
		Host.Scenes.RegisterPrefabs();
		StandIn.Prefab("Enemies/Elite Swordsman", go => Enemy(go, EnemyType.Elite_Swordsman, "stab", "lunge").overrideAggroDist = 250);
		tools.CreateFromResources("fgm");

		// The battle scene, the player's knight and the manager.
		BattleScene();
		knight = new UnitToSpawn(new man { name = "Knight", _vitality = 20 }) { position = new Vector3(40, 48, 0) }.Spawn();
		Manager();
	}

	// A battle scene's objects before its units: its camera, the map's info, the loading screen kept from the title,
	// and the map's grid (320 by 96, scanned from the obstacles) with its pathfinder.
	internal static void BattleScene()
	{
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<camScript>();
		new GameObject("Map Info").AddComponent<mapInfo>().skipPreparation = true;
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
		var map = new GameObject("Gridmap");
		map.SetActive(false);
		Gridmap gm = map.AddComponent<Gridmap>();
		gm.autoStart = gm.createFromScan = true;
		gm.scanWidth = 320;
		gm.scanHeight = 96;
		gm.scanMask = LayerMask.GetMask("obstacle");
		map.AddComponent<Pathfinder>().currentGrid = gm;
		map.SetActive(true);
	}

	// The scene's manager, which neither wins nor loses on its own.
	internal static void Manager()
	{
		manager m = new GameObject("manager").AddComponent<manager>();
		m.canWin = m.canLose = false;
		m.noTransitionSound = true;
	}

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	static gruntAI Enemy(GameObject go, EnemyType type, params string[] abilities)
	{
		var info = go.AddComponent<EnemyTypeInfo>();
		info.myType = type;
		info.vit = 10;
		info.str = 4;
		info.rng = 2;
		info.abilities = abilities;
		info.mobName = info.behavior = "";
		return go.AddComponent<gruntAI>();
	}

	internal static unit Spawn(EnemyType type, Vector2 at)
	{
		var go = new GameObject("spawner");
		go.SetActive(false);
		go.transform.position = at;
		var spawner = go.AddComponent<MainSpawner>();
		spawner.enemyType = type;
		spawner.items = new string[0];
		go.SetActive(true);
		StandIn.Frame();
		return spawner.Spawned();
	}

	// Frames until the planning phase has begun and every AI has laid its plan.
	internal static void Plan()
	{
		for (int n = 0; n < 900 && (manager.GetCurrentState() != transition.PLANNING_PHASE || manager.inst.waitingForAIs); n++) StandIn.Frame();
		Assert.Equal(transition.PLANNING_PHASE, manager.GetCurrentState());
		Assert.False(manager.inst.waitingForAIs);
	}

	// Executes the turn; true if the knight was hit while the grunt was using the given ability.
	bool ActStruck(unit grunt, ability a)
	{
		manager.PressPhaseButton();
		for (int n = 0; n < 10 && manager.GetCurrentState() != transition.ACTION_PHASE; n++) StandIn.Frame();
		Assert.Equal(transition.ACTION_PHASE, manager.GetCurrentState());
		bool struck = false;
		for (int n = 0; n < 900 && manager.GetCurrentState() == transition.ACTION_PHASE; n++)
		{
			int hp = knight.health;
			StandIn.Frame();
			struck |= knight.health < hp && grunt.usingPower == a;
		}
		return struck;
	}

	[Fact]
	public void AGruntClosesOnTheKnightItSeesAndItsAutoLungeStrikesWhenHeComesIntoReach()
	{
		unit grunt = Spawn(EnemyType.Swordsman, new Vector2(160, 48));
		Plan();
		Assert.IsType<gruntAI>(grunt.currentAI);
		Assert.Same(knight, grunt.aggroTarget);
		ability lunge = grunt.powers[0];
		Assert.Equal(new[] { lunge }, grunt.AbilitiesPlanned());
		Assert.Same(lunge, grunt.queue[0].power);
		Assert.Equal(ability.FiringMode.Auto, lunge.fMode);
		Assert.InRange((grunt.LastQueuePoint().position - knight.GetHome()).magnitude, 0f, 40f);

		int full = knight.health;
		Assert.True(ActStruck(grunt, lunge));
		Assert.True(knight.health < full);
		Assert.InRange((grunt.truePos - knight.truePos).magnitude, 0f, 60f);
		Assert.Empty(StandIn.errors);
	}

	// With its stab cooling, a grunt weighs its scatterblast at each point and fires the cone at the knight once he is
	// within its short range.
	[Fact]
	public void WithItsStabCoolingTheGruntFiresItsScatterblastAtTheKnight()
	{
		StandIn.Prefab("Enemies/Thug", go => Enemy(go, EnemyType.Thug, "stab", "scatterblast").overrideAggroDist = 250);
		unit thug = Spawn(EnemyType.Thug, new Vector2(240, 48));
		Plan();
		ability stab = thug.powers[0], scatter = thug.powers[1];
		Assert.Equal(new[] { stab }, thug.AbilitiesPlanned());
		ActStruck(thug, stab);

		Plan();
		Assert.Equal(new[] { scatter }, thug.AbilitiesPlanned());
		Assert.True(ActStruck(thug, scatter));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void WithItsStabCoolingTheGruntWeighsItsLungeAtEachPointAndStopsWhereTheKnightIsInReach()
	{
		unit elite = Spawn(EnemyType.Elite_Swordsman, new Vector2(240, 48));
		Plan();
		ability stab = elite.powers[0], lunge = elite.powers[1];
		// The first turn it plans its stab and walks toward him, still out of reach.
		Assert.Equal(new[] { stab }, elite.AbilitiesPlanned());
		Assert.False(ActStruck(elite, stab));

		Plan();
		Assert.True(elite.cooldowns[0] > 0);
		Assert.Equal(new[] { lunge }, elite.AbilitiesPlanned());
		Assert.Same(lunge, elite.LastQueuePoint().power);
		Assert.Equal(0f, elite.spendingLeft);
		Vector2 home = knight.GetHome();
		Assert.True((elite.LastQueuePoint().position - home).magnitude < lunge.range);
		for (int i = 1; i < elite.queuePoints; i++) Assert.True((elite.queue[i].position - home).magnitude >= lunge.range);
		Assert.True(elite.queuePoints > 2);

		Assert.True(ActStruck(elite, lunge));
		Assert.Empty(StandIn.errors);
	}
}
