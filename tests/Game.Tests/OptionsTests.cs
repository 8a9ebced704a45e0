/*
 * Runs the title scene through Host.Program text commands and checks the options menu end to end.
 * The constructor clears shared statics and points GAME_DATA_DIR at a fresh temp folder, which
 * Dispose deletes. It also sets the save and challenge paths and starts the scenes. Do sends one
 * command, requires a null reply and lets frames settle. The test opens Settings, shows that the
 * menu blocks clicks behind it, sets master volume by clicking the bar, closes the menu, then
 * applies a new resolution and checks the rebuilt menu.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests : IDisposable
{
	/// <summary>
	/// A GUID-named folder under temp keeps each test instance's data apart.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "optionstests-" + Guid.NewGuid().ToString("N"));

	public OptionsTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		loadingScreen.inst = null;
		TitleMenu.inst = null;
		OptionsMenu.inst = null;
		OptionsMenu.active = false;
		Options_Resolution.inst = null;
		unit.timeScale = 1f;
		AudioListener.volume = 1f;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();
		Host.Scenes.Start();
	}

	public void Dispose()
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static void Do(string line)
	{
		// Assert.Null fails on any returned value, so only commands that yield null pass.
		Assert.Null(Host.Program.Do(line));
		Host.Program.Settle();
	}

	[Fact]
	public void SettingsOpensTheOptionsWhereVolumeAndResolutionAreSavedAndAppliedAndBackCloses()
	{
		Do("key Space");
		Do("click Settings");
		Assert.True(OptionsMenu.active);
		Assert.Contains("[APPLY]", Host.View.Show());

		// The open menu's shadow keeps a click off the title's buttons behind it.
		menuButton campaign = TitleMenu.inst.main_campaignBtn;
		FeedbackTests.Click(Camera.main.WorldToScreenPoint(campaign.transform.position));
		// current stays 1, so the campaign button behind the open menu did not react.
		Assert.Equal(1, TitleMenu.inst.current);
		Assert.True(OptionsMenu.active);

		// The player presses on the master volume bar (x -50 to 50) a quarter of the way along and lets go.
		Options_SoundSlider volume = OptionsMenu.inst.GetComponentInChildren<Options_SoundSlider>();
		Camera cam = OptionsMenu.inst.cam;
		// A point 25 units left of the centre on a bar from -50 to 50 is (-25 + 50) / 100 = 0.25
		// along it. The test expects that as the saved volume, the listener volume and, mapped
		// back, a selector x of -25.
		StandIn.MoveMouse(cam.WorldToScreenPoint(volume.transform.TransformPoint(new Vector3(-25, 0, 0))));
		StandIn.Run(0.05f);
		StandIn.MouseDown(0);
		StandIn.Run(0.1f);
		StandIn.MouseUp(0);
		StandIn.Run(0.5f);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("Volume_Master", -1), 3);
		Assert.Equal(0.25f, AudioListener.volume, 3);
		Assert.Equal(-25f, volume.selector.transform.localPosition.x, 3);

		Do("click Back");
		Assert.False(OptionsMenu.active);
		Assert.Contains("[SETTINGS]", Host.View.Show());

		// Reopened, the player picks 1280x720 windowed in the dropdowns and applies: the screen changes,
		// the choice is saved, and the game manager is rebuilt with the menu closed.
		Do("click Settings");
		Options_Resolution resolution = OptionsMenu.inst.GetComponentInChildren<Options_Resolution>();
		Assert.Equal("1920x1080", resolution.editRes.captionText.text);
		// Options are found by their shown text, so the test does not depend on their order in the
		// list.
		resolution.editRes.value = resolution.editRes.options.FindIndex(o => o.text == "1280x720");
		resolution.editDisplay.value = resolution.editDisplay.options.FindIndex(o => o.text == "Windowed");
		Do("click Apply");
		StandIn.Run(1f);

		Assert.Equal((1280, 720, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
		Assert.Equal((1280, 720, 1), (PlayerPrefs.GetInt("ResX"), PlayerPrefs.GetInt("ResY"), PlayerPrefs.GetInt("Display")));
		Assert.False(OptionsMenu.active);
		Options_Resolution rebuilt = OptionsMenu.inst.GetComponentInChildren<Options_Resolution>();
		// The menu component must be a new instance that shows the applied choices, and the volume
		// set earlier must still hold.
		Assert.NotSame(resolution, rebuilt);
		Assert.Equal("1280x720", rebuilt.editRes.captionText.text);
		Assert.Equal("Windowed", rebuilt.editDisplay.captionText.text);
		Assert.Equal(0.25f, AudioListener.volume, 3);
		Assert.Empty(StandIn.errors);
	}
}
