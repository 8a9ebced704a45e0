/*
 * Builds a world map with a shop by hand, opens the shop through the map's shop button, and checks
 * what a click on an item slot buys. The constructor clears the static instances and flags that
 * outlive a test and points GAME_DATA_DIR at a fresh folder, which Dispose deletes. BuildMap wires
 * every part while the root is inactive and activates it at the end. Click presses and releases
 * the mouse over a world point as seen by a given camera, which is why the test keeps both cameras
 * in fields.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests : IDisposable
{
	/// <summary>
	/// A new GUID per test instance, so no two tests share save files.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "shoptests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Set by BuildMap so the test can turn world points into screen points for Click.
	/// </summary>
	Camera mapCam, shopCam;

	public ShopTests()
	{
		// xUnit builds a new instance for each test, but static fields persist, so each singleton
		// and flag is cleared here before a test can read the previous test's value.
		StandIn.Reset();
		fgm.inst = null;
		loadingScreen.inst = null;
		worldMapAvatar.inst = null;
		shopLocation.inst = null;
		systemMoneyDisplay.inst = null;
		shop.active = systemMenu.active = partyMenu.enabled = TotemMenu.active = false;
		fgm.cutscene = loadingScreen.isLoading = false;
		fgm.currentlyVisiting = "";
		mapLocation.numLocations = 0;
		unit.timeScale = 1f;
		Screen.width = 800;
		Screen.height = 600;
		FInput.mousePosition = Vector3.zero;
		FInput.clicked_down_on = null;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// Rebuilt after GAME_DATA_DIR is set, because as a static field it would otherwise keep
		// the value of an earlier test.
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
	}

	public void Dispose()
	{
		StandIn.Reset();
		shop.active = false;
		// Directory.Delete throws on a missing folder, hence the Exists check.
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// A child object at (x, y) with the given components before T.
	static T Part<T>(GameObject parent, string name, float x = 0, float y = 0, params Type[] with) where T : Component
	{
		var go = new GameObject(name);
		// worldPositionStays false makes x and y offsets from the parent; z -1 sets the child one
		// unit toward the camera.
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, -1);
		// The extra components are added before T, so they already exist when T is added.
		foreach (Type t in with) go.AddComponent(t);
		return go.AddComponent<T>();
	}

	// A 16 by 16 clickable sprite.
	static T Clickable<T>(GameObject parent, string name, float x, float y) where T : Component
	{
		T c = Part<T>(parent, name, x, y, typeof(SpriteRenderer), typeof(BoxCollider2D));
		// The 16 by 16 box is what a mouse ray must hit to count as a click on the sprite.
		c.GetComponent<BoxCollider2D>().size = new Vector2(16, 16);
		return c;
	}

	// The world map's part of the job: its camera, the loading screen, the avatar standing on a location
	// that has a shop (shopLocation), the map's shop button, and the shop itself off to the side with its
	// own camera, keeper, five item slots, item display and close button.
	shop.shopState BuildMap(params shop.shopItem[] stock)
	{
		var root = new GameObject("worldmap");
		root.SetActive(false);
		mapCam = Part<Camera>(root, "Main Camera");
		mapCam.gameObject.tag = "MainCamera";
		mapCam.transform.position = new Vector3(0, 0, -500);
		mapCam.orthographicSize = 90;
		var loading = Part<loadingScreen>(root, "Loading Screen");
		loading.gameObject.AddComponent<Camera>().enabled = false;
		loading.cover = Part<SpriteRenderer>(loading.gameObject, "cover");
		loading.icon = Part<SpriteRenderer>(loading.gameObject, "icon");

		// The location and the avatar's drawer are only read here (what and which the location is, and
		// the drawer's fields the avatar sets), so they stay inactive.
		var unlit = new GameObject("unlit");
		unlit.SetActive(false);
		mapLocation here = Part<mapLocation>(unlit, "town");
		var avatar = Part<worldMapAvatar>(root, "avatar");
		avatar.host = here;
		avatar.pd = Part<peaceDrawer>(unlit, "avatar drawer");
		// ID 3 is the key the test later passes to save.GetShopState.
		var state = new shop.shopState
		{
			ID = 3, shopkeeper = flamChar.Mott, greetings = new[] { "Welcome!" }, items = stock,
			conditions = new string[0], requirements = new keyValPair[0]
		};
		var locations = Part<shopLocation>(root, "shopLocation");
		locations.locations = new worldMapNode[] { here };
		locations.shopStates = new[] { state };
		// (0, -60) is the exact point the test clicks through mapCam.
		Clickable<shopButton>(root, "shop button", 0, -60);

		var s = Part<shop>(root, "shop");
		// mapCam shows 90 units above and below its centre, about 120 to each side at 800 by 600,
		// so the shop 3000 units away is out of its view.
		s.transform.position = new Vector3(3000, 0, 0);
		shopCam = Part<Camera>(s.gameObject, "shop camera");
		shopCam.orthographicSize = 90;
		// Depth 1 draws this camera after mapCam, whose depth keeps its default.
		shopCam.depth = 1;
		shopCam.transform.localPosition = new Vector3(0, 697, -700); // closed: 700 above where the shop slides it
		s.cam = shopCam;
		s.keeperNameText = Part<TextMesh>(s.gameObject, "keeper name");
		s.dialogue = Part<readOut>(s.gameObject, "dialogue", 0, 0, typeof(TextMesh));
		s.speaker = Part<dialogue_speaker>(s.gameObject, "speaker", 0, 0, typeof(SpriteRenderer));
		s.itemButtons = new menuButton[5];
		s.itemNums = new TextMesh[5];
		for (int i = 0; i < 5; i++)
		{
			// Slots at x -60, -30, 0, 30 and 60; overrideCam makes their clicks resolve through
			// the shop camera.
			s.itemButtons[i] = Clickable<menuButton>(s.gameObject, "slot " + i, -60 + 30 * i, 20);
			s.itemButtons[i].overrideCam = shopCam;
			s.itemNums[i] = Part<TextMesh>(s.itemButtons[i].gameObject, "count");
		}
		var display = Part<itemDisplay>(s.gameObject, "item display", 0, -20);
		display.nameMesh = Part<TextMesh>(display.gameObject, "name");
		display.descMesh = Part<TextMesh>(display.gameObject, "description");
		display.imageRend = Part<SpriteRenderer>(display.gameObject, "image");
		display.boxRend = Part<SpriteRenderer>(display.gameObject, "box");
		s.currentItemDisplay = display;
		s.silver = Part<TextMesh>(s.gameObject, "silver");
		s.silverIcon = Part<TextMesh>(s.gameObject, "silver icon");
		s.bg = Part<SpriteRenderer>(s.gameObject, "bg");
		s.closeButton = Clickable<button>(s.gameObject, "close", 80, 70);
		s.closeButton.overrideCam = shopCam;
		root.SetActive(true);
		return state;
	}

	static void Click(Camera cam, Vector3 world)
	{
		// One frame each for the move and the press, three frames held, then the release, so press
		// and release fall in different frames.
		StandIn.MoveMouse(cam.WorldToScreenPoint(world));
		StandIn.Frame();
		StandIn.MouseDown(0);
		for (int i = 0; i < 3; i++) StandIn.Frame();
		StandIn.MouseUp(0);
		StandIn.Frame();
	}

	[Fact]
	public void ClickingASlotBuysWhatTheCaravanCanAffordAndRefusesWhatItCannot()
	{
		Host.Scenes.RegisterPrefabs();
		tools.CreateFromResources("fgm");
		var save = new gameSave(true, "Ann");
		// 30 silver: the longsword at 20 leaves 10, and the vulnerary at 15 is then out of reach.
		save.saveCaravan.Earn(30);
		fgm.LoadSave(save);
		shop.shopState state = BuildMap(
			new shop.shopItem { itemName = "longsword", cost = 20, numAvailable = 1 },
			new shop.shopItem { itemName = "vulnerary", cost = 15 });
		// Lets the map run half a second before the first click.
		StandIn.Run(0.5f);

		Click(mapCam, new Vector3(0, -60, 0));
		Assert.True(shop.active);
		StandIn.Run(1.5f);
		shop s = UnityEngine.Object.FindObjectOfType<shop>();
		// Two items show two slots; the other three stay hidden.
		Assert.Equal(new[] { true, true, false, false, false }, Array.ConvertAll(s.itemButtons, b => b.gameObject.activeSelf));
		// The count comes from the longsword's numAvailable of 1.
		Assert.Equal("1", s.itemNums[0].text);

		Click(shopCam, s.itemButtons[0].transform.position);
		caravan c = fgm.GetCaravan();
		Assert.Equal(10, c.silver);
		// A new save already holds Hiking Boots; the longsword goes in after it.
		Assert.Equal(new[] { "Hiking Boots", "Longsword", "Vulnerary" }, Array.ConvertAll(c.inventory, i => i.name));
		Assert.False(s.itemButtons[0].gameObject.activeSelf);
		// Assert.Same shows that the save holds the very state BuildMap made.
		Assert.Same(state, save.GetShopState(3));
		// One bought: numAvailable drops from 1 to 0, numBought rises from 0 to 1, and the slot
		// hides.
		Assert.Equal((0, 1), (state.items[0].numAvailable, state.items[0].numBought));

		// The vulnerary costs 15 against 10 silver: silver, inventory and numBought stay as they
		// were, and the shop stays open.
		Click(shopCam, s.itemButtons[1].transform.position);
		Assert.Equal(10, c.silver);
		Assert.Equal(3, c.inventory.Length);
		Assert.Equal(0, state.items[1].numBought);
		Assert.True(shop.active);

		StandIn.Run(1.5f);
		// After 1.5 seconds the money display shows the 10 silver left.
		Assert.Equal("10", systemMoneyDisplay.inst.tm[0].text);
		Assert.Empty(StandIn.errors);
	}
}
