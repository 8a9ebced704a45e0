/*
 * Each test either drives the game from its start scene through host commands or builds a scene's
 * objects by hand on a chapter save. It then checks what the data gives and that nothing reached
 * StandIn.errors. The constructor and Dispose clear the static instances and flags the game keeps
 * between scenes, so no test sees another's objects, and each test gets its own temporary data
 * directory. Do, Frames and Press step the host, the frames and the Space key.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The data files in Resources/ as the jobs read them: the chapter saves, the job table (abilities, stats,
// promotions), the camp conversations and the copy of the build settings.
public class DataTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own directory; it becomes
	/// GAME_DATA_DIR and is deleted with its contents in Dispose.
	/// </summary>
	readonly string dir = Directory.CreateTempSubdirectory("datatests-").FullName;

	/// <summary>
	/// The static inst fields and flags outlive a test, so they are cleared before anything is
	/// created; if they stayed set, an earlier test's objects or state would carry into this one.
	/// </summary>
	public DataTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		characterManager.inst = null;
		abilityPrefabs.inst = null;
		spriteRef.inst = null;
		jobNames.inst = null;
		dialogueScreen.inst = null;
		dialogueScreen.doingCutscene = false;
		loadingScreen.inst = null;
		loadingScreen.isLoading = false;
		loadingScreen.done = true;
		manager.inst = null;
		player.inst = null;
		winner.inst = null;
		Pathfinder.inst = null;
		Gridmap.inst = null;
		mapInfo.inst = null;
		camScript.inst = null;
		uiCam.inst = null;
		totalUI.inst = null;
		manager.stillActing = manager.preventTurnEnd = manager.STAYONNOPHASE = manager.totalPause = false;
		manager.cutscene = manager.cannotExecute = fgm.cutscene = preparationsMenu.preparing = false;
		cutsceneActionReader.current = cutsceneActionReader.currentScene = null;
		unit.timeScale = 1f;
		unit.GlobalDamageCheckers.Clear();
		FInput.mousePosition = Vector3.zero;
		// The data directory is set first; the save and challenge paths below are then rebuilt for
		// this test from the persistent data path and the game's version.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();
	}

	public void Dispose()
	{
		StandIn.Reset();
		fgm.cutscene = manager.cutscene = manager.cannotExecute = false;
		mapInfo.inst = null;
		camScript.inst = null;
		uiCam.inst = null;
		totalUI.inst = null;
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// Runs one host command. The test fails at once unless the command returns null, and Settle is
	/// called before the next step reads the game.
	/// </summary>
	static void Do(string line)
	{
		Assert.Null(Host.Program.Do(line));
		Host.Program.Settle();
	}

	/// <summary>
	/// Runs n frames one at a time; n of zero or less runs none.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) StandIn.Frame(); }

	/// <summary>
	/// Space is held for exactly one frame, then four seconds of game time pass so the next
	/// dialogue line is in before it is read.
	/// </summary>
	static void Press()
	{
		StandIn.KeyDown(KeyCode.Space);
		StandIn.Frame();
		StandIn.KeyUp(KeyCode.Space);
		StandIn.Run(4f);
	}

	// The game manager from the start's prefab, on a chapter's save.
	static void OnSave(string save)
	{
		Host.Scenes.RegisterPrefabs();
		tools.CreateFromResources("fgm");
		// The save is read by name under Resources/saves, so "CH2" reads saves/CH2.
		fgm.LoadSave(gameSaveLoader.LoadFromResources("saves/" + save));
	}

	/// <summary>
	/// Gives the type names of the unit's non-null powers in slot order; empty slots are dropped,
	/// so a unit allowed one ability gives a one-item array.
	/// </summary>
	static string[] Powers(unit u) { return u.powers.Where(p => p != null).Select(p => p.GetType().Name).ToArray(); }

	[Theory]
	[InlineData("Chapter 2", 4, "nochwood")]
	[InlineData("Chapter 3", 6, "meadow")]
	public void ALaterChapterFromTheStartIsSavedUnderTheTypedNameAndGoesOnToTheMap(string chapter, int partySize, string at)
	{
		Host.Scenes.Start();
		Do("key Space");
		Do("click Campaign");
		Do("click New Game");
		Do("type Ann");
		Do("click " + chapter);

		Assert.Equal("abbolMap", SceneManager.GetActiveScene().name);
		// The save is read back from disk under the typed name plus ".flam", not from the live
		// manager, so this checks what was written.
		gameSave saved = gameSaveLoader.Load("Ann.flam");
		Assert.Equal(("Ann", partySize, at, false), (saved.saveName, saved.saveCaravan.party.Length, saved.lastLoc, saved.toIntro));
		Assert.Equal("Ann", fgm.CurrentSave().saveName);
		Assert.True(fgm.CurrentSave().HasFact("deliah_in_party"));
		// The variables' table keeps its room for what play sets next.
		gameSave.IncrementRelationship(flamChar.Logan, flamChar.Deliah);
		// One increment reads back as level 1, so the pair's relationship starts at zero in a new
		// chapter save.
		Assert.Equal(1, gameSave.RelationshipLevel(flamChar.Logan, flamChar.Deliah));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void InBattleAPartyMemberAndAnEnemyOfAJobEachHaveTheirTwoAbilitiesAndTheEnemyPlans()
	{
		OnSave("CH2");
		// A level's scene: its objects as AITests builds them, the manager, a spawner for Hommel, one for an enemy
		// archer and a grunt spawner.
		AITests.BattleScene();
		AITests.Manager();
		var ally = new GameObject("ally").AddComponent<newSpawner>();
		ally.character = flamChar.Hommel;
		ally.transform.position = new Vector3(40, 48, 0);
		var archer = new GameObject("archer").AddComponent<newSpawner>();
		archer.job = fjob.Archer;
		archer.team = 1;
		archer.transform.position = new Vector3(280, 48, 0);
		var spawner = new GameObject("grunt").AddComponent<enemySpawner>();
		spawner.job = fjob.Swordsman;
		spawner.level = 3;
		spawner.team = 1;
		spawner.transform.position = new Vector3(120, 48, 0);

		// Runs up to 900 frames until the planning phase is reached with no AI still planning. The
		// cap keeps a stuck battle from hanging the test, and the next assertion fails if the loop
		// stopped on the cap.
		for (int n = 0; n < 900 && (manager.GetCurrentState() != transition.PLANNING_PHASE || manager.inst.waitingForAIs); n++) StandIn.Frame();
		Assert.False(manager.inst.waitingForAIs);
		unit hommel = ally.Spawned(), grunt = spawner.spawned;
		Assert.Equal(new[] { "charge", "block" }, Powers(hommel));
		Assert.Equal(new[] { "shoot", "dodge" }, Powers(archer.Spawned()));
		// The grunt spawner allows one ability: its job's first.
		Assert.Equal(new[] { "lunge" }, Powers(grunt));
		// The grunt targets Hommel, the only unit spawned without team 1.
		Assert.Same(hommel, grunt.aggroTarget);
		Assert.Equal(new[] { grunt.powers[0] }, grunt.AbilitiesPlanned());
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ALevelTenSoldierIsOfferedTheWarriorAndAWarriorAtTwentyTheChampion()
	{
		OnSave("CH3");
		partyMember logan = fgm.GetCaravan().CallPartyMember(flamChar.Logan);
		// Level 9 cannot upgrade and level 10 can, so 10 is the first level that offers a
		// promotion.
		logan.level = 9;
		Assert.False(logan.CanUpgrade());
		logan.level = 10;
		Assert.True(logan.CanUpgrade());
		Assert.Equal(new[] { fjob.Warrior }, rankUpScreen.UpgradesForMan(logan.ToMan()));

		// A man promoted with a gauntlet in hand (as the team drafter promotes) gains the job's bonus on his own
		// strength, the gauntlet's 2 staying the gauntlet's.
		man plain = new man(logan.ToMan()), armed = new man(logan.ToMan());
		armed.currentWeapon = new gauntlet();
		plain.Promote(fjob.Warrior);
		armed.Promote(fjob.Warrior);
		// While holding the gauntlet, the armed copy reads 2 more strength than the plain one;
		// once it is removed the two match, so the promotion did not add the gauntlet's 2 to his
		// own strength.
		Assert.Equal(plain.strength + 2, armed.strength);
		armed.currentWeapon = null;
		Assert.Equal(plain.strength, armed.strength);

		// Promotion to Warrior raises vitality by exactly 2 and adds brawl after charge and block.
		int vitality = logan.vitality;
		logan.Promote(fjob.Warrior);
		Assert.Equal(vitality + 2, logan.vitality);
		man warrior = logan.ToMan();
		Assert.Equal(new[] { "charge", "block", "brawl" }, warrior.powers.Where(p => p != null).Select(p => p.GetType().Name));
		// As a level 10 Warrior he has no further upgrade; only at level 20 is Champion offered.
		Assert.False(logan.CanUpgrade());
		logan.level = 20;
		Assert.Equal(new[] { fjob.Champion }, rankUpScreen.UpgradesForMan(logan.ToMan()));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AtTheCampfireLoganAndDeliahTalkInTheSectionOfTheirNextTier()
	{
		OnSave("CH2");
		// Talked at tier 1, now at 25: tier 2's talk is next.
		gameSave.SetString("deliah_x_logan_level", "25");
		gameSave.SetRelationshipLastConvoLevel(flamChar.Logan, flamChar.Deliah, 10);
		// The camp's scene: its camera, the menu with its script reader, and a seat for each of the two.
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 100;
		cam.transform.position = new Vector3(0, 0, -10);
		var camp = new GameObject("camp");
		// The camp stays inactive while its components are added, so they wake only once the
		// reader's settings and both seats are in place.
		camp.SetActive(false);
		var reader = camp.AddComponent<cutsceneActionReader>();
		reader.runOnStart = reader.runAfterPreparation = false;
		reader.arr = new[] { new cutsceneActionReader.action() };
		camp.AddComponent<campConvoMenu>();
		// Builds one character's seat at x: a manRef and campfireAlly, with the exit button at y
		// -40 and the talk button at y 0, which is returned.
		button Seat(flamChar c, float x)
		{
			var seat = new GameObject(c.ToString());
			seat.transform.SetParent(camp.transform);
			seat.AddComponent<manRef>();
			var ally = seat.AddComponent<campfireAlly>();
			ally.character = c;
			// Builds a clickable button at (x, y) with a 20 by 20 collider for the mouse and a
			// two-frame looping bob.
			button Button(float y)
			{
				var go = new GameObject("button");
				go.transform.SetParent(seat.transform);
				go.transform.position = new Vector3(x, y, 0);
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<BoxCollider2D>().size = new Vector2(20, 20);
				var bob = go.AddComponent<displaceAnim>();
				bob.frames = new[] { Vector2.zero, Vector2.up };
				bob.loop = true;
				return go.AddComponent<button>();
			}
			ally.exitButton = Button(-40);
			return ally.talkButton = Button(0);
		}
		button logan = Seat(flamChar.Logan, -50), deliah = Seat(flamChar.Deliah, 50);
		camp.SetActive(true);
		Frames(5);
		// Frames between the move, the press and the release let the game read each input on its
		// own frame.
		void Click(button b)
		{
			StandIn.MoveMouse(Camera.main.WorldToScreenPoint(b.transform.position));
			Frames(2);
			StandIn.MouseDown(0);
			Frames(1);
			StandIn.MouseUp(0);
			Frames(2);
		}
		// Clicking Logan's talk button, then Deliah's, starts their talk; four seconds let its
		// first line come in.
		Click(logan);
		Click(deliah);
		StandIn.Run(4f);

		dialogueScreen screen = dialogueScreen.inst;
		Assert.Equal("Deliah", screen.name.text.Split('<')[0]);
		Assert.StartsWith("Logan, campfire talk 2.", screen.currentText.text);
		Press();
		Assert.Equal("Logan", screen.name.text.Split('<')[0]);
		Assert.StartsWith("Deliah, campfire talk 2.", screen.currentText.text);
		Press();
		// The last talk is now recorded at 20, the tier just talked, not at the current level of
		// 25.
		Assert.Equal(20, gameSave.RelationshipLastConvoLevel(flamChar.Logan, flamChar.Deliah));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void TheDebugScreenFromTheStartShowsAButtonForEachSceneOfTheBuild()
	{
		DebugScreen screen = null;
		// The debug scene's contents: its camera and the debug screen with its first scene button.
		void Build(Scene s, LoadSceneMode mode)
		{
			if (s.name != "DebugScreen") return;
			var cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			var go = new GameObject("DebugScreen");
			go.SetActive(false);
			screen = go.AddComponent<DebugScreen>();
			var first = new GameObject("scene");
			first.transform.SetParent(go.transform);
			first.AddComponent<TextMesh>();
			first.AddComponent<BoxCollider2D>().size = new Vector2(90, 8);
			screen.firstSceneButton = first.AddComponent<menuButton>();
			go.SetActive(true);
		}
		// The handler is removed in finally so a failed test does not leave it on SceneManager for
		// later tests.
		SceneManager.sceneLoaded += Build;
		try
		{
			Host.Scenes.Start();
			Do("key Space");
			// The Win button, Alpha5 and Space are held together for one frame, then all are
			// released.
			StandIn.ButtonDown("Win");
			StandIn.KeyDown(KeyCode.Alpha5);
			StandIn.KeyDown(KeyCode.Space);
			Frames(1);
			StandIn.ButtonUp("Win");
			StandIn.KeyUp(KeyCode.Alpha5);
			StandIn.KeyUp(KeyCode.Space);
			Host.Program.Settle();
		}
		finally { SceneManager.sceneLoaded -= Build; }

		Assert.Equal("DebugScreen", SceneManager.GetActiveScene().name);
		// Collects the text of each TextMesh under the screen, then of any top-level menuButton,
		// so buttons count wherever they sit.
		string[] shown = screen.GetComponentsInChildren<TextMesh>().Select(t => t.text).Concat(UnityEngine.Object.FindObjectsOfType<menuButton>().Where(b => b.transform.parent == null).Select(b => b.GetComponent<TextMesh>().text)).ToArray();
		Assert.Equal(21, shown.Length);
		Assert.Equal("newTitle", shown[0]);
		Assert.Contains("titlecard - ch1", shown);
		Assert.Contains("abbolMap", shown);
		Assert.Empty(StandIn.errors);
	}
}
