/*
 * Drives menu buttons and a text field through scripted mouse and key input, one frame at a time,
 * and checks what they report. Each test first calls Scene to clear shared statics and build an
 * 800x600 screen with an orthographic main camera and an FInput object. It then adds buttons whose
 * BoxCollider2D sets the clickable area. Click moves the pointer, presses, moves again and
 * releases with frames between each step, counting the frames in which ClickOn and ClickOff are
 * true.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Set by Scene and read by At; because it is static, every test must call Scene before using
	/// At or Click.
	/// </summary>
	static Camera cam;

	// A title-screen-like scene: the main camera and the FInput object that every menu reads.
	static void Scene()
	{
		StandIn.Reset();
		Screen.width = 800;
		Screen.height = 600;
		// FInput and menu statics outlive a test, so they are cleared before the new scene's
		// objects are made.
		FInput.mousePosition = Vector3.zero;
		FInput.clicked_down_on = null;
		TitleMenu.inst = null;
		TitleMenu_LoadGameMenu.inst = null;
		var camGo = new GameObject("Main Camera");
		camGo.tag = "MainCamera";
		camGo.transform.position = new Vector3(0, 0, -10);
		cam = camGo.AddComponent<Camera>();
		// Orthographic size 100 gives a view 200 units tall, so at 600 pixels one unit is 3
		// pixels. A 40x20 button then spans 120x60 pixels, and the point (60, 60) lands at pixel
		// (580, 480), well clear of it.
		cam.orthographicSize = 100;
		new GameObject("input").AddComponent<FInput>();
	}

	static menuButton Button(string name, Vector3 at, Vector2 size)
	{
		var go = new GameObject(name);
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>().size = size;
		return go.AddComponent<menuButton>();
	}

	static Vector3 At(float x, float y) { return cam.WorldToScreenPoint(new Vector3(x, y, 0)); }

	// Presses the left button at one world point and lets it go at another; counts the frames in which b
	// reports ClickOn and ClickOff.
	static (int on, int off) Click(menuButton b, Vector2 press, Vector2 release)
	{
		int on = 0, off = 0;
		// Both queries are sampled after every frame, so a report lasting two frames would count
		// twice; an expected total of 1 therefore also means a single-frame event.
		void Frames(int n) { for (int i = 0; i < n; i++) { StandIn.Frame(); if (b.ClickOn()) on++; if (b.ClickOff()) off++; } }
		StandIn.MoveMouse(At(press.x, press.y));
		Frames(2);
		StandIn.MouseDown(0);
		Frames(5);
		StandIn.MoveMouse(At(release.x, release.y));
		Frames(2);
		StandIn.MouseUp(0);
		Frames(3);
		return (on, off);
	}

	[Fact]
	public void CampaignMenuNewGameButtonClickedOnceOpensTheNewGameMenu()
	{
		Scene();
		var titleHost = new GameObject("title");
		// With the host inactive, Unity runs no Update on its components, so only their static
		// instances and fields take part.
		titleHost.SetActive(false);
		TitleMenu.inst = titleHost.AddComponent<TitleMenu>();
		TitleMenu.inst.current = 2;
		TitleMenu_LoadGameMenu.inst = titleHost.AddComponent<TitleMenu_LoadGameMenu>();

		var menu = new GameObject("campaign").AddComponent<TitleMenu_CampaignMenu>();
		menu.newGameButton = Button("new", new Vector3(0, 0, 0), new Vector2(40, 20));
		menu.loadGameButton = Button("load", new Vector3(0, -30, 0), new Vector2(40, 20));
		menu.devButton = Button("dev", new Vector3(0, -60, 0), new Vector2(40, 20));
		menu.loadGameUnavailable = new GameObject("loadUnavailable");

		var (on, off) = Click(menu.newGameButton, Vector2.zero, Vector2.zero);

		Assert.Equal((1, 1), (on, off));
		Assert.Equal(3, TitleMenu.inst.current);
		Assert.False(menu.loadGameButton.gameObject.activeSelf);
		Assert.True(menu.loadGameUnavailable.activeSelf);
		Assert.Empty(StandIn.errors);
	}

	[Theory]
	[InlineData("blocker")]
	[InlineData("inactive")]
	[InlineData("pressed elsewhere")]
	[InlineData("dragged off")]
	public void ButtonReportsNoClickWhenCoveredInactiveOrNotPressedAndReleasedOnIt(string why)
	{
		Scene();
		menuButton b = Button("button", Vector3.zero, new Vector2(40, 20));
		menuButton shadow = null;
		if (why == "blocker")
		{
			// At z = -1 the shadow is nearer the camera at z = -10 than the button, and its
			// 400x400 collider covers both the button and the (60, 60) point.
			shadow = Button("shadow", new Vector3(0, 0, -1), new Vector2(400, 400));
			shadow.blocker = true;
		}
		if (why == "inactive")
		{
			b.active = false;
		}
		Vector2 away = new Vector2(60, 60);
		Vector2 press = why == "pressed elsewhere" ? away : Vector2.zero;
		Vector2 release = why == "dragged off" ? away : Vector2.zero;

		var (on, off) = Click(b, press, release);

		// When the pointer is dragged off, ClickOn still counts the press once, but ClickOff needs
		// the release over the button too; every other case must report neither.
		Assert.Equal(why == "dragged off" ? 1 : 0, on);
		Assert.Equal(0, off);
		if (shadow != null)
		{
			Assert.False(b.MouseOver());
			Assert.True(shadow.MouseOver());
		}
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void TextFieldClickedTakesTypingAndBackspaceUntilAClickElsewhere()
	{
		Scene();
		menuButton b = Button("name_entry", Vector3.zero, new Vector2(40, 20));
		var label = new GameObject("label").AddComponent<TextMesh>();
		label.transform.SetParent(b.transform);
		var field = b.gameObject.AddComponent<menuTextField>();

		// Before any click the field has no focus, so typed keys must be ignored.
		StandIn.Type("q");
		StandIn.Frame();
		Assert.Equal("", field.Text());

		Click(b, Vector2.zero, Vector2.zero);
		Assert.True(field.IsFocused());
		StandIn.Type("abc");
		StandIn.Frame();
		Assert.Equal("abc", field.Text());
		// From abc, d gives abcd, each \b removes one character to reach ab, x gives abx, and the
		// \n must leave the text unchanged.
		StandIn.Type("d\b\bx\n");
		StandIn.Frame();
		Assert.Equal("abx", field.Text());
		// While the field has focus, the label shows a trailing | after the text; once focus is
		// lost it shows the text alone.
		Assert.Equal("abx|", label.text);

		Click(b, new Vector2(60, 60), new Vector2(60, 60));
		Assert.False(field.IsFocused());
		StandIn.Type("z");
		StandIn.Frame();
		Assert.Equal("abx", field.Text());
		Assert.Equal("abx", label.text);
		Assert.Empty(StandIn.errors);
	}
}
