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

	// The map scene as it wakes: its camera, the road from the forest edge bending up to the tower (nodes
	// under 24 apart link up), the cottage beside it, the crossing that no road reaches yet, the avatar
	// standing on the forest edge, and the Go button. The road's plain nodes wake first: the first of them
	// restarts the shared node list.
	goButton BuildMap(out mapLocation forestEdge, out mapLocation tower, out mapLocation cottage, out mapLocation crossing)
	{
		var scene = new GameObject("Map");
		scene.SetActive(false);
		Transform s = scene.transform;
		GameObject camGo = Node(s, "Main Camera", 0, 0);
		camGo.tag = "MainCamera";
		camGo.transform.position = new Vector3(0, 0, -500);
		cam = camGo.AddComponent<Camera>();
		cam.orthographicSize = 90;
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
