/*
 * Drives the title scene with text commands through Host.Program.Do and checks the outcome on
 * disk, in PlayerPrefs and in the scene. Each delete test first arms Delete and clicks one entry
 * to raise the confirmation, then clicks a different entry, which must leave every file in place.
 * A second round of Delete and two clicks on the same entry removes that entry's file alone. The
 * last two tests skip the title scene: one runs a cutscene's blink against the eyelids of the fgm
 * prefab, the other wakes a peaceful avatar next to a snapping camera.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleSceneTests : IDisposable
{
	/// <summary>
	/// A unique folder per test instance, removed in Dispose if it was created.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "titletests-" + Guid.NewGuid().ToString("N"));

	public TitleSceneTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		loadingScreen.inst = null;
		OptionsMenu.inst = null;
		OptionsMenu.active = false;
		cutsceneActionReader.current = null;
		unit.timeScale = 1f;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		// Challenges get their own folder beside the saves, so each delete test counts only its
		// own kind of file.
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();
	}

	public void Dispose()
	{
		StandIn.Reset();
		fgm.cutscene = manager.cutscene = manager.cannotExecute = false;
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static void Do(string line)
	{
		// Fails on any non-null result from Do, then settles before the next command runs.
		Assert.Null(Host.Program.Do(line));
		Host.Program.Settle();
	}

	/// <summary>
	/// Sorted by name, so the comparison does not depend on the order in which the file system
	/// lists entries.
	/// </summary>
	static string[] Files(string path) { return Directory.GetFiles(path).Select(Path.GetFileName).OrderBy(f => f).ToArray(); }

	[Fact]
	public void LoadGameDeleteAsksOnTheClickedSaveCancelsOnAClickElsewhereAndDeletesOnASecondClick()
	{
		Host.Scenes.Start();
		// Both saves are written before the title scene loads, so the Load Game menu finds them.
		foreach (string name in new[] { "Ann", "Bob" }) gameSaveLoader.Save(new gameSave(true, name), name);
		SceneManager.LoadScene("newTitle");
		StandIn.Run(3f);
		Do("key Space");
		Do("click Campaign");
		Do("click Load Game");

		Do("click Delete");
		Do("click Ann");
		Assert.True(TitleMenu_LoadGameMenu.inst.deleteConfirmation.activeInHierarchy);
		// A click on another save cancels the pending delete: both files are still there.
		Do("click Bob");
		Assert.Equal(new[] { "Ann.flam", "Bob.flam" }, Files(gameSaveLoader.dataPath));

		Do("click Delete");
		Do("click Ann");
		// The second click on the same save confirms, which leaves only Bob.flam.
		Do("click Ann");

		Assert.Equal(new[] { "Bob.flam" }, Files(gameSaveLoader.dataPath));
		Assert.Equal("newTitle", SceneManager.GetActiveScene().name);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ChallengesDeleteAsksOnTheClickedChallengeCancelsOnAClickElsewhereAndDeletesOnASecondClick()
	{
		Host.Scenes.Start();
		Do("key Space");
		Do("click Challenges");
		foreach (string name in new[] { "One", "Two" })
		{
			// Each challenge is named by typing into the name field; the short wait comes before
			// Create.
			Do("click Challenge Name");
			Do("type " + name);
			Do("wait 0.1");
			Do("click Create");
		}

		Do("click Delete");
		Do("click One");
		Assert.True(TitleMenu_ChallengeMenu.inst.deleteConfirmation.activeInHierarchy);
		Do("click Two");
		Assert.Equal(new[] { "One.flch", "Two.flch" }, Files(flamChallengeLoader.dataPath));

		Do("click Delete");
		Do("click One");
		Do("click One");

		Assert.Equal(new[] { "Two.flch" }, Files(flamChallengeLoader.dataPath));
		Assert.Equal("newTitle", SceneManager.GetActiveScene().name);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void SettingsCheckboxesSetTheOnOffPrefsTheGameReads()
	{
		Host.Scenes.Start();
		Do("key Space");
		Do("click Settings");
		// -1 as the fallback means an unset key fails against both the expected 0 and 1.
		Assert.Equal((0, 1), (PlayerPrefs.GetInt("Edge Pan", -1), PlayerPrefs.GetInt("Ability Tooltip", -1)));

		Do("click Edge Pan");
		Do("click Ability Tooltip");

		Assert.Equal((1, 0), (PlayerPrefs.GetInt("Edge Pan", -1), PlayerPrefs.GetInt("Ability Tooltip", -1)));
		// A third click flips Edge Pan back to 0, which PrefCheckbox.IsTrue reads as false.
		Do("click Edge Pan");
		Assert.False(PrefCheckbox.IsTrue("Edge Pan"));
		Assert.Empty(StandIn.errors);
	}

	// A cutscene's blink closes the game manager's lids, and the cutscene goes on once they are shut.
	[Fact]
	public void ACutscenesBlinkClosesTheGameManagersLidsAndEnds()
	{
		Host.Scenes.RegisterPrefabs();
		KnowledgeEyelids lids = tools.CreateFromResources("fgm").GetComponentInChildren<KnowledgeEyelids>();
		var scene = new GameObject("cutscene");
		scene.SetActive(false);
		scene.AddComponent<cutsceneActionReader>().arr = new[] { new cutsceneActionReader.action { text = "/blink:true" } };
		scene.SetActive(true);

		StandIn.Run(1f);

		// The lids shut at -5 and +5 on y, and once the blink action is done no cutscene reader
		// stays current.
		Assert.Equal(new Vector3(0, -5, 0), lids.transform.Find("Upper Eyelid").localPosition);
		Assert.Equal(new Vector3(0, 5, 0), lids.transform.Find("Lower Eyelid").localPosition);
		Assert.Null(cutsceneActionReader.current);
		Assert.Empty(StandIn.errors);
	}

	// A peaceful scene's avatar gets its body (the drag simulator) where it stands.
	[Fact]
	public void APeacefulAvatarGetsItsBodyWhereItStands()
	{
		Host.Scenes.RegisterPrefabs();
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<camSnapper>();
		var go = new GameObject("Avatar");
		// Kept inactive until both the drawer and the avatar are added, so they wake together at
		// (40, -20).
		go.SetActive(false);
		go.transform.position = new Vector3(40, -20, 0);
		go.AddComponent<peaceDrawer>();
		var avatar = go.AddComponent<peacefulAvatar>();

		go.SetActive(true);

		Assert.Equal(new Vector2(40, -20), avatar.TruePos());
		Assert.Empty(StandIn.errors);
	}
}
