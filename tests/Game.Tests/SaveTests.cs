/*
 * Exercises save and challenge persistence: gameSaveLoader and flamChallengeLoader writing,
 * listing, loading and deleting files; fgm's current-save and copy calls; and the challenge menu's
 * create button. Each test starts from cleared statics and a temp folder named by a new GUID.
 * Dispose deletes that folder. Tests that need a current save build the game manager from
 * resources first, and several list the saves once before writing, as the title screen does.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "savetests-" + Guid.NewGuid().ToString("N"));

	public SaveTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		characterManager.inst = null;
		partyMenu.inst = null;
		saveScreen.lastMade = "";
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// Both folders are fixed on the classes' first use; set them as they are computed, under the fresh folder.
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();
	}

	public void Dispose()
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// The persistent game manager from the start's prefab (Logan begins as a Soldier). Its Awake loads the job
	// tables and the default save.
	static fgm MakeGameManager()
	{
		// Prefabs are registered first so that CreateFromResources can find "fgm".
		Host.Scenes.RegisterPrefabs();
		return tools.CreateFromResources("fgm").GetComponent<fgm>();
	}

	[Fact]
	public void NewGameIsSavedAndListedWithItsPartyFactsAndSilver()
	{
		MakeGameManager();
		// The title screen lists the saves (making their folder) before the new-game menu saves one.
		Assert.Empty(gameSaveLoader.AllSaves());

		var gs = new gameSave(true, "Ann");
		gs.saveCaravan.Earn(42);
		gameSaveLoader.Save(gs, gs.saveName);

		gameSave[] all = gameSaveLoader.AllSaves();
		gameSave back = Assert.Single(all);
		Assert.Equal("Ann.flam", back.file_name);
		// The same checks run on the listed save and on a separate Load of Ann.flam, so both ways
		// of reading the file must agree.
		foreach (gameSave s in new[] { back, gameSaveLoader.Load("Ann.flam") })
		{
			Assert.Equal("Ann", s.saveName);
			Assert.True(s.toIntro);
			partyMember logan = Assert.Single(s.saveCaravan.party);
			Assert.Equal(flamChar.Logan, logan.character);
			Assert.Equal((1, 18, 5, 4, 3), (logan.level, logan.vitality, logan.strength, logan.speed, logan.range));
			Assert.Equal(42, s.saveCaravan.silver);
			Assert.Equal(new[] { "Hiking Boots", "Vulnerary" }, Array.ConvertAll(s.saveCaravan.inventory, i => i.name));
			Assert.Equal(new[] { "logan_in_party" }, s.facts);
			// The fact is stored as "logan_in_party" but found with other casing, so HasFact
			// ignores case.
			Assert.True(s.HasFact("Logan_In_Party"));
			Assert.Equal("forestEdge", s.variables.Get("mapState_forestEdge"));
			Assert.True(s.forestState.states[0].discovered);
		}
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ChallengeIsSavedListedAndLoaded()
	{
		Assert.Empty(flamChallengeLoader.AllChallenges());

		flamChallengeLoader.Save(new flamChallenge("T") { mapName = "nochwood", unplayable = false }, "T");

		flamChallenge listed = Assert.Single(flamChallengeLoader.AllChallenges());
		Assert.Equal(("T", "nochwood", false), (listed.challengeName, listed.mapName, listed.unplayable));
		// Saving under "T" writes the file the loader then reads back as "T.flch".
		flamChallenge loaded = flamChallengeLoader.Load("T.flch");
		Assert.Equal(("T", "nochwood", false), (loaded.challengeName, loaded.mapName, loaded.unplayable));
	}

	[Fact]
	public void WithoutATitleMenuTheGameStartsOnTheDebugSaveFromResources()
	{
		MakeGameManager();

		gameSave s = fgm.CurrentSave();
		Assert.Equal("DEBUG", s.saveName);
		partyMember logan = Assert.Single(s.saveCaravan.party);
		Assert.Equal((flamChar.Logan, 5, 14), (logan.character, logan.level, logan.vitality));
		Assert.Equal(100, s.saveCaravan.silver);
		Assert.Equal("Vulnerary", Assert.Single(s.saveCaravan.inventory).name);
		Assert.True(s.HasFact("logan_in_party"));
		Assert.Equal(10, s.forestState.states.Length);
		Assert.Empty(StandIn.errors);
	}

	/// <summary>
	/// Names are sorted so the checks do not depend on the order AllSaves returns files in.
	/// </summary>
	static string[] Names(gameSave[] saves)
	{
		string[] names = Array.ConvertAll(saves, s => s.GetFullName());
		Array.Sort(names);
		return names;
	}

	[Fact]
	public void InGameSaveOverwritesItsFileAndCopiesTakeTheNextFreeIndex()
	{
		MakeGameManager();
		gameSaveLoader.AllSaves(); // the title screen's listing
		var gs = new gameSave(true, "Ann");
		gameSaveLoader.Save(gs, gs.saveName);
		fgm.LoadSave(gs);
		gs.saveCaravan.Earn(5);

		Assert.Equal("Ann", fgm.SaveCurrent());
		// Each copy takes the next free three-digit suffix: the first is Ann_000 and the next
		// Ann_001. The original Ann file is kept, and gs itself is not marked as a copy.
		Assert.Equal("Ann_000", fgm.SaveCurrentAsCopy());
		Assert.Equal("Ann_001", fgm.SaveCurrentAsCopy());
		Assert.False(gs.isCopy);

		gameSave[] all = gameSaveLoader.AllSaves();
		Assert.Equal(new[] { "Ann", "Ann_000", "Ann_001" }, Names(all));
		// Every file, copies included, holds the name Ann, has toIntro cleared and carries the 5
		// silver earned after loading, so only the file name tells a copy apart.
		Assert.All(all, s => Assert.Equal(("Ann", false, 5), (s.saveName, s.toIntro, s.saveCaravan.silver)));

		// The load menu deletes the save shown in a copy's slot.
		gameSaveLoader.Delete(Array.Find(all, s => s.GetFullName() == "Ann_000"));
		// Deleting Ann_000 leaves Ann_001 under its own name; the remaining copies are not
		// renumbered.
		Assert.Equal(new[] { "Ann", "Ann_001" }, Names(gameSaveLoader.AllSaves()));
	}

	[Fact]
	public void FirstListingDeletesNewGamesNeverPlayed()
	{
		MakeGameManager();
		gameSaveLoader.AllSaves(); // the title screen's listing
		foreach (string name in new[] { "Ann", "Cid" })
			gameSaveLoader.Save(new gameSave(true, name), name);
		// Only Cid is loaded and saved through fgm; Ann stays as a new game that was never played.
		fgm.LoadSave(gameSaveLoader.Load("Cid.flam"));
		fgm.SaveCurrent();

		Assert.Equal(new[] { "Ann", "Cid" }, Names(gameSaveLoader.AllSaves()));
		// The plain listing above still shows both saves, while AllSaves(true) leaves out Ann and
		// removes its file from disk.
		Assert.Equal(new[] { "Cid" }, Names(gameSaveLoader.AllSaves(true)));
		Assert.False(File.Exists(Path.Combine(gameSaveLoader.dataPath, "Ann.flam")));
	}

	/// <summary>
	/// Makes a bare menuButton on a new GameObject, placed under parent when one is given.
	/// </summary>
	static menuButton Button(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		return go.AddComponent<menuButton>();
	}

	[Fact]
	public void ChallengeMenuRefusesToCreateANameAlreadyOnDisk()
	{
		flamChallengeLoader.AllChallenges(); // the title screen's listing
		flamChallengeLoader.Save(new flamChallenge("Tor"), "Tor");
		var host = new GameObject("Challenge Menu");
		// The host stays inactive while its fields are wired, so the menu's Awake and OnEnable run
		// only at SetActive(true) below, after every reference is assigned.
		host.SetActive(false);
		var menu = host.AddComponent<TitleMenu_ChallengeMenu>();
		menuButton slot = Button("Slot", host.transform);
		slot.gameObject.AddComponent<menuMouseOver>();
		foreach (string n in new[] { "Save Name", "Last Location", "Time" })
			new GameObject(n).AddComponent<TextMesh>().transform.SetParent(slot.transform);
		Button("EditBtn", slot.transform);
		menu.regButtons = new[] { slot };
		menu.upBtn = Button("Up");
		menu.downBtn = Button("Down");
		menu.pageDisplay = new GameObject("Page").AddComponent<TextMesh>();
		menu.deleteBtn = Button("Delete");
		new GameObject("X").transform.SetParent(menu.deleteBtn.transform);
		menu.deleteConfirmation = new GameObject("Confirm");
		menu.createBtn = Button("Create");
		menu.createTextField = new GameObject("Name").AddComponent<menuTextField>();
		menu.folderButton = Button("Folder");
		host.SetActive(true);

		menu.createTextField.SetText("New");
		// A frame runs after each name change so that the menu can re-check the name. A new name
		// enables Create, and "Tor", which is already saved on disk, disables it.
		StandIn.Frame();
		Assert.True(menu.createBtn.active);
		menu.createTextField.SetText("Tor");
		StandIn.Frame();
		Assert.False(menu.createBtn.active);
		Assert.Empty(StandIn.errors);
	}
}
