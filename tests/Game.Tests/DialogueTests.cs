/*
 * Each test makes the game manager from its prefab and takes its dialogue screen and choice panel.
 * It then plays a conversation, either as a script on a cutsceneActionReader or as a
 * dialogueController's inline lines. Keys, clicks and game time are stepped, and the tests read
 * what the screen shows. The constructor clears the static dialogue, cutscene and input flags
 * before the manager is made, and Dispose clears them again and deletes the test's data directory.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DialogueTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("dialoguetests-").FullName;
	/// <summary>
	/// Both are found under the manager made in the constructor, so they are the ones each
	/// conversation drives.
	/// </summary>
	readonly dialogueScreen screen;
	readonly dialogueChoice choice;

	// The persistent game manager as the start builds it, with its dialogue screen and choice panel.
	public DialogueTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		dialogueScreen.inst = null;
		dialogueScreen.doingCutscene = false;
		dialogueChoice.inst = null;
		dialogueChoice.MAKING_CHOICE = false;
		dialogueChoice.LAST_CHOICE = string.Empty;
		cutsceneActionReader.current = null;
		cutsceneActionReader.currentScene = null;
		cutsceneActionReader.currentAction = null;
		fgm.cutscene = false;
		replacementMouse.show = true;
		manager.cutscene = false;
		manager.cannotExecute = false;
		loadingScreen.isLoading = false;
		preparationsMenu.preparing = false;
		FInput.clicked_down_on = null;
		// A fixed 800 by 600 screen gives the camera's screen points a known frame.
		Screen.width = 800;
		Screen.height = 600;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		flamChallengeLoader.dataPath = Application.persistentDataPath + "/challenges/" + version.GetVersion();

		Host.Scenes.RegisterPrefabs();
		GameObject live = tools.CreateFromResources("fgm");
		screen = live.GetComponentInChildren<dialogueScreen>();
		choice = live.GetComponentInChildren<dialogueChoice>();
	}

	public void Dispose()
	{
		StandIn.Reset();
		fgm.cutscene = false;
		replacementMouse.show = true;
		Directory.Delete(dir, true);
	}

	// What the player reads: the readout keeps the letters still to come as transparent text.
	static string Shown(TextMesh t) { return Regex.Replace(t.text, "<color=#ffffff00>.*?</color>", "", RegexOptions.Singleline); }

	/// <summary>
	/// Space is held for one frame with one frame after the release; callers run any further time
	/// themselves.
	/// </summary>
	static void Press()
	{
		StandIn.KeyDown(KeyCode.Space);
		StandIn.Frame();
		StandIn.KeyUp(KeyCode.Space);
		StandIn.Frame();
	}

	// A click on the choice panel's answer i, and the time the scene takes to go on.
	void Choose(int i)
	{
		// The answer's screen point comes from the camera on the dialogue screen's own object.
		StandIn.MoveMouse(screen.GetComponent<Camera>().WorldToScreenPoint(choice.choices[i].transform.position));
		StandIn.Frame();
		StandIn.MouseDown(0);
		StandIn.Frame();
		StandIn.MouseUp(0);
		StandIn.Run(2f);
	}

	// A conversation as a scene object holds it: its script on a cutsceneActionReader that runs on Start.
	static void Scene(params string[] lines)
	{
		var go = new GameObject("conversation");
		go.SetActive(false);
		go.AddComponent<cutsceneActionReader>().arr = new[] { new cutsceneActionReader.action { text = string.Join("\n", lines) } };
		go.SetActive(true);
	}

	// The conversation opens with a door sound at a raised pitch.
	[Fact]
	public void ConversationShowsEachLineWithItsSpeakerUntilAPressAndAChoiceIsKeptAsAFact()
	{
		// Speaker lines come in both orders, name then side and side then name; /end stops the
		// stay branch before the #leave label.
		Scene("/sfx:door:1.5",
			"/speaker:logan:left",
			"We should leave before dark.",
			"/speaker:right:petra",
			"Or we could stay the night.",
			"/choice:Stay:Leave",
			"/jumpif:leave:#leave",
			"/addfact:stayed_in_town",
			"/end",
			"#leave",
			"/addfact:left_town");

		StandIn.Run(4f);
		// The door source is found by its clip's name; the third field of /sfx gives pitch 1.5, at
		// full volume.
		AudioSource door = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip?.name == "door");
		Assert.Equal((1f, 1.5f), (door.volume, door.pitch));
		Assert.True(fgm.cutscene);
		Assert.Equal("Logan", Shown(screen.name));
		Assert.Equal("We should leave before dark.", Shown(screen.currentText));
		// The confirm icon shows and the line is unchanged two seconds later: the conversation
		// waits for a press.
		Assert.True(screen.confirmIcon.GetComponent<Renderer>().enabled);
		StandIn.Run(2f);
		Assert.Equal("We should leave before dark.", Shown(screen.currentText));

		Press();
		StandIn.Run(4f);
		Assert.Equal("Petra", Shown(screen.name));
		Assert.Equal("Or we could stay the night.", Shown(screen.currentText));
		// The choice stays hidden until Petra's line is pressed past.
		Assert.False(choice.choices[0].gameObject.activeSelf);

		Press();
		StandIn.Run(1.5f);
		Assert.True(dialogueChoice.MAKING_CHOICE);
		Assert.Equal(new[] { "Stay", "Leave" }, Array.ConvertAll(choice.choices, b => b.texts[0].text));
		// Answer 1 is Leave, so /jumpif goes to #leave: left_town is added and the stay branch's
		// fact never is.
		Choose(1);

		Assert.False(dialogueChoice.MAKING_CHOICE);
		Assert.True(fgm.CurrentSave().HasFact("left_town"));
		Assert.False(fgm.CurrentSave().HasFact("stayed_in_town"));
		// Ending the conversation clears the cutscene flag and fades the box to alpha 0.
		Assert.False(fgm.cutscene);
		Assert.Equal(0f, screen.boxSprite.color.a);
		Assert.Empty(StandIn.errors);
	}

	// A choice of more answers than the panel has buttons offers the first ones.
	[Fact]
	public void AChoiceOfMoreAnswersThanButtonsStillTakesAClick()
	{
		// Three answers; Choose(1) clicks Leave, the second button.
		Scene("/choice:Stay:Leave:Wait",
			"/jumpif:leave:#leave",
			"/end",
			"#leave",
			"/addfact:left_town");

		StandIn.Run(2f);
		Assert.True(dialogueChoice.MAKING_CHOICE);
		Choose(1);

		Assert.False(dialogueChoice.MAKING_CHOICE);
		Assert.True(fgm.CurrentSave().HasFact("left_town"));
		Assert.Empty(StandIn.errors);
	}

	// A scene's dialogueController: its lines set inline, started on its first frame.
	[Fact]
	public void APressWhileALineTypesShowsItWholeAndOnlyTheNextPressGoesOn()
	{
		// Builds a line with empty modifier, fade and move actions, so every part of each action
		// is set.
		dialogueController.action Line(flamChar who, bool left, string speech) => new dialogueController.action
		{
			speaker = who, left = left, speech = speech, modifier = new dialogueController.dialogueModifier(),
			spriteFade = new dialogueController.spriteFadeAction(), move = new dialogueController.moveAction()
		};
		// Stays inactive until the controller ends and activates it.
		var after = new GameObject("after");
		after.SetActive(false);
		var go = new GameObject("conversation");
		go.SetActive(false);
		var dc = go.AddComponent<dialogueController>();
		dc.allActions = new[] { Line(flamChar.Logan, true, "We should leave before dark."), Line(flamChar.Petra, false, "Or we could stay the night.") };
		dc.startOnStart = true;
		dc.activateOnEnd = after;
		go.SetActive(true);

		StandIn.Run(1.25f);
		Assert.Equal("Logan", Shown(screen.name));
		Assert.StartsWith("We sh", Shown(screen.currentText));
		Assert.NotEqual("We should leave before dark.", Shown(screen.currentText));
		// The press during typing shows the whole line, and two seconds later Logan still speaks,
		// so that press did not go on.
		Press();
		StandIn.Run(0.25f);
		Assert.Equal("We should leave before dark.", Shown(screen.currentText));
		StandIn.Run(2f);
		Assert.Equal("Logan", Shown(screen.name));

		Press();
		StandIn.Run(4f);
		Assert.Equal("Petra", Shown(screen.name));
		Assert.Equal("Or we could stay the night.", Shown(screen.currentText));
		Assert.False(after.activeSelf);

		Press();
		StandIn.Run(1f);
		Assert.False(fgm.cutscene);
		Assert.Equal(0f, screen.boxSprite.color.a);
		Assert.True(after.activeSelf);
		Assert.Empty(StandIn.errors);
	}
}
