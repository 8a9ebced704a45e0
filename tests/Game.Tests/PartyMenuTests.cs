/*
 * Opens the party menu over a world map built from the fgm prefab and its debug save. It checks
 * what the menu shows and how clicks move items and promote a member. The constructor clears the
 * singletons and flags the menu code reads and registers the prefabs; Dispose clears the open
 * flags and the temp data folder. StartOnTheMap creates the loading screen, the game manager and
 * an inactive map avatar. Open sets partyMenu.enabled and waits. Click presses and releases over a
 * component's position seen through the menu's camera.
 */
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
	}

	public void Dispose()
	{
		StandIn.Reset();
		// These flags are static and would stay set for the next test, so they are cleared even if
		// a test ends early.
		partyMenu.enabled = rankUpScreen.active = false;
		worldMapAvatar.inst = null;
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static T Part<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		// Passing false keeps the new child's zero local position, so it sits exactly on its
		// parent.
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) StandIn.Frame(); }

	static void Click(Camera cam, Component on)
	{
		// The camera passed in, the menu's own, turns the target's world position into the
		// pointer's screen point.
		StandIn.MoveMouse(cam.WorldToScreenPoint(on.transform.position));
		Frames(2);
		StandIn.MouseDown(0);
		Frames(1);
		StandIn.MouseUp(0);
		Frames(2);
	}

	static partyMenuItem Listed(string name)
	{
		// Only rows holding an item are searched. The first whose item name matches is returned,
		// or null if none does, which lets tests check that an item has left the list.
		return Array.Find(UnityEngine.Object.FindObjectsOfType<partyMenuItem>(), i => i.current != null && i.current.name == name);
	}

	// The game manager with the debug save (Logan, 100 silver, a Vulnerary in the caravan) and the party menu
	// it makes, on the world map the menu opens over.
	static void StartOnTheMap()
	{
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
		tools.CreateFromResources("fgm");
		// The menu looks for the map's avatar.
		var map = new GameObject("World Map");
		GameObject avatar = Part<Transform>(map, "Avatar").gameObject;
		avatar.SetActive(false);
		worldMapAvatar.inst = avatar.AddComponent<worldMapAvatar>();
		Frames(3);
	}

	// What the map's party button does, then time for the menu to slide in.
	static partyMenu Open()
	{
		partyMenu.enabled = true;
		// 120 frames let the menu slide in; the first test then expects the menu camera's local y
		// to be within 1 of zero.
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
		// The click moves the Vulnerary from the caravan to Logan's consumable, which the main
		// panel marks by enabling items[2].
		Click(menu.cam, vulnerary);

		Assert.Equal("Vulnerary", logan.currentConsumable?.name);
		Assert.Empty(fgm.GetCaravan().inventory);
		Assert.Null(Listed("Vulnerary"));
		Assert.Equal("No items available.", menu.emptyNotifier.text);
		Assert.True(menu.mainChar.items[2].enabled);

		// Clicking conHL reverses the move: the consumable returns to the caravan and its row
		// reappears.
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
		// Logan now holds a Donut and the caravan holds a Cherry Bomb beside the Vulnerary, so
		// taking the wrong index would remove the wrong item.
		logan.AddItem(new donut());
		fgm.GetCaravan().AddItem(new cherrybomb());
		partyMenu menu = Open();

		Click(menu.cam, Listed("Vulnerary"));

		Assert.Equal("Vulnerary", logan.currentConsumable.name);
		// The replaced Donut returns to the caravan, which ends up in name order.
		Assert.Equal(new[] { "Cherry Bomb", "Donut" }, Array.ConvertAll(fgm.GetCaravan().inventory, i => i.name));
		Assert.NotNull(Listed("Donut"));
		Assert.Empty(StandIn.errors);
	}

	// With the job table in Resources: a soldier at level 10 is offered the warrior, whose growth row adds 2 vitality.
	[Fact]
	public void PromoteAtLevelTenOffersTheNextJobAndPromotesTheMemberToIt()
	{
		rankUpScreen.active = false;
		StartOnTheMap();
		partyMember logan = fgm.GetParty()[0];
		logan.level = 10;
		// Vitality is read before promotion so that the +2 growth can be checked against it.
		int vitality = logan.vitality;
		// The map avatar's look, which the promotion refreshes.
		manRef look = Part<manRef>(worldMapAvatar.inst.gameObject, "Logan");
		look.overrideCharacter = flamChar.Logan;
		look.checkPartyForCharacter = true;
		worldMapAvatar.inst.pd = look.gameObject.AddComponent<peaceDrawer>();
		partyMenu menu = Open();

		Click(menu.cam, menu.rankUpButton);
		Frames(60);
		rankUpScreen up = menu.classUpgrade;
		// Only the first choice is shown; the second choice's object stays inactive.
		Assert.Equal(fjob.Warrior, up.choices[0].current.jobType);
		Assert.False(up.choices[1].gameObject.activeSelf);
		Click(menu.cam, up.clickToPromote);
		Frames(120);

		// After promotion the old job is kept as the only entry in prevJobs, and the avatar's
		// drawer shows the new job.
		Assert.Equal((fjob.Warrior, fjob.Soldier, vitality + 2), (logan.job, Assert.Single(logan.prevJobs), logan.vitality));
		Assert.Same(logan, menu.mainChar.currentPM);
		Assert.Equal(fjob.Warrior, worldMapAvatar.inst.pd.selfMan.jobType);
		Assert.False(up.clickToPromote.gameObject.activeSelf);
		Assert.Empty(StandIn.errors);
	}
}
