using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldMapTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "worldmaptests-" + Guid.NewGuid().ToString("N"));
	Camera cam;

	public WorldMapTests()
	{
		StandIn.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		fgm.inst = null;
		fgm.cutscene = false;
		fgm.currentlyVisiting = "";
		loadingScreen.inst = null;
		loadingScreen.isLoading = false;
		loadingScreen.done = true;
		partyMenu.inst = null;
		partyMenu.enabled = false;
		unit.timeScale = 1f;
		worldMapNode.inst = null;
		worldMapNode.numNodes = 0;
		mapLocation.inst = null;
		mapLocation.numLocations = 0;
		mapLocation.pathing = false;
		worldMapAvatar.inst = null;
		LocationBlocker.firstInst = null;
		LocationBlocker.blockers = null;
		skitButton.overlapping = goButton.overlapping = shopButton.overlapping = worldMap_menuButtons.overlapping = false;
		systemMenu.active = shop.active = TotemMenu.active = false;
		Screen.width = 800;
		Screen.height = 600;
		Host.Scenes.RegisterPrefabs();
	}

	public void Dispose()
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// The game manager with a save in progress: the forest edge is won, the abandoned tower and the crossing
	// unlocked, the cottage still locked. Loading it to play opens the world map scene.
	void LoadSave()
	{
		tools.CreateFromResources("fgm");
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
		StandIn.Frame();
		var gs = new gameSave(true, "Ann") { toIntro = false };
		gs.variables.Add("mapState_forestEdge", "noVisit");
		gs.variables.Add("mapState_abandonedTower", "abandonedTower");
		gs.variables.Add("mapState_crossing", "crossing");
		fgm.LoadSave(gs, true, true);
		StandIn.Frame();
		Assert.Equal("abbolMap", SceneManager.GetActiveScene().name);
	}

	static GameObject Node(Transform scene, string name, float x, float y)
	{
		var go = new GameObject(name);
		go.transform.SetParent(scene);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	static mapLocation Location(Transform scene, string name, string nameOnMap, float x, float y)
	{
		GameObject go = Node(scene, name, x, y);
		go.tag = "mapLocation";
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<CircleCollider2D>();
		var ml = go.AddComponent<mapLocation>();
		ml.title = new GameObject("title").AddComponent<TextMesh>();
		ml.title.transform.SetParent(go.transform, false);
		ml.nameOnMap = nameOnMap;
		ml.curiosities = new saveCondition[0];
		return ml;
	}

	// A map scene, inactive until built, with its main camera.
	GameObject Scene(string name)
	{
		var scene = new GameObject(name);
		scene.SetActive(false);
		GameObject camGo = Node(scene.transform, "Main Camera", 0, 0);
		camGo.tag = "MainCamera";
		camGo.transform.position = new Vector3(0, 0, -500);
		cam = camGo.AddComponent<Camera>();
		cam.orthographicSize = 90;
		return scene;
	}

	// The map scene as it wakes: its camera, the road from the forest edge bending up to the tower (nodes
	// under 24 apart link up), the cottage beside it, the crossing that no road reaches yet, the avatar
	// standing on the forest edge, and the Go button. The road's plain nodes wake first: the first of them
	// restarts the shared node list.
	goButton BuildMap(out mapLocation forestEdge, out mapLocation tower, out mapLocation cottage, out mapLocation crossing)
	{
		var scene = Scene("Map");
		Transform s = scene.transform;
		var shops = Node(s, "Shops", 0, 0).AddComponent<shopLocation>();
		shops.locations = new worldMapNode[0];
		shops.shopStates = new shop.shopState[0];
		Node(s, "Bosses", 0, 0).AddComponent<bossLevelsList>().bossLevels = new string[0];
		foreach (var (name, y) in new[] { ("road1", 0), ("road2", 20) })
		{
			GameObject road = Node(s, name, -20, y);
			road.AddComponent<SpriteRenderer>();
			road.AddComponent<worldMapNode>();
		}
		forestEdge = Location(s, "forestEdge", "Forest Edge", -40, 0);
		tower = Location(s, "abandonedTower", "Abandoned Tower", 0, 20);
		cottage = Location(s, "cottage", "Cottage", -40, -20);
		crossing = Location(s, "crossing", "Crossing", 60, 60);

		var avatar = Node(s, "Avatar", -40, 0).AddComponent<worldMapAvatar>();
		GameObject look = Node(avatar.transform, "Logan", -40, 0);
		look.AddComponent<manRef>().overrideCharacter = flamChar.Logan;
		avatar.pd = look.AddComponent<peaceDrawer>();
		avatar.host = forestEdge;

		GameObject go = Node(s, "Go", 60, -60);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(30, 14);
		var gb = go.AddComponent<goButton>();
		gb.text = Node(go.transform, "Label", 60, -60).AddComponent<TextMesh>();
		scene.SetActive(true);
		return gb;
	}

	void Click(Vector3 world)
	{
		StandIn.MoveMouse(cam.WorldToScreenPoint(world));
		StandIn.Run(0.1f);
		StandIn.MouseDown(0);
		StandIn.Frame();
		StandIn.MouseUp(0);
		StandIn.Run(0.1f); // FInput reports the press a frame late
	}

	[Fact]
	public void ClickedLocationIsWalkedToAlongTheRoadThenGoLoadsItsLevel()
	{
		LoadSave();
		goButton go = BuildMap(out mapLocation forestEdge, out mapLocation tower, out mapLocation cottage, out _);
		var goSprite = go.GetComponent<SpriteRenderer>();
		StandIn.Run(0.5f);
		Assert.Same(forestEdge, worldMapAvatar.inst.host);
		Assert.False(cottage.gameObject.activeSelf);
		Assert.Equal(0f, goSprite.color.a);

		var hosts = new List<string> { worldMapAvatar.inst.host.name };
		Click(tower.transform.position);
		for (int i = 0; i < 600 && !(worldMapAvatar.inst.still && worldMapAvatar.inst.host == tower); i++)
		{
			StandIn.Frame();
			if (hosts[^1] != worldMapAvatar.inst.host.name) hosts.Add(worldMapAvatar.inst.host.name);
		}
		Assert.Equal(new[] { "forestEdge", "road1", "road2", "abandonedTower" }, hosts);
		Assert.Equal(new Vector3(0, 26, -25), worldMapAvatar.inst.transform.position);
		Assert.Equal(("abandonedTower", "Abandoned Tower"), (fgm.CurrentSave().lastLoc, fgm.CurrentSave().lastLocName));

		StandIn.Run(0.5f);
		Assert.Equal(("Go", 1f), (go.text.text, goSprite.color.a));
		Click(go.transform.position);
		Assert.True(loadingScreen.isLoading);
		Host.Program.Settle();

		Assert.Equal("abandonedTower", SceneManager.GetActiveScene().name);
		Assert.Equal("abandonedTower", fgm.currentlyVisiting);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void LocationNoRoadReachesLeavesTheAvatarWhereItStandsAndTheMapStillAnswers()
	{
		LoadSave();
		BuildMap(out mapLocation forestEdge, out mapLocation tower, out _, out mapLocation crossing);
		StandIn.Run(0.5f);

		Click(crossing.transform.position);
		StandIn.Run(2f);
		Assert.True(worldMapAvatar.inst.still);
		Assert.Same(forestEdge, worldMapAvatar.inst.host);
		Assert.Equal(new Vector3(-40, 6, -25), worldMapAvatar.inst.transform.position);

		Click(tower.transform.position);
		StandIn.Run(3f);
		Assert.Same(tower, worldMapAvatar.inst.host);
		Assert.Empty(StandIn.errors);
	}

	// A skit standing on the map, waiting for nothing.
	static skit Skit(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<cutsceneActionReader>().arr = new[] { new cutsceneActionReader.action { text = "Around the fire." } };
		var sk = go.AddComponent<skit>();
		sk.conditions = new saveCondition[0];
		sk.requiredUnlocks = sk.mustNotBeUnlocked = new mapLocation[0];
		sk.requiredCharacters = new flamChar[0];
		sk.requiredFacts = new string[0];
		go.SetActive(true);
		return sk;
	}

	// The map is left and loaded again, its skit waking with the scene as a return to it would bring.
	[Fact]
	public void SecondVisitOffersAndPlaysItsOwnSkit()
	{
		LoadSave();
		Skit("Campfire Stories");
		StandIn.Frame();
		skit again = null;
		SceneManager.sceneLoaded += (s, m) => again = Skit("Campfire Stories");
		loadingScreen.LoadLevel(-1, "abbolMap", 0, false, true);
		StandIn.Frame();
		Host.Program.Settle();

		Assert.Same(again, skit.SkitAvailable());
		skit.GetSkit().Play();
		Assert.Equal("played", gameSave.GetString("skit_Campfire Stories"));
		Assert.Null(skit.SkitAvailable());
		Assert.Empty(StandIn.errors);
	}

	// The legacy world map's scene: its camera, the map with its zone holding a camp and a town (trigger boxes on
	// the location layer), and the avatar (a body and collider, its drawer's own updates off, its forest cover).
	// Clicking the town picks it and a click elsewhere cancels it; picked again, it is walked to and entered.
	[Fact]
	public void ClickedLegacyLocationIsWalkedToAndEnteredAndAClickElsewhereCancels()
	{
		tools.CreateFromResources("fgm");
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
		var scene = Scene("World Map");
		Transform s = scene.transform;
		var map = scene.AddComponent<worldMap>();
		map.locationTag = Node(s, "Tag", 0, 0).AddComponent<SpriteRenderer>();
		map.tagText = Node(s, "Tag Text", 0, 0).AddComponent<TextMesh>();
		map.selector = Node(s, "Selector", 0, 0).transform;
		map.locationMask = LayerMask.GetMask("location");
		var zone = Node(s, "Zone", 0, 0).AddComponent<zoneGen>();
		zone.localOrigin = new Vector2(-100, -100);
		zone.size = new Vector2(200, 200);
		mapLocationOLD town = null;
		foreach (var (name, x) in new[] { ("Camp", -30), ("Town", 0) })
		{
			GameObject go = Node(zone.transform, name, x, 0);
			go.tag = "mapLoc";
			go.layer = LayerMask.NameToLayer("location");
			go.AddComponent<SpriteRenderer>();
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(12, 12);
			box.isTrigger = true;
			town = go.AddComponent<mapLocationOLD>();
			town.gen = false;
			town.locationName = name;
		}
		GameObject avatar = Node(s, "Avatar", 0, 0);
		avatar.AddComponent<Rigidbody2D>();
		avatar.AddComponent<CircleCollider2D>().radius = 2;
		avatar.AddComponent<unitDrawer>().enabled = false;
		GameObject forest = Node(avatar.transform, "Forest Cover", 0, 0);
		forest.AddComponent<SpriteRenderer>();
		forest.AddComponent<anim2D>();
		avatar.AddComponent<mapAvatar>().forestCover = forest.GetComponent<SpriteRenderer>();
		scene.SetActive(true);
		StandIn.Run(0.5f);

		Click(town.transform.position);
		Click(new Vector3(30, 0, 0));
		StandIn.Run(6f);
		Assert.Equal((new Vector3(30, 0, -40), "", false), (avatar.transform.position, SceneManager.GetActiveScene().name, loadingScreen.isLoading));
		Click(town.transform.position);
		StandIn.Run(4f);
		Assert.True(loadingScreen.isLoading);
		Host.Program.Settle();
		Assert.Equal("battle02", SceneManager.GetActiveScene().name);
		Assert.Empty(StandIn.errors);
	}

	// Escape on the map opens the pause menu with the map's buttons; Save writes the game, Resume closes the menu.
	[Fact]
	public void ThePauseMenuOnTheMapSavesTheGameAndResumes()
	{
		LoadSave();
		BuildMap(out _, out _, out _, out _);
		StandIn.Run(0.5f);
		Assert.Null(Host.Program.Do("key Escape"));
		Assert.Equal("[abbolMap]\n  [RESUME]\n  [SAVE Ann\nForest Edge\n25%]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());

		gameSaveLoader.AllSaves(); // the listing that makes the folder
		string file = Path.Combine(gameSaveLoader.dataPath, "Ann.flam");
		Assert.False(File.Exists(file));
		Assert.Null(Host.Program.Do("click Save"));
		Assert.True(File.Exists(file));
		Assert.Null(Host.Program.Do("click Resume"));
		Assert.False(systemMenu.active);
		Assert.Equal("[abbolMap]", Host.View.Show().Split('\n')[0]);
		Assert.Empty(StandIn.errors);
	}
}
