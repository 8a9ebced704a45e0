/*
 * Drives the game through Host.Program's text commands (keys, clicks, typing, waits) from a
 * started scene host, then checks the active scene, the menu text Host.View shows, the save file
 * on disk and StandIn's error list. The constructor clears the shared statics, points
 * GAME_DATA_DIR at a fresh temp folder and recomputes both loader paths before starting the
 * scenes. Dispose deletes that folder.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "playertests-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// The save and challenge paths are reassigned after GAME_DATA_DIR is set, so this test's files
	/// go under its own folder rather than one an earlier test fixed.
	/// </summary>
	public PlayerTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		loadingScreen.inst = null;
		unit.timeScale = 1f;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();
		Host.Scenes.Start();
	}

	public void Dispose()
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	/// <summary>
	/// A non-null result from Host.Program.Do fails the test at that command, and each accepted
	/// command is settled before the next line runs.
	/// </summary>
	static void Do(string line)
	{
		Assert.Null(Host.Program.Do(line));
		Host.Program.Settle();
	}

	[Fact]
	public void ANewGameRefusesAnEmptyNameThenSavesAndLoadsTheFirstScene()
	{
		Do("key Space");
		Do("click Campaign");
		Do("click New Game");
		Do("key Return");
		// With no name typed, Start is expected to return something non-null and leave the title
		// scene active; the next lines then type a name and confirm it.
		Assert.NotNull(Host.Program.Do("click Start"));
		Assert.Equal("newTitle", SceneManager.GetActiveScene().name);

		Do("type Ann");
		Do("key Return");

		Assert.True(File.Exists(Path.Combine(gameSaveLoader.dataPath, "Ann.flam")));
		Assert.Equal("developmentNotice", SceneManager.GetActiveScene().name);
		Assert.Equal("Ann", fgm.CurrentSave().saveName);
		Assert.Empty(StandIn.errors);
	}

	// Past the title, Escape opens the pause menu; its Options and Feedback open those menus, whose Back comes back to
	// it, and its Title goes back to the title.
	[Fact]
	public void ThePauseMenuOpensTheOptionsAndFeedbackAndGoesBackToTheTitle()
	{
		// Before the title is passed, Escape must not open the pause menu.
		Do("key Escape");
		Assert.False(systemMenu.active);
		Do("key Space");
		Do("click Campaign");
		Do("click New Game");
		Do("type Ann");
		Do("key Return");
		Do("wait 1");
		Do("key Escape");
		Assert.Equal("[developmentNotice]\n  [RESUME]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());

		Do("click Options");
		Assert.Contains("[MASTER VOLUME]", Host.View.Show());
		Do("click Back");
		Do("click Feedback");
		Assert.StartsWith("[developmentNotice]\n  [Name:]\n  [Message:]\n  [EMAIL]", Host.View.Show());
		Do("click Back");
		Assert.True(systemMenu.active);
		Do("click Title");
		Assert.Equal("newTitle", SceneManager.GetActiveScene().name);
		Assert.Empty(StandIn.errors);
	}
}
