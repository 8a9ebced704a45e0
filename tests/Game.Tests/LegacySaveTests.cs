using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LegacySaveTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "legacysavetests-" + Guid.NewGuid().ToString("N"));
	readonly string workingDir = Directory.GetCurrentDirectory();

	public LegacySaveTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		currentGame.inst = null;
		loadingScreen.inst = null;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// The legacy saves are written to the working directory.
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(workingDir);
		currentGame.inst = null;
		StandIn.Reset();
		Directory.Delete(dir, true);
	}

	// The hero made on the creation screen, armed as it hands him on, starts a new legacy game: the save is
	// written and read back with the hero's and each follower's weapon, and the names stay whole through
	// the new game and a later load.
	[Fact]
	public void NewGameSavesAndReadsBackArmedHeroes()
	{
		Host.Scenes.RegisterPrefabs();
		tools.CreateFromResources("fgm");
		var game = new GameObject("game").AddComponent<currentGame>();
		game.possibleFollowerJobs = new[] { 1, 6 };
		var hero = new man { jobType = fjob.Soldier, GenerateRandom = true, level = 10 };
		hero.KickStart();
		hero.name = "fenn";
		hero.currentWeapon = new battleWeapon();

		currentGame.NewGame(hero, 5, 0);

		Assert.True(File.Exists("save0.xml"));
		Assert.NotSame(hero, currentGame.GetHero());
		foreach (man m in new[] { currentGame.GetHero(), currentGame.GetFollowers()[0], currentGame.GetFollowers()[4] })
			Assert.Same(m, m.currentWeapon.selfMan);
		Assert.Equal(fjob.Soldier, currentGame.GetHero().jobType);
		string follower = saveLoad.ReadXML("save0.xml").followers[0].name;
		currentGame.LoadGame(0);
		Assert.Equal("fenn", currentGame.GetHero().name);
		Assert.Equal(follower, currentGame.GetFollowers()[0].name);
		Assert.Empty(StandIn.errors);
	}

	// A copy of the game object, its name longer ("game (1)"), wakes first: it is removed and the game object
	// itself becomes the instance and stays.
	[Fact]
	public void ACopyWithALongerNameNeverBecomesTheInstance()
	{
		new GameObject("game (1)").AddComponent<currentGame>();
		var game = new GameObject("game").AddComponent<currentGame>();

		StandIn.Frame();

		Assert.Same(game, currentGame.inst);
		Assert.True(game != null);
		Assert.Empty(StandIn.errors);
	}
}
