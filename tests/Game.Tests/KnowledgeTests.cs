/*
 * Builds the knowledge menu's objects by hand beside the game manager and opens the menu with K.
 * It gives the text a link and clicks at text characters through the menu's camera, checking that
 * only a click on the link opens the linked page. The test itself clears the statics; Dispose
 * deletes its data directory.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class KnowledgeTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("knowledgetests-").FullName;

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// Makes a new object parented under the given component's transform.
	/// </summary>
	static GameObject Child(Component parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	[Fact]
	public void ClickingALinkInKnowledgeTextOpensTheLinkedPage()
	{
		StandIn.Reset();
		fgm.inst = null;
		characterManager.inst = null;
		partyMenu.inst = null;
		TitleMenu.inst = null;
		KnowledgeMenu.inst = null;
		worldMapAvatar.inst = null;
		preparationsMenu.preparing = false;
		FInput.clicked_down_on = null;
		Screen.width = 800;
		Screen.height = 600;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// The body the Logan page must show once it is opened.
		StandIn.Register("Knowledge/People/Logan", new TextAsset("A boy from the forest."));
		FeedbackTests.GameManager();

		// The knowledge menu: its camera, cover and buttons, and the viewport whose profile holds the text.
		var cam = new GameObject("knowledgeCam").AddComponent<Camera>();
		cam.gameObject.AddComponent<CamCanRumble>();
		cam.transform.position = new Vector3(0, 0, -10);
		var root = new GameObject("knowledge");
		// The root stays inactive while its fields are filled, so the menu wakes with all of them
		// set.
		root.SetActive(false);
		var menu = root.AddComponent<KnowledgeMenu>();
		menu.cam = cam;
		menu.eyeButton = Child(root.transform, "eye").AddComponent<menuButton>();
		menu.bg = Child(root.transform, "bg").AddComponent<menuButton>();
		menu.darkCover = Child(root.transform, "darkCover").AddComponent<SpriteRenderer>();
		menu.eyelids = new KnowledgeEyelids[0];
		KnowledgeViewport vp = menu.viewport = Child(root.transform, "viewport").AddComponent<KnowledgeViewport>();
		vp.homeButton = Child(vp, "home").AddComponent<menuButton>();
		vp.backButton = Child(vp, "back").AddComponent<menuButton>();
		vp.quitButton = Child(vp, "quit").AddComponent<menuButton>();
		vp.abilities = new menuButton[0];
		vp.home = Child(vp, "homePage");
		vp.profileList = Child(vp, "profileList");
		vp.profile = Child(vp, "profile");
		vp.title = Child(vp.profile.transform, "title").AddComponent<TextMesh>();
		vp.category = Child(vp.profile.transform, "category").AddComponent<TextMesh>();
		vp.img = Child(vp.profile.transform, "img").AddComponent<SpriteRenderer>();
		vp.unit_stats = Child(vp.profile.transform, "stats").AddComponent<StatDisplay>();
		vp.manDraw = Child(vp.profile.transform, "man").AddComponent<manDrawer>();
		vp.manDraw.gameObject.SetActive(false);
		GameObject textObject = Child(vp.profile.transform, "text");
		textObject.transform.position = new Vector3(-3, 2, 0);
		var tmp = textObject.AddComponent<TextMeshPro>();
		tmp.fontSize = 6;
		vp.text = textObject.AddComponent<KnowledgeViewportText>();
		var hyperlink = textObject.AddComponent<OpenHyperlink>();
		hyperlink.pTextMeshPro = tmp;
		hyperlink.pCamera = cam;
		hyperlink.viewport = vp;
		root.SetActive(true);
		StandIn.Run(0.5f);

		// Opened with its key, as when the menu is made available.
		KnowledgeMenu.AVAILABLE = true;
		StandIn.KeyDown(KeyCode.K);
		StandIn.Frame();
		StandIn.KeyUp(KeyCode.K);
		StandIn.Run(1f);
		Assert.True(KnowledgeMenu.Active());
		Assert.True(vp.isActiveAndEnabled);

		// In {Logan/the boy}, Logan is the page and "the boy" the shown text, giving exactly one
		// link.
		vp.text.SetText("See {Logan/the boy} now");
		TMP_TextInfo info = tmp.textInfo;
		// Gives a character's centre on screen: the midpoint of its corners, taken from the text's
		// local space to world and then through the menu's camera.
		Vector3 At(int c) => cam.WorldToScreenPoint(tmp.transform.TransformPoint((info.characterInfo[c].bottomLeft + info.characterInfo[c].topRight) / 2f));
		TMP_LinkInfo link = Assert.Single(info.linkInfo);
		Assert.Equal("the boy", link.GetLinkText());

		// Character 0, the S of "See", lies outside the link, so the history stays empty.
		FeedbackTests.Click(At(0));
		StandIn.Run(0.5f);
		Assert.Empty(vp.history);

		// Two past the link's first character is the e of "the", inside the link.
		FeedbackTests.Click(At(link.linkTextfirstCharacterIndex + 2));
		StandIn.Run(1f);
		// The page opens: Logan joins the history, its title is upper-cased and the text becomes
		// the registered body.
		Assert.Equal(new[] { "Logan" }, vp.history);
		Assert.Equal("LOGAN", vp.title.text);
		Assert.Equal("A boy from the forest.", tmp.text);
		Assert.Empty(StandIn.errors);
	}
}
