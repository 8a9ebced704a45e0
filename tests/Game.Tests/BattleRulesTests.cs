/*
 * Tests of the game's battle rules, each driving the game through the StandIn frame loop. A test
 * builds a battle (BattleTests.StartBattle, then GameManager, which Battle joins in that order),
 * spawns or deploys units, advances frames to the planning phase, presses the phase button to act,
 * and checks the result. Game objects live in static instances that StandIn.Reset does not clear,
 * so GameManager nulls them before building fgm. Every test ends with
 * Assert.Empty(StandIn.errors), so an exception that game code threw inside the loop fails the
 * test even though the loop went on.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Rules of a battle as the game joins them: deployment, kills and silver, the won battle in the save, burning,
// the scene-load reset of the index, the move log and cover.
public class BattleRulesTests
{
	// The game manager with its save (Logan, level 5) and Arberine (level 10, 30 experience) joined to the party,
	// the loading screen kept from the title, and the main camera.
	static caravan GameManager()
	{
		// StandIn.Reset empties the scene but leaves these game statics alone, so they are cleared
		// here before the fgm below is created.
		fgm.inst = null;
		characterManager.inst = null;
		loadingScreen.inst = null;
		spawnAllies.followers = null;
		spawnAllies.followersUnits = null;
		unit.allyExp = 0;
		Host.Scenes.RegisterPrefabs();
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
		tools.CreateFromResources("fgm");
		// One frame runs Start on the new objects, so fgm has set itself up before its caravan is
		// read.
		StandIn.Frame();
		caravan c = fgm.GetCaravan();
		// Arberine's level 10 and 30 experience are what the won-battle test counts from: 30 + 44
		// = 74, short of the next level.
		c.AddPartyMember(new man { currentCharacter = flamChar.Arberine, level = 10, experience = 30 });
		return c;
	}

	static caravan Battle()
	{
		BattleTests.StartBattle();
		return GameManager();
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) StandIn.Frame();
	}

	static void ToPlanning()
	{
		// At the default frame of 1/60 s, 900 frames give the battle up to 15 seconds of game time
		// to reach planning; the assert fails if it has not.
		for (int n = 0; n < 900 && manager.GetCurrentState() != transition.PLANNING_PHASE; n++) StandIn.Frame();
		Assert.Equal(transition.PLANNING_PHASE, manager.GetCurrentState());
	}

	static void Execute()
	{
		// The switch to the acting phase gets three frames; the assert fails if it takes longer.
		manager.PressPhaseButton();
		Frames(3);
		Assert.Equal(transition.ACTION_PHASE, manager.GetCurrentState());
	}

	// As spawnAllies.SpawnDraft deploys a drafted member: into its marker's unit, still inactive, which is then
	// switched on.
	static unit Deploy(partyMember pm, Vector2 at)
	{
		// The marker stays inactive while its components are added and filled by SpawnPartyMember,
		// and is switched on only at the end.
		var marker = new GameObject("toSpawnTo");
		marker.SetActive(false);
		marker.AddComponent<unitDrawer>().enabled = false;
		unit u = alliesPresent.SpawnPartyMember(pm, at, false, false, marker.AddComponent<unit>());
		marker.SetActive(true);
		return u;
	}

	static unit Enemy(string name, Vector2 at, int silver)
	{
		// The second argument is the team: 0 is the player's, 1 the enemies'.
		unit u = UnitTests.Spawn(name, 1, at);
		// The silver added here is what manager.silver sums when the player's team makes the kill.
		u.gameObject.AddComponent<EnemyTypeInfo>().silver = silver;
		return u;
	}

	static T Part<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	// The post-battle screen as the battle's UI holds it under its winner (a copy of the one in TOTALUI), and the UI
	// camera it scales to (its updates, which follow the main camera's camScript, stay off).
	static postBattleScreen PostBattleScreen()
	{
		var ui = new GameObject("uiCam");
		ui.SetActive(false);
		ui.AddComponent<Camera>();
		uiCam uc = ui.AddComponent<uiCam>();
		uc.deprec = false;
		ui.SetActive(true);
		uc.enabled = false;
		// GetComponentInChildren(true) finds the screen even on an inactive child; a copy is made
		// and activated, so the loaded asset stays as it was.
		GameObject held = Resources.Load<GameObject>("TOTALUI").GetComponentInChildren<postBattleScreen>(true).gameObject;
		GameObject screen = UnityEngine.Object.Instantiate(held);
		screen.SetActive(true);
		return screen.GetComponent<postBattleScreen>();
	}

	[Fact]
	public void DeployedMembersStandAtTheirMarkersWithTheirEquipment()
	{
		caravan c = Battle();
		partyMember logan = c.CallPartyMember(flamChar.Logan);
		partyMember arberine = c.CallPartyMember(flamChar.Arberine);
		logan.currentAccessory = (battleAccessory)getBattleEquipable.GetBattleEquipable("hikingboots");
		// The speed is read before deploying. The boots add 1 on the unit's man, and moveSpeed is
		// 20 + 4 × speed; e.g. a bare speed of 3 gives 4 and 36.
		int bareSpeed = logan.speed;

		unit a = Deploy(logan, new Vector2(40, 40));
		unit b = Deploy(arberine, new Vector2(56, 40));
		// One frame, so the deployed units run Start before they are checked.
		StandIn.Frame();

		Assert.Equal(new Vector2(40, 40), a.GetHome());
		Assert.Equal(new Vector2(56, 40), b.truePos);
		Assert.Equal(2, manager.unitsAlive);
		Assert.IsType<hikingboots>(a.currentAccessory);
		Assert.Equal(bareSpeed + 1, a.repMan.speed);
		Assert.Equal(20f + 4f * (bareSpeed + 1), a.moveSpeed);
		Assert.Null(b.currentAccessory);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void EnemiesKilledByThePlayersTeamCountAKillAndTheirSilverButNotOnesKilledByTheirOwn()
	{
		BattleTests.StartBattle();
		unit knight = UnitTests.Spawn("knight", 0, new Vector2(0, 0));
		unit bandit = Enemy("bandit", new Vector2(40, 0), 3);
		unit archer = Enemy("archer", new Vector2(80, 0), 5);
		unit traitor = Enemy("traitor", new Vector2(120, 0), 7);
		unit spearman = Enemy("spearman", new Vector2(160, 0), 9);
		ToPlanning();

		Assert.Equal(unit.DamageReturn.killed, bandit.Damage(knight, 1000, knight));
		Assert.Equal(unit.DamageReturn.killed, archer.Damage(knight, 1000, knight));
		// The traitor is killed by the spearman, also of team 1, so its 7 silver and its kill are
		// not counted.
		Assert.Equal(unit.DamageReturn.killed, traitor.Damage(spearman, 1000, spearman));

		Assert.Equal(2, manager.inst.kills);
		// 3 from the bandit plus 5 from the archer; the traitor's 7 is left out.
		Assert.Equal(8, manager.inst.silver);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AWonBattlesLevelsExperienceAndStatsGoIntoTheSavesParty()
	{
		caravan c = Battle();
		partyMember logan = c.CallPartyMember(flamChar.Logan);
		partyMember arberine = c.CallPartyMember(flamChar.Arberine);
		logan.currentAccessory = (battleAccessory)getBattleEquipable.GetBattleEquipable("hikingboots");
		arberine.currentAccessory = (battleAccessory)getBattleEquipable.GetBattleEquipable("dancingshoes");
		unit a = Deploy(logan, new Vector2(40, 40));
		// A character's spawner brings the party member too.
		unit b = alliesPresent.SpawnAlly(flamChar.Arberine, new Vector2(56, 40), 1, false, false);
		// Both deployed units and their men are listed as the level's followers, the party whose
		// results the won battle writes back.
		spawnAllies.followersUnits = new List<unit> { a, b };
		spawnAllies.followers = new List<man> { a.repMan, b.repMan };
		unit bandit = Enemy("bandit", new Vector2(120, 40), 3);
		bandit.experienceOverride = 44;
		int silver = c.silver;
		ToPlanning();
		// The bandit is worth 44 experience to each ally: Logan needs 40 for level 6, Arberine 50 more for level 11.
		bandit.Damage(a, 1000, a);

		manager.inst.teamColors = new[] { Color.blue, Color.red, Color.white, Color.green };
		postBattleScreen screen = PostBattleScreen();
		screen.StartUp();
		// 600 frames (10 s) let the post-battle screen count up; the unit's man already shows
		// level 6 before the screen is closed.
		Frames(600);
		Assert.Equal(6, a.repMan.level);
		// Input reads the key during the next frame, so two frames are run for the press to reach
		// the screen.
		StandIn.KeyDown(KeyCode.Space);
		Frames(2);

		Assert.Equal(6, logan.level);
		// The 44 experience takes Logan past the 40 he needed for level 6, leaving 44 − 40 = 4.
		Assert.Equal(4, logan.experience);
		Assert.Equal(a.repMan.vitality, logan.vitality);
		// The saved speed lacks the boots' +1 that the unit's man carries.
		Assert.Equal(a.repMan.speed - 1, logan.speed);
		Assert.IsType<hikingboots>(logan.currentAccessory);
		Assert.Equal(10, arberine.level);
		Assert.Equal(74, arberine.experience);
		Assert.IsType<dancingshoes>(arberine.currentAccessory);
		// Only the bandit's 3 silver is added to the caravan.
		Assert.Equal(silver + 3, c.silver);
		Assert.Empty(StandIn.errors);
	}

	// A won battle on a level that listed no followers (none were deployed) goes straight on to the level its override
	// names.
	[Fact]
	public void AWonBattleWithNoFollowersGoesOnToTheLevelItsOverrideNames()
	{
		Battle();
		// An object with nextLevelOverride names the level the won battle loads next.
		new GameObject("Next Level").AddComponent<nextLevelOverride>().nextLevelString = "forestEdge";
		ToPlanning();
		PostBattleScreen().StartUp();
		Frames(600);
		Assert.Equal("forestEdge", SceneManager.GetActiveScene().name);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ABurningUnitRunsAboutInTheActingPhaseWithNothingPlanned()
	{
		BattleTests.StartBattle();
		// A manBurning prefab is registered under its Resources path before any unit is set
		// burning.
		StandIn.Prefab("manBurning", go => go.AddComponent<ParticleSystem>());
		unit a = UnitTests.Spawn("knight", 0, new Vector2(40, 40));
		unit b = UnitTests.Spawn("bandit", 1, new Vector2(200, 40));
		ToPlanning();
		int full = a.health;
		a.AttemptBurn();
		b.AttemptBurn();

		Execute();
		// 90 frames (1.5 s) into the acting phase, both burning units have moved from their spawn
		// points with nothing planned, and the knight has lost health.
		Frames(90);
		Assert.NotEqual(new Vector2(40, 40), a.truePos);
		Assert.NotEqual(new Vector2(200, 40), b.truePos);
		Assert.True(a.health < full);
		// Reaching planning again shows the burning turn still ends.
		ToPlanning();
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void UnitsTheSceneStartsWithStayIndexedAfterTheSceneLoadReset()
	{
		// This test builds its own start without StartBattle, so it resets the scene and these
		// statics itself.
		StandIn.Reset();
		manager.inst = null;
		player.inst = null;
		loadingScreen.isLoading = false;
		loadingScreen.done = true;
		GameManager();
		// The manager runs here without the battle's UI, as in BattleTests.StartBattle.
		StandIn.Prefab("TOTALUI", null);
		unit[] units = new unit[2];
		// The handler builds the level's camera, manager and two units while the scene loads,
		// after the index has been reset for the load.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
			manager m = new GameObject("manager").AddComponent<manager>();
			m.canWin = m.canLose = false;
			m.noTransitionSound = true;
			units[0] = UnitTests.Spawn("knight", 0, new Vector2(0, 0));
			units[1] = UnitTests.Spawn("bandit", 1, new Vector2(40, 0));
		};

		loadingScreen.LoadLevel(-1, "forestEdge", 0, false, true);
		Frames(120);

		Assert.Equal("forestEdge", SceneManager.GetActiveScene().name);
		Assert.Equal(2, gameStateIndex.Count());
		// Each unit's ID maps back to that same unit.
		foreach (unit u in units) Assert.Same(u, gameStateIndex.GetBehaviour(gameStateIndex.GetID(u.gameObject)));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void EachUnitThatStopsAtTheEndOfItsMovesIsLoggedWithThePointsItWalked()
	{
		BattleTests.StartBattle();
		unit a = UnitTests.Spawn("knight", 0, new Vector2(0, 0));
		unit b = UnitTests.Spawn("bandit", 1, new Vector2(0, 100));
		a.repMan.name = "Knight";
		b.repMan.name = "Bandit";
		ToPlanning();
		// The logger starts only once planning is reached; it writes Ann_forestEdge.flog under
		// ShowcaseLogs, as read at 941.
		ShowcaseMoveLogger.Initialize("Ann", "forestEdge");
		a.PathfindBlipsAllAtOnce(new Vector2(30, 0), false);
		b.PathfindBlipsAllAtOnce(new Vector2(30, 100), false);
		Execute();
		ToPlanning();
		ShowcaseMoveLogger.CloseUpAndSave();
		// Clearing the current logger keeps later tests from logging into it.
		ShowcaseMoveLogger.current = null;

		string file = Path.Combine(Application.persistentDataPath, "ShowcaseLogs", "Ann_forestEdge.flog");
		ShowcaseMissionLog log = ShowcaseMissionLog.FromJSON(new JSONObject(File.ReadAllText(file)));
		// One Execute makes one logged turn, with an order for each of the two units.
		List<ShowcaseTurnLog.LogUnitOrder> orders = Assert.Single(log.turns).orders;
		Assert.Equal(2, orders.Count);
		Assert.Equal("Knight", orders[0].unit_name);
		Assert.Equal(new Vector2(30, 0), orders[0].orders[orders[0].orders.Count - 1]);
		Assert.Equal(1, orders[1].team);
		Assert.Equal(new Vector2(30, 100), orders[1].orders[orders[1].orders.Count - 1]);
		Assert.Empty(StandIn.errors);
	}

	// A bush of the level's (a trigger on a static body) hides while the player's knight stands in it and shows
	// again when he walks out.
	[Fact]
	public void ACoverHidesWhileAUnitOfThePlayersTeamStandsInIt()
	{
		Battle();
		var bush = new GameObject("Bush");
		bush.transform.position = new Vector3(30, 0, 0);
		SpriteRenderer sprite = bush.AddComponent<SpriteRenderer>();
		// The 16 by 16 box at x 30 spans x 22 to 38: the knight stops inside it at (30, 0) and
		// outside it at (70, 0).
		bush.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
		bush.GetComponent<BoxCollider2D>().isTrigger = true;
		bush.AddComponent<Rigidbody2D>();
		bush.AddComponent<cover>();
		unit knight = new UnitToSpawn(new man { name = "Knight", _vitality = 20 }).Spawn();
		ToPlanning();
		Assert.True(sprite.enabled);

		knight.PathfindBlipsAllAtOnce(new Vector2(30, 0), false);
		Execute();
		ToPlanning();
		Assert.False(sprite.enabled);
		knight.PathfindBlipsAllAtOnce(new Vector2(70, 0), false);
		Execute();
		ToPlanning();
		Assert.True(sprite.enabled);
		Assert.Empty(StandIn.errors);
	}
}
