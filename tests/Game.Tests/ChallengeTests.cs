using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ChallengeTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "challengetests-" + Guid.NewGuid().ToString("N"));

	public ChallengeTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		loadingScreen.inst = null;
		loadingScreen.isLoading = false;
		loadingScreen.done = true;
		challengePlayer.inst = null;
		challengePlayer.loading = true;
		manager.inst = null;
		manager.stillActing = manager.preventTurnEnd = manager.STAYONNOPHASE = manager.totalPause = false;
		camScript.inst = null;
		mapInfo.inst = null;
		Gridmap.inst = null;
		Pathfinder.inst = null;
		unit.timeScale = 1f;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();
		SceneManager.sceneLoaded += BuildArena;
	}

	public void Dispose()
	{
		SceneManager.sceneLoaded -= BuildArena;
		StandIn.Reset();
		challengePlayer.inst = null;
		manager.STAYONNOPHASE = false;
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// The challengePlayer scene in its plainest working form: the battle camera, the manager, the grid, the map
	// switcher with one map (a wall on the obstacle layer) and its cover, the music objects and challengePlayer.
	// The challengeEditor scene shares the camera and the maps and holds the editor's parts (Editor).
	static void BuildArena(Scene scene, LoadSceneMode mode)
	{
		if (scene.name != "challengePlayer" && scene.name != "challengeEditor") return;
		var roots = new System.Collections.Generic.List<GameObject>();
		GameObject Root(string name) { var go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }

		var cam = Root("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<camScript>();

		var maps = Root("Maps");
		var switcher = maps.AddComponent<mapSwitcher>();
		switcher.cover = Root("Cover").AddComponent<SpriteRenderer>();
		var nochwood = new GameObject("Nochwood");
		nochwood.transform.SetParent(maps.transform);
		nochwood.AddComponent<mapInfo>();
		var wall = new GameObject("wall");
		wall.transform.SetParent(nochwood.transform);
		wall.layer = LayerMask.NameToLayer("obstacle");
		wall.AddComponent<BoxCollider2D>().size = new Vector2(8, 40);
		GameObject[] musics = { new GameObject("Calm"), new GameObject("Battle") };
		foreach (GameObject m in musics) m.SetActive(false);

		if (scene.name == "challengeEditor") Editor(Root, switcher, musics);
		else
		{
			Root("manager").AddComponent<manager>();
			var gridGo = Root("Gridmap");
			Gridmap grid = gridGo.AddComponent<Gridmap>();
			grid.createFromScan = true;
			grid.scanWidth = 160;
			grid.scanHeight = 160;
			grid.scanOrigin = new Vector2(-80, -80);
			grid.scanMask = LayerMask.GetMask("obstacle");
			gridGo.AddComponent<Pathfinder>().currentGrid = grid;
			var cp = Root("challengePlayer").AddComponent<challengePlayer>();
			cp.switcher = switcher;
			cp.grid = grid;
			cp.musics = musics;
		}
		foreach (GameObject r in roots) r.SetActive(true);
	}

	// The editor's parts: the UI camera; the map and music pickers; the pin's type and unit pickers and the save
	// buttons, each button, text and sprite a 10 by 10 part on the UI layer (the team button first); challengeEditor
	// with its placement cursor and the unit pin it copies (a collider, the line around it, two drawers and a tag).
	static void Editor(Func<string, GameObject> Root, mapSwitcher switcher, GameObject[] musics)
	{
		var ui = Root("UI Camera").AddComponent<Camera>();
		var uc = ui.gameObject.AddComponent<uiCam>();
		uc.deprec = false;
		uc.uiMask = LayerMask.GetMask("UI");
		float x = 0;
		Component Part(Component parent, string name, Type t)
		{
			var go = new GameObject(name) { layer = LayerMask.NameToLayer("UI") };
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x -= 12, 10, 0);
			go.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
			var sprite = go.AddComponent<SpriteRenderer>();
			if (t == typeof(SpriteRenderer)) return sprite;
			Component c = go.AddComponent(t);
			if (c is menuButton b) b.overrideCam = ui;
			return c;
		}
		T Fill<T>(T c) where T : Component
		{
			x = 0;
			foreach (var f in typeof(T).GetFields().OrderBy(f => f.Name != "colorButton"))
				if (f.FieldType == typeof(SpriteRenderer[])) f.SetValue(c, Enumerable.Range(0, 4).Select(i => Part(c, f.Name + i, typeof(SpriteRenderer))).Cast<SpriteRenderer>().ToArray());
				else if (new[] { typeof(menuButton), typeof(TextMesh), typeof(SpriteRenderer) }.Contains(f.FieldType)) f.SetValue(c, Part(c, f.Name, f.FieldType));
			return c;
		}
		foreach (GameObject m in musics)
		{
			var player = m.AddComponent<musicPlayer>();
			player.playOnStart = false;
			(player.audOne, player.audTwo) = (m.AddComponent<AudioSource>(), m.AddComponent<AudioSource>());
		}
		var settings = Fill(Root("Settings").AddComponent<challengeSettings>());
		(settings.switcher, settings.musics) = (switcher, musics);
		Fill(Root("Unit Editor").AddComponent<challengeUnitEditor>()).basics = Fill(Root("Basics").AddComponent<basicUnitEditor>());
		var editor = Fill(Root("challengeEditor").AddComponent<challengeEditor>());
		(editor.switcher, editor.cursor, editor.noGo, editor.unplayableNotifier) = (switcher, Root("Cursor"), Root("No Go"), Root("Unplayable"));
		editor.unitPin = StandIn.Prefab("unitPin", go =>
		{
			go.AddComponent<BoxCollider2D>().size = new Vector2(8, 12);
			go.AddComponent<LineRenderer>();
			var pin = go.AddComponent<editorUnit>();
			GameObject Child(string name) { var c = new GameObject(name); c.transform.SetParent(go.transform, false); return c; }
			manDrawer Drawer(string name) { GameObject d = Child(name); d.AddComponent<SpriteRenderer>(); return d.AddComponent<manDrawer>(); }
			(pin.drawer1, pin.drawer2) = (Drawer("drawer1"), Drawer("drawer2"));
			(pin.htag, pin.noGo) = (Child("htag").AddComponent<SpriteRenderer>(), Child("noGo"));
		});
	}

	// The player's click at a point as a camera sees it.
	static void Click(Camera cam, Vector3 at)
	{
		StandIn.MoveMouse(cam.WorldToScreenPoint(at));
		StandIn.Run(0.05f);
		StandIn.MouseDown(0);
		StandIn.Run(0.1f);
		StandIn.MouseUp(0);
		StandIn.Run(0.5f);
	}

	static void Do(string line)
	{
		Assert.Null(Host.Program.Do(line));
		Host.Program.Settle();
	}

	[Fact]
	public void ASavedChallengePickedOnTheTitleSetsUpItsBattleWithEachTeamsUnits()
	{
		flamChallengeLoader.AllChallenges(); // the listing that makes the folder
		// As the editor saves it: the pins' units (one placed on the wall, so marked invalid), the map, the music.
		flamChallengeLoader.Save(new flamChallenge("Duel")
		{
			mapName = "nochwood",
			musicName = "battle",
			camPos = new Vector2(10, 20),
			unplayable = false,
			allUnits = new[]
			{
				new challengeUnit { team = 0, position = new Vector2(-40, 0), level = 3 },
				new challengeUnit { team = 1, position = new Vector2(40, 0), currentJob = fjob.Archer, level = 7 },
				new challengeUnit { team = 1, position = new Vector2(0, 0), invalid = true },
			},
		}, "Duel");
		Host.Scenes.Start();

		Do("key Space");
		Do("click Challenges");
		Do("click Duel");

		Assert.Equal("challengePlayer", SceneManager.GetActiveScene().name);
		Assert.False(challengePlayer.loading);
		Assert.False(manager.STAYONNOPHASE);
		Assert.Equal("Nochwood", mapSwitcher.inst.currentMap);
		Assert.Equal(new Vector2(10, 20), camScript.inst.truePos);
		unit[] units = UnityEngine.Object.FindObjectsOfType<unit>().OrderBy(u => u.team).ToArray();
		Assert.Equal(2, units.Length);
		// Each where its pin was, with its job and level; the enemy team under grunt AI.
		var seen = units.Select(u => (u.team, u.truePos, u.repMan.jobType, u.repMan.level, u.GetComponent<gruntAI>() != null));
		Assert.Equal(new[] { (0, new Vector2(-40, 0), fjob.Soldier, 3, false), (1, new Vector2(40, 0), fjob.Archer, 7, true) }, seen);
		Assert.Equal(2, manager.numUnits);
		// The grid was scanned with the map shown: the wall's cells are blocked.
		Assert.True(Gridmap.inst.ClosestGrid(Vector2.zero).blocked);
		Assert.Equal(new[] { false, true }, challengePlayer.inst.musics.Select(m => m.activeSelf));
		Assert.Empty(StandIn.errors);
	}

	// Delete mode, entered and left, puts each slot's label back: an unfinished challenge reads Unplayable again.
	[Fact]
	public void LeavingDeleteModeLabelsAnUnfinishedChallengeUnplayable()
	{
		flamChallengeLoader.AllChallenges();
		flamChallengeLoader.Save(new flamChallenge("Draft") { mapName = "nochwood", unplayable = true, allUnits = new challengeUnit[0] }, "Draft");
		Host.Scenes.Start();
		Do("key Space");
		Do("click Challenges");
		string shown = Host.View.Show();

		Do("click Delete");
		Assert.Contains("Delete?", Host.View.Show());
		Do("click Delete");
		Assert.Equal(shown, Host.View.Show());
		Assert.Contains("Unplayable", shown);
		Assert.Empty(StandIn.errors);
	}

	// In the challenge player the pause menu offers Quit Challenge, which goes back to the title's challenge list.
	[Fact]
	public void ThePauseMenuQuitsTheChallengeToTheTitlesChallenges()
	{
		flamChallengeLoader.AllChallenges();
		flamChallengeLoader.Save(new flamChallenge("Duel") { mapName = "nochwood", musicName = "battle", unplayable = false,
			allUnits = new[] { new challengeUnit { team = 0 }, new challengeUnit { team = 1, position = new Vector2(40, 0) } } }, "Duel");
		Host.Scenes.Start();
		Do("key Space");
		Do("click Challenges");
		Do("click Duel");
		Do("wait 1"); // the loading screen lifts
		Do("key Escape");
		Assert.Equal("[challengePlayer]\n  [RESUME]\n  [QUIT CHALLENGE]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());

		Do("click Quit Challenge");
		Assert.Equal("newTitle", SceneManager.GetActiveScene().name);
		Assert.Equal(5, TitleMenu.inst.current);
		Assert.Contains("[Duel", Host.View.Show());
		Assert.Empty(StandIn.errors);
	}

	// An empty upgrade slot stepped down stays empty, and stepped up again shows the first upgrade on offer.
	[Fact]
	public void AnEmptyUpgradeSlotSteppedDownThenUpShowsTheFirstUpgrade()
	{
		Host.Scenes.Start();
		foreach (string line in new[] { "key Space", "click Challenges", "click Challenge Name", "type Duel", "wait 0.1", "click Create", "click Edit", "wait 1" }) Do(line);
		basicUnitEditor editor = basicUnitEditor.inst;
		Click(uiCam.UICam(), editor.class1Decrement.transform.position);
		Assert.Equal("No upgrade set", editor.class1.text);
		Click(uiCam.UICam(), editor.class1Increment.transform.position);
		Assert.Equal(editor.GetClasses(1)[0].ToString(), editor.class1.text);
		Assert.Empty(StandIn.errors);
	}

	// A challenge made on the title and edited: Escape shows the pause menu, whose Quit Challenge goes back to the
	// challenges; a pin of each team placed by the editor's clicks makes it playable, Save writes the pins, and Save &
	// Play plays it with those units.
	[Fact]
	public void AChallengeMadeOnTheTitleIsEditedSavedAndPlayed()
	{
		Host.Scenes.Start();
		foreach (string line in new[] { "key Space", "click Challenges", "click Challenge Name", "type Duel", "wait 0.1", "click Create", "click Edit" }) Do(line);
		Assert.Equal("challengeEditor", SceneManager.GetActiveScene().name);
		Do("wait 1"); // the loading screen lifts
		Do("key Escape");
		Assert.Equal("[challengeEditor]\n  [RESUME]\n  [QUIT CHALLENGE]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());
		Do("click Quit Challenge");
		Assert.Equal(5, TitleMenu.inst.current);
		Do("click Edit");

		Assert.True(fgm.inst.currentChallenge.unplayable);
		Click(Camera.main, new Vector3(-40, 0, 0));
		Click(uiCam.UICam(), basicUnitEditor.inst.colorButton.transform.position);
		Click(Camera.main, new Vector3(40, 0, 0));
		Assert.False(fgm.inst.currentChallenge.unplayable);
		// A special unit, picked by the type's arrow, is pinned as its mob.
		Click(uiCam.UICam(), challengeUnitEditor.inst.typeInc.transform.position);
		Click(Camera.main, new Vector3(0, 40, 0));
		Click(uiCam.UICam(), challengeEditor.inst.saveButton.transform.position);
		flamChallenge saved = flamChallengeLoader.AllChallenges().Single();
		Assert.False(saved.unplayable);
		Assert.Equal(new[] { (0, new Vector2(-40, 0), null), (1, new Vector2(40, 0), null), (1, new Vector2(0, 40), "Black Knight") },
			saved.allUnits.Select(u => (u.team, u.position, string.IsNullOrEmpty(u.mobName) ? null : u.mobName)));

		Click(uiCam.UICam(), challengeEditor.inst.savePlay.transform.position);
		Do("wait 1");
		Assert.Equal("challengePlayer", SceneManager.GetActiveScene().name);
		Assert.Equal(new[] { (0, new Vector2(-40, 0)), (1, new Vector2(40, 0)), (1, new Vector2(0, 40)) }, UnityEngine.Object.FindObjectsOfType<unit>().OrderBy(u => u.team).Select(u => (u.team, u.truePos)));
		Assert.Empty(StandIn.errors);
	}
}
