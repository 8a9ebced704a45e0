using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A level as its scene file holds it (walls, the map's info, the party's spawn zone, enemy spawners, the
// battle's set-up and the manager), played through the prefabs that the start registers.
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
		Directory.Delete(dir, true);
	}

	// The level's scene: the loading screen kept from the title, the map's info, a wall, the battle set-up
	// (its placeholder camera), the manager, the party's spawn zone, an allied archer with a vulnerary and an
	// enemy spawner.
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

	static string State()
	{
		return "state " + manager.GetCurrentState() + " sel " + player.inst.selected + " aim " + player.inst.selected?.aimingPower + " planned " + (player.inst.selected == null ? "" : string.Join(",", player.inst.selected.AbilitiesPlanned().Select(a => a?.name)))
			+ " won " + manager.HasWon() + " lost " + manager.HasLost() + " " + string.Join(",", manager.allUnits.Where(u => u != null).Select(u => u.name + "/" + u.team + "/" + u.GetHome() + "/" + u.health));
	}

	[Fact]
	public void ALevelAssemblesItsBattleDeploysThePartyAndFightsItOut()
	{
		BuildLevel(EnemyType.Swordsman);
		var log = new System.Collections.Generic.List<string>();
		Frames(60);
		log.Add(State());
		unit archer = manager.allUnits.First(u => u != null && u.name.StartsWith("Archer"));
		unit foe = manager.allUnits.First(u => u != null && u.team == 1);
		Camera ui = uiCam.UICam();
		for (int turn = 0; turn < 6 && !manager.HasWon() && !manager.HasLost(); turn++)
		{
			Click(Camera.main, archer.GetHome() + new Vector2(0, 5));
			log.Add("clicked archer: " + State());
			Click(ui, totalUI.inst.transform.Find("infoCard/Ability 0").position);
			log.Add("clicked ability: " + State());
			Click(Camera.main, foe.GetHome() + new Vector2(0, 5));
			log.Add("clicked foe: " + State());
			if (turn == 0)
			{
				StandIn.ButtonDown("Item");
				Frames(1);
				StandIn.ButtonUp("Item");
				Frames(1);
				log.Add("pressed item: " + State());
				Click(Camera.main, new Vector3(-40, 30, 0));
				log.Add("aimed item: " + State());
			}
			manager.PressPhaseButton();
			for (int i = 0; i < 30 && manager.GetCurrentState() != 0 || i < 3; i++) { Frames(30); log.Add(i + ": " + State()); }
		}
		for (int i = 0; i < 20; i++) { Frames(30); log.Add("post " + i + ": " + winner.inst.postBat.gameObject.activeSelf + " " + winner.inst.postBat.active + " " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); if (i == 15) { StandIn.KeyDown(KeyCode.Space); Frames(1); StandIn.KeyUp(KeyCode.Space); } }
		File.WriteAllLines("/tmp/level_log.txt", log);
		File.WriteAllLines("/tmp/level_errors.txt", StandIn.errors.Select(e => e.GetType().Name + ": " + e.Message + " @ " + string.Join(" < ", e.StackTrace.Split('\n').Take(3).Select(l => l.Trim().Replace("/work/wt-battle/", "")))).Distinct());
		Assert.Empty(StandIn.errors);
	}
}
