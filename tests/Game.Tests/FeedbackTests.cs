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

	// The servers' stand-in, and the feedback menu open as the title screen opens it.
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

		GameManager();
		cam = new GameObject("feedbackCam").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);

		var root = new GameObject("feedback");
		root.SetActive(false);
		menu = root.AddComponent<FeedbackMenu>();
		menu.cam = cam;
		menu.emailBtn = Button("email", 5, 4);
		menu.twitterBtn = Button("twitter", 5, 2);
		menu.backBtn = Button("back", -5, -4);
		menu.sendBtn = Button("send", 3, -3);
		menu.thanksButton = Button("thanks", 0, 4);
		menu.thanksBackButton = Button("thanksBack", 500, 0);
		menu.nameField = Button("name", -3, 2).gameObject.AddComponent<menuTextField>();
		menu.textField = Button("text", -3, 0).gameObject.AddComponent<menuTextField>();
		menu.thankYou = new GameObject("thankYou");
		menu.shadow = new GameObject("shadow").AddComponent<SpriteRenderer>();
		menu.shadow.gameObject.AddComponent<menuButton>();
		root.SetActive(true);

		FeedbackMenu.active = true;
		StandIn.Run(1f);
	}

	public void Dispose()
	{
		local.Dispose();
		FeedbackMenu.active = false;
		Screen.width = 1920;
		Screen.height = 1080;
		Directory.Delete(dir, true);
	}

	// The persistent game manager from the start's prefab (with the game's input; its Awake loads the debug save).
	internal static fgm GameManager()
	{
		Host.Scenes.RegisterPrefabs();
		return tools.CreateFromResources("fgm").GetComponent<fgm>();
	}

	menuButton Button(string name, float x, float y)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
		var b = go.AddComponent<menuButton>();
		b.overrideCam = cam;
		return b;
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
		Assert.StartsWith("This is a real message [", (string)body["text"]);
		Assert.True(menu.thankYou.activeSelf);
		Assert.Equal("", menu.nameField.Text());
		Assert.Equal("", menu.textField.Text());
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void SendNeedsANameOverTwoCharactersAndAMessageOverTen()
	{
		Fill("Tes", "0123456789");
		Assert.False(menu.sendBtn.gameObject.activeSelf);

		Click(menu.textField);
		StandIn.Type("!");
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
