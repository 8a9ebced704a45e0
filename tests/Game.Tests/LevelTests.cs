using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A level as its scene file holds it (the map's info, a wall, the battle's set-up with its placeholder camera, the
// manager, the party's spawn zone and unit spawners), played through the prefabs that the start registers.
public class LevelTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("tlevel").FullName;

	public LevelTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		manager.inst = null;
		player.inst = null;
		winner.inst = null;
		defeat.inst = null;
		soundPlayer.inst = null;
		abilityPrefabs.inst = null;
		spriteRef.inst = null;
		jobNames.inst = null;
		Pathfinder.inst = null;
		Gridmap.inst = null;
		loadingScreen.inst = null;
		mapInfo.inst = null;
		partyMenu.inst = null;
		partyMenu.enabled = false;
		spawnAllies.inst = null;
		camScript.inst = null;
		uiCam.inst = null;
		totalUI.inst = null;
		manager.stillActing = manager.preventTurnEnd = manager.STAYONNOPHASE = manager.totalPause = false;
		fgm.cutscene = loadingScreen.isLoading = preparationsMenu.preparing = false;
		loadingScreen.done = true;
		unit.timeScale = 1f;
		unit.GlobalDamageCheckers.Clear();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Host.Scenes.RegisterPrefabs();
	}

	public void Dispose()
	{
		StandIn.Reset();
		NewPostBattleScreen.active = false;
		Directory.Delete(dir, true);
	}

	// The level: the loading screen kept from the title, then the scene's objects. The party (the debug save's
	// Logan) is deployed at once at the spawn zone; beside him a spawner puts an archer of the player's with a
	// vulnerary, and across the field an enemy spawner puts the given type.
	static void BuildLevel(EnemyType enemy)
	{
		var loading = new GameObject("Loading Screen");
		loading.AddComponent<Camera>().enabled = false;
		var ls = loading.AddComponent<loadingScreen>();
		ls.cover = new GameObject("cover").AddComponent<SpriteRenderer>();
		ls.icon = new GameObject("icon").AddComponent<SpriteRenderer>();

		var roots = new System.Collections.Generic.List<GameObject>();
		GameObject Root(string name) { var go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }
		var info = Root("Map Info").AddComponent<mapInfo>();
		info.name = "Forest Edge";
		info.skipPreparation = true;
		var wall = Root("Wall");
		wall.layer = LayerMask.NameToLayer("obstacle");
		wall.transform.position = new Vector3(0, 60, 0);
		wall.AddComponent<BoxCollider2D>().size = new Vector2(16, 64);
		var battle = Root("Battle");
		battle.AddComponent<Camera>();
		battle.AddComponent<Battle>();
		Root("manager").AddComponent<manager>().teamColors = new[] { Color.blue, Color.red, Color.white, Color.green };
		var allies = Root("Allies");
		allies.transform.position = new Vector3(-40, 0, 0);
		allies.AddComponent<radialReticle>().dotObject = Resources.Load<GameObject>("Reticle Dot");
		allies.AddComponent<spawnAllies>().defaultChars = new flamChar[0];
		Spawner(Root("Archer Spawner"), EnemyType.Archer, 0, new Vector2(-40, -20), "Vulnerary").removeAI = true;
		Spawner(Root("Enemy Spawner"), enemy, 1, new Vector2(40, 0));
		foreach (GameObject r in roots) r.SetActive(true);
	}

	static MainSpawner Spawner(GameObject go, EnemyType type, int team, Vector2 at, params string[] items)
	{
		go.transform.position = at;
		var ms = go.AddComponent<MainSpawner>();
		ms.enemyType = type;
		ms.team = team;
		ms.items = items;
		return ms;
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) StandIn.Frame(); }

	static void Click(Camera cam, Vector3 world)
	{
		StandIn.MoveMouse(cam.WorldToScreenPoint(world));
		Frames(2);
		StandIn.MouseDown(0);
		Frames(1);
		StandIn.MouseUp(0);
		Frames(2);
	}

	// Frames until the planning phase with every AI's plan laid (false if the battle ended first).
	static bool Plan()
	{
		for (int n = 0; n < 1200 && (manager.GetCurrentState() != transition.PLANNING_PHASE || manager.inst.waitingForAIs); n++) StandIn.Frame();
		return manager.GetCurrentState() == transition.PLANNING_PHASE;
	}

	static void Execute()
	{
		manager.PressPhaseButton();
		for (int n = 0; n < 30 && manager.GetCurrentState() == transition.PLANNING_PHASE; n++) StandIn.Frame();
	}

	static unit[] Units(int team) { return manager.allUnits.Where(u => u != null && u.team == team).ToArray(); }

	[Fact]
	public void ALevelAssemblesItsBattleDeploysThePartyAndTheArcherAimedByTheMouseWinsIt()
	{
		// A dummy foe stands where it is, so each aimed shot lands (the lost battle shows foes hitting the party).
		BuildLevel(EnemyType.Dummie);
		Assert.True(Plan());
		// The battle's grid, camera and UI are up; the scene's placeholder camera is off.
		Assert.True(Gridmap.inst.ClosestGrid(new Vector2(0, 60)).blocked);
		Assert.Same(camScript.inst.GetComponent<Camera>(), Camera.main);
		Assert.NotNull(uiCam.UICam());
		Assert.Equal("Logan", spawnAllies.followersUnits.Single().repMan.name);
		Assert.Equal(new Vector2(-40, 0), spawnAllies.followersUnits[0].truePos);
		unit archer = Units(0).Single(u => u.repMan.name == "Archer");
		unit foe = Units(1).Single();

		// Picked by a click, the archer aims her shot by the ability button and the mouse, then the vulnerary by
		// its key and the mouse, toward Logan.
		Click(Camera.main, archer.GetHome() + new Vector2(0, 5));
		Assert.Same(archer, player.inst.selected);
		Click(uiCam.UICam(), totalUI.inst.transform.Find("infoCard/Ability 0").position);
		Assert.Same(archer.powers[0], archer.aimingPower);
		Click(Camera.main, foe.GetHome() + new Vector2(0, 5));
		// The mouse leaves the foe (the info card shows the unit under it) before the Item key.
		StandIn.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(-40, 30, 0)));
		Frames(2);
		StandIn.ButtonDown("Item");
		Frames(1);
		StandIn.ButtonUp("Item");
		Assert.IsType<useitem>(archer.aimingPower);
		Click(Camera.main, new Vector3(-40, 30, 0));
		Assert.Equal(new[] { "Shoot", "Use Item" }, archer.AbilitiesPlanned().Select(a => a.name));
		Assert.Null(archer.aimingPower);

		// The arrow wounds the dummy; the archer shoots each turn she can till it falls.
		int foeFull = foe.health;
		Execute();
		Assert.True(Plan());
		Assert.True(foe.health < foeFull);
		for (int turn = 0; turn < 8 && Plan(); turn++)
		{
			if (archer.cooldowns[0] == 0)
			{
				Click(Camera.main, archer.GetHome() + new Vector2(0, 5));
				Click(uiCam.UICam(), totalUI.inst.transform.Find("infoCard/Ability 0").position);
				Click(Camera.main, foe.GetHome() + new Vector2(0, 5));
			}
			Execute();
		}
		Frames(300);

		// Won: the victory music plays and the post-battle screen shows.
		Assert.True(foe.Dead());
		Assert.True(manager.HasWon());
		Assert.True(winner.inst.alreadyWon);
		Assert.True(winner.inst.loopMusic.audOne.isPlaying);
		Assert.True(winner.inst.postBat.gameObject.activeInHierarchy);
		Assert.True(NewPostBattleScreen.Active());
		// A key leaves the screen once it has counted the experience, which the save's Logan keeps.
		Frames(300);
		StandIn.KeyDown(KeyCode.Space);
		Frames(2);
		man won = spawnAllies.followersUnits[0].repMan;
		Assert.True(won.experience > 0);
		Assert.Equal((won.level, won.experience), (fgm.GetParty()[0].level, fgm.GetParty()[0].experience));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void WhenThePartyFallsTheBattleIsLost()
	{
		BuildLevel(EnemyType.Swordsman);
		for (int turn = 0; turn < 8 && Plan(); turn++) Execute();
		Frames(60);
		Assert.True(manager.HasLost());
		Assert.All(Units(0), u => Assert.True(u.Dead()));
		Assert.True(defeat.inst.defeatObject.activeSelf);
		Assert.Equal(new Vector3(-10000, -10000, -10000), totalUI.inst.transform.position);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void EveryEnemyTypeSpawnsFromItsPrefabWithItsAIAndFightsATurn()
	{
		BuildLevel(EnemyType.Dummie);
		EnemyType[] types = Enum.GetValues(typeof(EnemyType)).Cast<EnemyType>().Where(t => t != EnemyType.None).ToArray();
		for (int i = 0; i < types.Length; i++)
		{
			var go = new GameObject(types[i] + " Spawner");
			go.SetActive(false);
			Spawner(go, types[i], 1, new Vector2(-40, 0) + (Vector2)(Quaternion.Euler(0, 0, 13 * i) * new Vector3(70, 0, 0)));
			go.SetActive(true);
		}
		Assert.True(Plan());
		unit[] foes = Units(1).Skip(1).ToArray();
		Assert.Equal(types, foes.Select(u => u.GetComponent<EnemyTypeInfo>().myType));
		Assert.All(foes, u => Assert.Equal(u.GetComponent<EnemyTypeInfo>().myType != EnemyType.Dummie, u.currentAI != null));
		Assert.Contains(foes, u => u.AbilitiesPlanned().Count > 0);

		Execute();
		Plan();
		Assert.All(Units(0), u => Assert.True(u.health < u.totalHealth));
		Assert.Empty(StandIn.errors);
	}

	// A peaceful place (its camera, map info and the game manager kept from before) where the O key starts a
	// fight on the spot: the battle's set-up comes in with its own camera, grid and manager.
	[Fact]
	public void APeacefulPlaceBreaksIntoBattleOnTheSpot()
	{
		var loading = new GameObject("Loading Screen");
		loading.AddComponent<Camera>().enabled = false;
		var ls = loading.AddComponent<loadingScreen>();
		ls.cover = new GameObject("cover").AddComponent<SpriteRenderer>();
		ls.icon = new GameObject("icon").AddComponent<SpriteRenderer>();
		tools.CreateFromResources("fgm");
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		new GameObject("Map Info").AddComponent<mapInfo>().name = "Meadow";
		var spot = new GameObject("Sudden Battle");
		spot.transform.position = new Vector3(30, 40, 0);
		spot.AddComponent<SuddenBattle>();
		Frames(5);
		StandIn.KeyDown(KeyCode.O);
		Frames(1);
		StandIn.KeyUp(KeyCode.O);
		Frames(30);

		Assert.True(Plan());
		Assert.True(mapInfo.inst.skipPreparation);
		Assert.False(cam.activeSelf);
		Assert.Same(camScript.inst.GetComponent<Camera>(), Camera.main);
		Assert.Equal(new Vector2(30, 40), camScript.inst.truePos);
		Assert.True(Gridmap.Created());
		Assert.NotNull(totalUI.inst);
		Assert.Empty(StandIn.errors);
	}
}
