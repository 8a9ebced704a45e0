/*
 * Each test makes the game manager and opens its feedback menu by setting FeedbackMenu.active and
 * running a second. It then clicks and types into the name and message fields and checks whether
 * the send button shows and what a LocalServer made for each test receives. GameManager and the
 * static Click are used by other test classes too.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class FeedbackTests : IDisposable
{
	readonly LocalServer local = new LocalServer();
	readonly string dir = Directory.CreateTempSubdirectory("feedbacktests-").FullName;
	Camera cam;
	FeedbackMenu menu;

	// The servers' stand-in, and the start's feedback menu (a part of fgm) open as the pause menu opens it.
	public FeedbackTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		characterManager.inst = null;
		partyMenu.inst = null;
		TitleMenu.inst = null;
		FInput.clicked_down_on = null;
		Screen.width = 800;
		Screen.height = 600;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);

		menu = GameManager().GetComponentInChildren<FeedbackMenu>();
		cam = menu.cam;
		FeedbackMenu.active = true;
		StandIn.Run(1f);
	}

	public void Dispose()
	{
		local.Dispose();
		FeedbackMenu.active = false;
		Directory.Delete(dir, true);
	}

	// The persistent game manager from the start's prefab (with the game's input; its Awake loads the debug save).
	internal static fgm GameManager()
	{
		Host.Scenes.RegisterPrefabs();
		return tools.CreateFromResources("fgm").GetComponent<fgm>();
	}

	void Click(Component at)
	{
		Click(cam.WorldToScreenPoint(at.transform.position));
	}

	// A left click at a screen point, with the frames FInput takes to pass it on.
	internal static void Click(Vector3 screen)
	{
		StandIn.MoveMouse(screen);
		StandIn.Frame();
		StandIn.MouseDown(0);
		for (int i = 0; i < 4; i++) StandIn.Frame();
		StandIn.MouseUp(0);
		for (int i = 0; i < 3; i++) StandIn.Frame();
	}

	/// <summary>
	/// Each field is clicked before typing into it; the message gets two frames so the send button
	/// can update.
	/// </summary>
	void Fill(string name, string message)
	{
		Click(menu.nameField);
		StandIn.Type(name);
		StandIn.Frame();
		Click(menu.textField);
		StandIn.Type(message);
		StandIn.Frame();
		StandIn.Frame();
	}

	[Fact]
	public void SendPostsTheFeedbackOnlyOnceThereIsAMessage()
	{
		Fill("Tester", "");
		Assert.False(menu.sendBtn.gameObject.activeSelf);
		Click(menu.sendBtn);
		// A hidden send button posts nothing: RunUntil gives up at its limit of 1000 with nothing
		// posted.
		Assert.False(NetTests.RunUntil(() => local.server.posted.Count > 0, 1000));

		Click(menu.textField);
		StandIn.Type("This is a real message");
		StandIn.Frame();
		StandIn.Frame();
		Assert.True(menu.sendBtn.gameObject.activeSelf);
		Click(menu.sendBtn);

		Assert.True(NetTests.RunUntil(() => local.server.posted.Count > 0));
		var (endpoint, body) = Assert.Single(local.server.posted);
		Assert.Equal("feedback", endpoint);
		Assert.Equal("Tester", (string)body["name"]);
		// The sent text starts with the message and a " [" after it; afterwards both fields are
		// empty and the thank-you shows.
		Assert.StartsWith("This is a real message [", (string)body["text"]);
		Assert.True(menu.thankYou.activeSelf);
		Assert.Equal("", menu.nameField.Text());
		Assert.Equal("", menu.textField.Text());
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void SendNeedsANameOverTwoCharactersAndAMessageOverTen()
	{
		// "Tes" has 3 letters and the message exactly 10, so the button stays hidden. "!" makes 11
		// and shows it, and a backspace leaves "Te", 2 letters, which hides it again.
		Fill("Tes", "0123456789");
		Assert.False(menu.sendBtn.gameObject.activeSelf);

		Click(menu.textField);
		StandIn.Type("!");
		StandIn.Frame();
		StandIn.Frame();
		Assert.True(menu.sendBtn.gameObject.activeSelf);

		Click(menu.nameField);
		StandIn.Type("\b");
		StandIn.Frame();
		StandIn.Frame();
		Assert.Equal("Te", menu.nameField.Text());
		Assert.False(menu.sendBtn.gameObject.activeSelf);
		Assert.Empty(StandIn.errors);
	}
}
