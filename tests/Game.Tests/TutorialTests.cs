/*
 * Sets up the tutorial's opening in the constructor and checks that its third line waits for a
 * camera pan before moving on. The constructor clears static instances, counters and flags,
 * creates the fgm prefab, and wires the camera's tutorialManager to its text, anchor, confirm icon
 * and two spawners while the camera is inactive. ReadThenPress waits for the current text to
 * finish and then taps Return. The test reads two lines, holds still for two seconds to show that
 * nothing happens, then drags the mouse with the pan button held and expects the next line.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests : IDisposable
{
	readonly tutorialManager tut;
	readonly string dir = Directory.CreateTempSubdirectory("ttut").FullName;

	// The tutorial scene: the persistent fgm (from the start's prefab), the battle camera carrying the
	// tutorialManager, its text box and confirm icon, the zoom button, and the spawners of Logan and the enemy.
	public TutorialTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		player.inst = null;
		spriteRef.inst = null;
		abilityPrefabs.inst = null;
		nameGen.inst = null;
		manager.inst = null;
		camScript.inst = null;
		zoomButton.inst = null;
		// A static counter that would otherwise carry over from an earlier test.
		abilityButton.numButtons = 0;
		manager.cutscene = manager.menu = manager.cannotExecute = false;
		fgm.cutscene = loadingScreen.isLoading = systemMenu.active = false;
		Screen.width = 800;
		Screen.height = 600;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);

		Host.Scenes.RegisterPrefabs();
		tools.CreateFromResources("fgm");

		var cam = new GameObject("Main Camera");
		cam.SetActive(false);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<camScript>();
		tut = cam.AddComponent<tutorialManager>();
		tut.text = new GameObject("text").AddComponent<readOut>();
		tut.tutBoxAnchor = new GameObject("anchor").transform;
		tut.confirmIcon = new GameObject("confirm");
		new GameObject("zoom").AddComponent<menuButton>().gameObject.AddComponent<zoomButton>();
		tut.loganSpawner = Spawner("Logan", 0);
		tut.enemySpawner = Spawner("Enemy", 1);
		cam.SetActive(true);
	}

	/// <summary>
	/// Team 0 for Logan and 1 for the enemy, both level 1 soldiers.
	/// </summary>
	static enemySpawner Spawner(string name, int team)
	{
		var s = new GameObject(name).AddComponent<enemySpawner>();
		s.team = team;
		s.job = fjob.Soldier;
		s.level = 1;
		// With this false, Logan's spawned unit stays inactive, which the end of the test checks.
		s.setActiveOnSpawn = false;
		s.mobStats = new mobStat();
		return s;
	}

	public void Dispose()
	{
		StandIn.Reset();
		manager.cutscene = manager.menu = manager.cannotExecute = false;
		Directory.Delete(dir, true);
	}

	void ReadThenPress()
	{
		// At most 600 frames for the text to finish; the assert after the loop fails if it never
		// does.
		for (int n = 0; n < 600 && !tut.text.done; n++) StandIn.Frame();
		Assert.True(tut.text.done);
		// Return is held across one frame so that its press and its release fall in different
		// frames.
		StandIn.KeyDown(KeyCode.Return);
		StandIn.Frame();
		StandIn.KeyUp(KeyCode.Return);
		StandIn.Frame();
	}

	[Fact]
	public void TheTutorialWaitsForThePlayerToPanTheCameraThenMovesOn()
	{
		StandIn.Run(0.1f);
		Assert.Equal("Welcome to the tutorial.", tut.text.text);
		ReadThenPress();
		Assert.Equal("This tutorial will take about 2 minutes.", tut.text.text);
		ReadThenPress();
		Assert.StartsWith("Hold [SHIFT]", tut.text.text);

		// Without a pan, it waits.
		StandIn.Run(2f);
		Assert.StartsWith("Hold [SHIFT]", tut.text.text);
		Assert.False(tut.confirmIcon.activeSelf);

		// The player holds the pan button (SHIFT or the middle mouse button) and drags the mouse.
		StandIn.MoveMouse(new Vector3(400, 300, 0));
		StandIn.Frame();
		StandIn.ButtonDown("MousePan");
		StandIn.Frame();
		// With the pan button held, the mouse moves 100 pixels left, from (400, 300) to (300,
		// 300).
		StandIn.MoveMouse(new Vector3(300, 300, 0));
		StandIn.Run(0.3f);
		StandIn.ButtonUp("MousePan");
		StandIn.Run(1f);

		Assert.Equal("Good. Now on to movement.", tut.text.text);
		Assert.True(tut.confirmIcon.activeSelf);
		Assert.False(tut.loganSpawner.spawned.gameObject.activeSelf);
		Assert.Empty(StandIn.errors);
	}
}
