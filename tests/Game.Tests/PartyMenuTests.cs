using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PartyMenuTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "partymenutests-" + Guid.NewGuid().ToString("N"));

	public PartyMenuTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		characterManager.inst = null;
		partyMenu.inst = null;
		partyMenu.enabled = false;
		loadingScreen.inst = null;
		loadingScreen.isLoading = false;
		worldMapAvatar.inst = null;
		manager.inst = null;
		spawnAllies.inst = null;
		winner.inst = null;
		fgm.cutscene = shop.active = preparationsMenu.preparing = false;
		unit.timeScale = 1f;
		FInput.mousePosition = Vector3.zero;
		FInput.clicked_down_on = null;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Host.Scenes.RegisterPrefabs();
		StandIn.Prefab("basicOutlinedText", go => go.AddComponent<TextMesh>());
		StandIn.Prefab("Party Menu", BuildPartyMenu);
	}

	public void Dispose()
	{
		StandIn.Reset();
		partyMenu.enabled = false;
		worldMapAvatar.inst = null;
		StandIn.Register("Party Menu", null);
		StandIn.Register("basicOutlinedText", null);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static T Part<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go.AddComponent<T>();
	}

	static T Clickable<T>(GameObject parent, string name, float x, float y) where T : Component
	{
		T c = Part<T>(parent, name, x, y);
		c.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
		return c;
	}

	// The "Party Menu" prefab in its plainest working form: partyMenu on the root's child with its camera, the
	// character button and item button it copies, the selected member's display with its three slots, the
	// page arrows and the texts it writes. The item tabs (sortButtons) are left out: nothing here switches tabs.
	static void BuildPartyMenu(GameObject root)
	{
		var menu = Part<partyMenu>(root, "Menu");
		GameObject m = menu.gameObject;
		menu.cam = Part<Camera>(m, "Camera");
		menu.cam.orthographicSize = 100;
		menu.cam.transform.localPosition = new Vector3(0, 0, -10);
		menu.darkOverlay = Part<SpriteRenderer>(m, "Dark Overlay");

		partyMenuChar c = Clickable<partyMenuChar>(m, "Character", -80, 60);
		c.col = c.GetComponent<Collider2D>();
		c.level = Part<TextMesh>(c.gameObject, "Level");
		c.name = Part<TextMesh>(c.gameObject, "Name");
		c.items = new[] { Part<SpriteRenderer>(c.gameObject, "W"), Part<SpriteRenderer>(c.gameObject, "A"), Part<SpriteRenderer>(c.gameObject, "C") };
		c.drawerParent = new GameObject("Drawer");
		c.drawerParent.transform.SetParent(c.transform, false);
		c.drawer = Part<manDrawer>(c.drawerParent, "Man");
		c.mobDraw = Part<SpriteRenderer>(c.gameObject, "Mob");
		c.front = Part<SpriteRenderer>(c.gameObject, "Front");
		c.back = Part<SpriteRenderer>(c.gameObject, "Back");
		c.draftParticles = Part<ParticleSystem>(c.gameObject, "Draft");
		c.pin = Part<SpriteRenderer>(c.gameObject, "Pin");
		c.selected = Part<SpriteRenderer>(c.gameObject, "Selected");
		menu.initialCharacterButton = c;
		menu.spaceBetweenCharButtons = new Vector2(20, -20);

		var d = Part<partyMenuMainCharDisplay>(m, "Main Character", 40, 60);
		d.level = Part<TextMesh>(d.gameObject, "Level");
		d.name = Part<readOut>(d.gameObject, "Name").gameObject.AddComponent<TextMesh>();
		d.job = Part<readOut>(d.gameObject, "Job").gameObject.AddComponent<TextMesh>();
		d.mainChar = Part<SpriteRenderer>(d.gameObject, "Portrait").gameObject.AddComponent<dialogue_speaker>();
		d.mainChar.gameObject.AddComponent<menuMouseOver>();
		d.backColorer = Part<SpriteRenderer>(d.gameObject, "Back");
		d.hp = Part<TextMesh>(d.gameObject, "HP");
		d.str = Part<TextMesh>(d.gameObject, "STR");
		d.def = Part<TextMesh>(d.gameObject, "DEF");
		d.spd = Part<TextMesh>(d.gameObject, "SPD");
		d.rng = Part<TextMesh>(d.gameObject, "RNG");
		d.items = new SpriteRenderer[3];
		SpriteRenderer[] highlights = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			d.items[i] = Clickable<SpriteRenderer>(d.gameObject, "Slot " + i, 20 * i, -30);
			highlights[i] = Clickable<SpriteRenderer>(d.gameObject, "Slot Highlight " + i, 20 * i, -30);
		}
		(menu.wepHL, menu.accHL, menu.conHL) = (highlights[0], highlights[1], highlights[2]);
		menu.mainChar = d;

		var upgrade = Part<Transform>(m, "Class Upgrade").gameObject;
		upgrade.SetActive(false);
		menu.classUpgrade = upgrade.AddComponent<rankUpScreen>();
		menu.rankUpButton = Clickable<menuButton>(m, "Promote", 40, -10);
		menu.rankUpButton.texts = new[] { Part<TextMesh>(menu.rankUpButton.gameObject, "Label") };

		menu.allItemStuff = new GameObject("Items");
		menu.allItemStuff.transform.SetParent(m.transform, false);
		menu.initialItemSpotObject = Part<Transform>(menu.allItemStuff, "First Item Spot", -80, -30).gameObject;
		menu.spaceBetweenItemButtons = new Vector2(24, -24);
		partyMenuItem it = Clickable<partyMenuItem>(m, "Item", 0, 1000);
		it.col = it.GetComponent<Collider2D>();
		it.itemSprite = Part<SpriteRenderer>(it.gameObject, "Sprite");
		it.fore = Part<SpriteRenderer>(it.gameObject, "Fore");
		it.back = Part<SpriteRenderer>(it.gameObject, "Back");
		it.name = Part<TextMesh>(it.gameObject, "Name");
		it.smallDesc = Part<TextMesh>(it.gameObject, "Description");
		it.currentEquipper = Part<manDrawer>(it.gameObject, "Equipper");
		it.currentEquipper.gameObject.AddComponent<menuMouseOver>();
		menu.initialItemButton = it;

		menu.pageUp = Clickable<menuButton>(m, "Page Up", 80, -60);
		menu.pageDown = Clickable<menuButton>(m, "Page Down", 80, -80);
		menu.pageDisplay = Part<TextMesh>(m, "Page");
		menu.silver = Part<TextMesh>(m, "Silver");
		menu.emptyNotifier = Part<TextMesh>(m, "Empty");

		var shown = Part<itemDisplay>(m, "Selected Item", 80, 0);
		shown.nameMesh = Part<TextMesh>(shown.gameObject, "Name");
		shown.descMesh = Part<TextMesh>(shown.gameObject, "Description");
		shown.imageRend = Part<SpriteRenderer>(shown.gameObject, "Image");
		shown.boxRend = Part<SpriteRenderer>(shown.gameObject, "Box");
		menu.selectedItem = shown;
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) StandIn.Frame(); }

	static void Click(Camera cam, Component on)
	{
		StandIn.MoveMouse(cam.WorldToScreenPoint(on.transform.position));
		Frames(2);
		StandIn.MouseDown(0);
		Frames(1);
		StandIn.MouseUp(0);
		Frames(2);
	}

	static partyMenuItem Listed(string name)
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<partyMenuItem>(), i => i.current != null && i.current.name == name);
	}

	// The game manager with the debug save (Logan, 100 silver, a Vulnerary in the caravan) and the party menu
	// it makes, on the world map the menu opens over.
	static void StartOnTheMap()
	{
		var loading = new GameObject("Loading Screen");
		loading.AddComponent<Camera>().enabled = false;
		var ls = loading.AddComponent<loadingScreen>();
		ls.cover = Part<SpriteRenderer>(loading, "cover");
		ls.icon = Part<SpriteRenderer>(loading, "icon");
		tools.CreateFromResources("fgm");
		// The prefab's sprite table holds no art yet; the drawers read the bare body sheet.
		spriteRef.inst.nude = Resources.LoadAll<Sprite>("bodySets/nude");
		// The menu looks for the map's avatar, the drawers for its job table.
		var map = new GameObject("World Map");
		Part<jobNames>(map, "Job Names").widePants = new bool[0];
		GameObject avatar = Part<Transform>(map, "Avatar").gameObject;
		avatar.SetActive(false);
		worldMapAvatar.inst = avatar.AddComponent<worldMapAvatar>();
		Frames(3);
	}

	// What the map's party button does, then time for the menu to slide in.
	static partyMenu Open()
	{
		partyMenu.enabled = true;
		Frames(120);
		return partyMenu.inst;
	}

	[Fact]
	public void OpenedOnTheMapItShowsTheSavesPartyAndClickingACaravanItemEquipsItOnTheShownMember()
	{
		StartOnTheMap();
		partyMenu menu = Open();

		partyMember logan = Assert.Single(fgm.GetParty());
		partyMenuChar shownChar = Assert.Single(menu.Chars());
		Assert.Same(logan, shownChar.current_pm);
		Assert.Equal(("Logan", "5"), (shownChar.name.text, shownChar.level.text));
		Assert.Same(logan, menu.mainChar.currentPM);
		Assert.Equal(("LEVEL 5", "14"), (menu.mainChar.level.text, menu.mainChar.hp.text));
		Assert.Equal(flamChar.Logan, menu.mainChar.mainChar.currentActor);
		Assert.Equal("100", menu.silver.text);
		Assert.InRange(menu.cam.transform.localPosition.y, -1f, 1f);

		partyMenuItem vulnerary = Listed("Vulnerary");
		Assert.NotNull(vulnerary);
		Click(menu.cam, vulnerary);

		Assert.Equal("Vulnerary", logan.currentConsumable?.name);
		Assert.Empty(fgm.GetCaravan().inventory);
		Assert.Null(Listed("Vulnerary"));
		Assert.Equal("No items available.", menu.emptyNotifier.text);
		Assert.True(menu.mainChar.items[2].enabled);

		Click(menu.cam, menu.conHL);

		Assert.Null(logan.currentConsumable);
		Assert.Equal("Vulnerary", Assert.Single(fgm.GetCaravan().inventory).name);
		Assert.NotNull(Listed("Vulnerary"));
		Assert.False(menu.mainChar.items[2].enabled);
		Assert.Empty(StandIn.errors);
	}

	// A stock button removes its item by its index in the sorted caravan, and the item it replaces goes back.
	[Fact]
	public void EquippingOverAHeldItemTakesExactlyTheClickedOneAndReturnsTheOldOne()
	{
		StartOnTheMap();
		partyMember logan = fgm.GetParty()[0];
		logan.AddItem(new donut());
		fgm.GetCaravan().AddItem(new cherrybomb());
		partyMenu menu = Open();

		Click(menu.cam, Listed("Vulnerary"));

		Assert.Equal("Vulnerary", logan.currentConsumable.name);
		Assert.Equal(new[] { "Cherry Bomb", "Donut" }, Array.ConvertAll(fgm.GetCaravan().inventory, i => i.name));
		Assert.NotNull(Listed("Donut"));
		Assert.Empty(StandIn.errors);
	}
}
