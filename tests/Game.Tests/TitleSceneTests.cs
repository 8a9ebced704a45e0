using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleSceneTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "titletests-" + Guid.NewGuid().ToString("N"));

	public TitleSceneTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		loadingScreen.inst = null;
		unit.timeScale = 1f;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();
	}

	public void Dispose()
	{
		StandIn.Reset();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static void Do(string line)
	{
		Assert.Null(Host.Program.Do(line));
		Host.Program.Settle();
	}

	static string[] Files(string path) { return Directory.GetFiles(path).Select(Path.GetFileName).OrderBy(f => f).ToArray(); }

	[Fact]
	public void LoadGameDeleteAsksOnTheClickedSaveCancelsOnAClickElsewhereAndDeletesOnASecondClick()
	{
		Host.Scenes.Start();
		foreach (string name in new[] { "Ann", "Bob" }) gameSaveLoader.Save(new gameSave(true, name), name);
		SceneManager.LoadScene("newTitle");
		StandIn.Run(3f);
		Do("key Space");
		Do("click Campaign");
		Do("click Load Game");

		Do("click Delete");
		Do("click Ann");
		Assert.True(TitleMenu_LoadGameMenu.inst.deleteConfirmation.activeInHierarchy);
		Do("click Bob");
		Assert.Equal(new[] { "Ann.flam", "Bob.flam" }, Files(gameSaveLoader.dataPath));

		Do("click Delete");
		Do("click Ann");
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
}
