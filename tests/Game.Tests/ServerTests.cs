using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game's servers' stand-in (stubs/GameServer), started in-process on a free loopback port, with the game's
// three addresses pointed at it.
sealed class LocalServer : IDisposable
{
	public readonly GameServer.Server server;
	readonly string oldServer = NetIO.prirorixURL, oldHyde = NetIO.hydeURL;

	public LocalServer(string betaCodes = "")
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_BETA_CODES", betaCodes);
		server = new GameServer.Server(url);
		Environment.SetEnvironmentVariable("GAME_BETA_CODES", null);
		NetIO.prirorixURL = NetIO.hydeURL = url;
		Environment.SetEnvironmentVariable("ANALYTICS_URL", url);
	}

	public void Dispose()
	{
		server.Dispose();
		NetIO.prirorixURL = oldServer;
		NetIO.hydeURL = oldHyde;
		Environment.SetEnvironmentVariable("ANALYTICS_URL", null);
	}
}

public class ServerTests
{
	[Fact]
	public void MultiplayerDeniesAWrongCodeAndSavesNothingThenLoadsTheNetLobbyForACodeTheSettingAccepts()
	{
		using var local = new LocalServer("alpha,letmein");
		StandIn.Reset();
		unit.timeScale = 1f;
		fgm.inst = null;
		loadingScreen.inst = null;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("servertests").FullName);
		Host.Scenes.Start();
		foreach (string line in new[] { "key Space", "click Multiplayer", "click Code", "type wrong", "click Join" })
			Assert.Null(Host.Program.Do(line));

		Assert.True(NetTests.RunUntil(() => Host.View.Show().Contains("Denied. Wrong code.")));
		Assert.Equal("", PlayerPrefs.GetString("beta-code"));

		Assert.Null(Host.Program.Do("click Code"));
		for (int i = 0; i < 5; i++) { StandIn.Type("\b"); StandIn.Frame(); }
		foreach (string line in new[] { "type letmein", "wait 3", "click Join" })
			Assert.Null(Host.Program.Do(line));
		Assert.True(NetTests.RunUntil(() => SceneManager.GetActiveScene().name == "Net Lobby", 15000));
		Assert.Equal("letmein", PlayerPrefs.GetString("beta-code"));
		Assert.Empty(StandIn.errors);
	}

	// A fresh multiplayer client's world and the server stand-in: the game manager and the loading screen, kept from
	// the title, and the multiplayer intro seen.
	static LocalServer Multiplayer()
	{
		NetTests.Fresh();
		Tooltip_Choice.inst = null;
		TeamDrafter.inst = null;
		TeamDrafter_MoneyDisplay.inst = null;
		NetGamemodeManager.current = null;
		manager.inst = null;
		var local = new LocalServer();
		FeedbackTests.GameManager();
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
		PlayerPrefs.SetInt("Helped_MultiplayerIntro", 1);
		return local;
	}

	[Fact]
	public void InTheLobbyAPlayerRegistersLogsInCreatesJoinsListsAndDeletesAMatch()
	{
		using var local = Multiplayer();
		GameServer.Server server = local.server;
		// The server's policies, as its socket sends them: a match times out a day after its last move.
		NetTests.Socket().Deliver("receive_server_policies", new JSONObject("{\"match_timeout_days\":1}"));
		Tooltip tip = TipBox();
		NetGamesClient c = NetTests.Client(out menuButton login);
		Lobby(c);

		// Register.
		Assert.True(NetTests.RunUntil(() => c.n01a_login_holder.activeInHierarchy));
		Press(c.n01a_go_to_register_btn);
		Assert.True(NetTests.RunUntil(() => c.n01b_register_holder.activeInHierarchy));
		c.n01b_displayname_field.SetText("Ann");
		c.n01b_email_field.SetText("ann@example.com");
		c.n01b_pw_field.SetText("secret");
		c.n01b_pw_confirm_field.SetText("secret");
		Assert.True(NetTests.RunUntil(() => c.n01b_register_btn.gameObject.activeSelf), "register stays hidden: " + c.n01b_name_status.text);
		Press(c.n01b_register_btn);
		Assert.True(NetTests.RunUntil(() => tip.title.text == "Check your email"));
		GameServer.Server.User ann = Assert.Single(server.users);
		Assert.Equal(NetIO.Encrypt("secret"), ann.pass);

		// Log in.
		Assert.True(NetTests.RunUntil(() => c.n01a_login_holder.activeInHierarchy));
		c.n01a_login_pass_field.SetText("secret");
		Press(login);
		Listed(c, "NO MATCHES AVAILABLE");
		Assert.Equal("Ann", NetGamesClient.GET_PLAYER_NAME());

		// Create: the creator is in the match and goes on to choose a party; back in the lobby, it is listed.
		CreateMatch(c);
		GameServer.Server.Match match = Assert.Single(server.matches);
		Assert.Equal(new[] { ann }, match.players);
		Assert.Equal("CHOOSE A PARTY", c.p02_title_text.text);
		Back("YOUR MATCHES");
		Assert.NotNull(ann.teams);
		menuButton listed = c.p00_game_buttons.AllButtons()[1];
		Assert.Equal("Ann's match", listed.config_texts[0].text);
		Assert.Equal("Created by Ann", listed.config_texts[3].text);

		// Join it from the list.
		Press(listed);
		Assert.True(NetTests.RunUntil(() => c.p02_holder.activeInHierarchy));
		Assert.Equal(match.id, NetGamesClient.GET_CURRENT_MATCH_ID());
		Assert.Equal(0, NetGamesClient.GET_PLAYER_CID());
		Back("YOUR MATCHES");

		// Delete it.
		Press((menuButton)c.p00_game_buttons.AllButtons()[1].config_others[4]);
		Assert.True(NetTests.RunUntil(() => Tooltip_Choice.inst.holder.activeSelf));
		Press(Tooltip_Choice.inst.choice0btn);
		Listed(c, "NO MATCHES AVAILABLE");
		Assert.Empty(server.matches);
		Assert.Empty(StandIn.errors);
		NetSocket.server_policies = null;

		// Leaves the party drafter for the lobby.
		void Back(string label)
		{
			c.p00_game_buttons.AllButtons()[0].config_texts[6].text = "";
			Press(c.p02_back_btn);
			Listed(c, label);
		}
	}

	[Fact]
	public void TwoAccountsPlayAMatchOnItsMapForTwoTurnsToItsOutcome()
	{
		using var local = Multiplayer();
		GameServer.Server server = local.server;
		fgm.SetPref("Hide_Tutorial_For_Checkmate", true);
		SocketIOComponent socket = NetTests.Socket();
		// Ann logs in and creates a match; Bob's account, as his client posted it, joins it from his client, and the
		// socket tells Ann who is in it.
		NetGamesClient c = AnnLoggedIn();
		string bob = Account("Bob", "bob@example.com", null);
		CreateMatch(c);
		string mid = NetGamesClient.GET_CURRENT_MATCH_ID();
		socket.Deliver("receive_player_infos", new JSONObject(Post("joingame", new JsonObject { ["pid"] = bob, ["mid"] = mid }).ToJsonString()));

		// Bob's client, as player 1 on team 1: his map spawns the lord his checkmate adds to his (empty) party at his
		// team's point, and the state he sends is what the game serializes from its index.
		player.inst.cid = player.inst.team = 1;
		var bobs = new List<man>();
		NetGamemodeManager.GetGamemode("Checkmate").Alter_StartingUnits(bobs);
		NetGamesMap bobsMap = NetGamesMap.SpawnMap("city");
		bobsMap.Configure(1, bobs);
		for (IEnumerator spawn = bobsMap.Spawn(1); spawn.MoveNext();) StandIn.Frame();
		StandIn.Frame();
		foreach (unit u in UnityEngine.Object.FindObjectsOfType<unit>()) gameStateIndex.Add(u, u.gameObject, u.override_gsi_id);
		JsonNode bobsState = JsonNode.Parse(new gameState(true).ToJSONObject().ToString());
		gameStateIndex.DestroyAll();
		gameStateIndex.ResetAll();
		UnityEngine.Object.Destroy(bobsMap.gameObject);

		// Ann takes her party to the match, on its map.
		Assert.True(NetTests.RunUntil(() => c.p02_go_btn.gameObject.activeSelf));
		Press(c.p02_go_btn);
		Assert.True(NetTests.RunUntil(() => NetGamesMap.inst != null && NewPhaseButton.inst != null, 15000));

		// The draft (turn -1), submitted by both, starts the match: Ann's archer and lord, and Bob's lord, at their
		// teams' spawn points on the map.
		Phase("SUBMIT");
		Assert.True(NetTests.RunUntil(() => { lock (server) return server.matches[0].states.Count == 1; }));
		Bob("draft", -1);
		Phase("START");
		StandIn.Frame();
		Assert.Equal(new[] { new Vector2(-64, 0), new Vector2(-52, 0), new Vector2(64, 0) },
			manager.AllUnits().Where(u => u != null && u.gameObject.activeSelf).Select(u => (Vector2)u.transform.position).OrderBy(p => p.x));
		// In the match the pause menu offers what a match needs.
		Assert.Null(Host.Program.Do("key Escape"));
		Assert.Equal("[]\n  [RESUME]\n  [REFRESH MATCH]\n  [LEAVE MATCH]\n  [LOGOUT]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());
		Assert.Null(Host.Program.Do("click Resume"));
		// Two turns of orders, submitted by both and executed; on the second, Ann's archer, picked by a click, aims
		// her shot (its key, then a click) at Bob's lord, who falls.
		for (int turn = 0; turn < 2; turn++)
		{
			Phase("SUBMIT", turn == 1 ? Aim : null);
			Bob("resting", turn);
			Bob("orders", turn);
			Phase("EXECUTE");
		}
		// Chat in the match: Bob's line, from the socket, under his name.
		socket.Deliver("receive_chat", new JSONObject("{\"message\":{\"cid\":1,\"text\":\"good luck\"}}"));
		Assert.True(NetTests.RunUntil(() => Tooltip_Choice.inst.holder.activeSelf, 15000));
		Assert.Equal("Victory! Congratulations, you've won!", Tooltip_Choice.inst.questionText.text);
		Assert.Equal("victory", Assert.Single(socket.sent, e => e.name == "report_outcome").data.GetField("outcome").str);
		Assert.Equal("Bob", Assert.Single(NetChat.inst.log).name);
		Assert.Empty(StandIn.errors);

		void Aim()
		{
			FeedbackTests.Click(Camera.main.WorldToScreenPoint(new Vector3(-64, 5, 0)));
			StandIn.ButtonDown("Ability0");
			StandIn.Frame();
			StandIn.ButtonUp("Ability0");
			FeedbackTests.Click(Camera.main.WorldToScreenPoint(new Vector3(64, 5, 0)));
		}

		// Bob's state for the turn, sent from his client; the server tells Ann's socket.
		void Bob(string type, int turn)
		{
			Post("sendstate", new JsonObject { ["mid"] = mid, ["pid"] = bob, ["st_type"] = type, ["turn"] = turn, ["data"] = bobsState.DeepClone() });
			socket.Deliver("refresh_states", new JSONObject("{\"turn\":" + turn + "}"));
		}
	}

	// Testing a party from the drafter plays it against a copy of itself: the party on team 0 at its point, the copy on
	// team 1 at team 1's.
	[Fact]
	public void TestingAPartyPutsItsCopyOnTheOtherTeam()
	{
		using var local = Multiplayer();
		NetTests.Socket();
		NetGamesClient c = AnnLoggedIn();
		Press(c.p00_draft_team_btn);
		Assert.True(NetTests.RunUntil(() => c.p02_holder.activeInHierarchy));
		Press(c.p02_test_btn);

		Assert.True(NetTests.RunUntil(() => NetGamesClient.InTestMode(), 15000));
		Assert.Equal(new[] { (0, new Vector2(-64, 0)), (1, new Vector2(64, 0)) },
			manager.AllUnits().Where(u => u != null).Select(u => (u.team, (Vector2)u.transform.position)).OrderBy(p => p.team));
		Assert.Empty(StandIn.errors);
	}

	// Clicks the phase button once it reads label, after the orders given before it.
	static void Phase(string label, Action orders = null)
	{
		NewPhaseButton b = NewPhaseButton.inst;
		Assert.True(NetTests.RunUntil(() => b.texts[4] == label && b.Button().active, 15000), label);
		orders?.Invoke();
		FeedbackTests.Click(b.Button().overrideCam.WorldToScreenPoint(b.transform.position));
	}

	// Ann's account with her party of one, as her client posted it, and her client in the match lobby, logged in to the
	// empty list of matches.
	static NetGamesClient AnnLoggedIn()
	{
		Account("Ann", "ann@example.com", new Net_Team_Config { units = new[] { new man { name = "Archer", jobType = fjob.Archer, _strength = 4, _range = 2 } } });
		TipBox();
		NetGamesClient c = NetTests.Client(out menuButton login);
		Lobby(c);
		InMatch(c);
		Assert.True(NetTests.RunUntil(() => c.n01a_login_holder.activeInHierarchy));
		Press(login);
		Listed(c, "NO MATCHES AVAILABLE");
		return c;
	}

	// An account as its client registered it, logged in and saved its parties; its player id.
	static string Account(string name, string email, Net_Team_Config party)
	{
		Post("adduser", new JsonObject { ["name"] = name, ["email"] = email, ["pass"] = NetIO.Encrypt("pw") });
		string id = (string)Post("login", new JsonObject { ["email"] = email, ["pass"] = NetIO.Encrypt("pw") })["id"];
		if (party != null) Post("save_team_configs", new JsonObject { ["pid"] = id, ["teams"] = JsonNode.Parse("[" + party.ToJSON() + "]") });
		return id;
	}

	static JsonNode Post(string endpoint, JsonObject body)
	{
		using var http = new HttpClient();
		HttpResponseMessage reply = http.PostAsync(NetIO.prirorixURL + endpoint, new StringContent(body.ToJsonString())).Result;
		Assert.True(reply.IsSuccessStatusCode);
		return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
	}

	// The match's part of the Net Lobby scene: its buttons, the main camera's snapper, and the battle's objects it
	// makes (the map's info, the chat, the manager and the grid over the map).
	static void InMatch(NetGamesClient c)
	{
		c.gameObject.AddComponent<HideUIElements>();
		Camera.main.gameObject.AddComponent<camSnapper>();
		c.cool_team_colors = new[] { Color.blue, Color.cyan };
		c.warm_team_colors = new[] { Color.red, Color.yellow };
		c.p03_submit_button = Button(c.p03_holder, "submit", 120, -80);
		c.p03_refresh_button = Button(c.p03_holder, "refresh", 120, -60);
		c.p03_compile_button = Button(c.p03_holder, "compile", 120, -40);
		c.p03_leave_match_button = Button(c.p03_holder, "leave", 120, -20);
		c.p03_references_prefab = StandIn.Prefab("match references", go =>
		{
			NetTests.Child(go, "Map Info").AddComponent<mapInfo>().skipPreparation = true;
			NetTests.Child(go, "chat").AddComponent<TextMesh>().gameObject.AddComponent<NetChat>();
			NetTests.Child(go, "manager").AddComponent<manager>().teamColors = new[] { Color.blue, Color.red, Color.white, Color.green };
			GameObject map = NetTests.Child(go, "Gridmap");
			Gridmap gm = map.AddComponent<Gridmap>();
			gm.autoStart = gm.createFromScan = true;
			gm.scanOrigin = new Vector2(-160, -160);
			gm.scanWidth = gm.scanHeight = 320;
			map.AddComponent<Pathfinder>().currentGrid = gm;
		});
	}

	// Waits for the lobby's match list, its first line reading label.
	static void Listed(NetGamesClient c, string label)
	{
		Assert.True(NetTests.RunUntil(() => c.p00_holder.activeInHierarchy && c.p00_game_buttons.AllButtons()?.FirstOrDefault()?.config_texts[6].text == label));
		StandIn.Frame();
	}

	// Creates Ann's match from the lobby; its creator goes on to choose a party.
	static void CreateMatch(NetGamesClient c)
	{
		Press(c.p00_create_match_button);
		Assert.True(NetTests.RunUntil(() => c.p01_holder.activeInHierarchy));
		c.p01_match_name.SetText("Ann's match");
		Assert.True(NetTests.RunUntil(() => c.p01_create_button.gameObject.activeSelf));
		Press(c.p01_create_button);
		Assert.True(NetTests.RunUntil(() => c.p02_holder.activeInHierarchy));
	}

	static void Press(menuButton b)
	{
		FeedbackTests.Click(Camera.main.WorldToScreenPoint(b.transform.position));
	}

	static GameObject Part(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject go = NetTests.Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return NetTests.Under<T>(parent, name);
	}

	static menuButton Button(GameObject parent, string name, float x, float y)
	{
		GameObject go = Part(parent, name, x, y);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(10, 5);
		return go.AddComponent<menuButton>();
	}

	static ButtonSet Set(GameObject parent, string name, menuButton initial)
	{
		ButtonSet set = Add<ButtonSet>(parent, name);
		set.numPerGroup = 100;
		set.item_offset = new Vector3(0, -12, 0);
		set.initialButton = initial;
		return set;
	}

	// A preset button as the drafter numbers and colours them.
	static menuButton Preset(GameObject parent, string name)
	{
		menuButton b = Button(parent, name, -150, -80);
		Add<TextMesh>(b.gameObject, "Num");
		Add<SpriteRenderer>(b.gameObject, "Accent");
		return b;
	}

	// The tip box with the two-choice pop-up under it.
	static Tooltip TipBox()
	{
		var go = new GameObject("tooltip");
		go.SetActive(false);
		Tooltip tip = go.AddComponent<Tooltip>();
		tip.mainBox = Part(go, "box");
		tip.spriteOnlyBox = Part(go, "sprite box", 0, -70);
		tip.spriteOnlyBox.AddComponent<BoxCollider2D>().size = new Vector2(100, 40);
		tip.title = Add<TextMesh>(tip.mainBox, "title");
		tip.text = Add<TextMesh>(tip.mainBox, "text");
		Tooltip_Choice choice = Add<Tooltip_Choice>(Part(go, "pop-ups"), "choice");
		choice.holder = Part(choice.gameObject, "holder");
		choice.choice0btn = Button(choice.holder, "choice 0", -20, -60);
		choice.choice1btn = Button(choice.holder, "choice 1", 20, -60);
		choice.backBtn = Button(choice.holder, "back", 0, -80);
		choice.questionText = Add<Text>(choice.holder, "question");
		choice.choice0Text = Add<TextMesh>(choice.holder, "choice 0 text");
		choice.choice1Text = Add<TextMesh>(choice.holder, "choice 1 text");
		go.SetActive(true);
		return tip;
	}

	// The rest of the Net Lobby scene's menus: registering, the match list, creating a match and the party drafter.
	static void Lobby(NetGamesClient c)
	{
		Camera.main.orthographicSize = 100;
		foreach (GameObject h in new[] { c.n01_holder, c.p00_holder, c.p01_holder, c.p02_holder, c.p03_holder, c.p04_holder }) h.SetActive(false);
		c.n01a_go_to_register_btn.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 5);
		c.n01a_go_to_register_btn.transform.position = new Vector3(40, 0, 0);

		GameObject r = c.n01b_register_holder;
		c.n01b_displayname_field = Add<menuTextField>(r, "name");
		c.n01b_email_field = Add<menuTextField>(r, "email");
		c.n01b_pw_field = Add<menuTextField>(r, "pass");
		c.n01b_pw_confirm_field = Add<menuTextField>(r, "confirm");
		c.n01b_name_status = Add<TextMesh>(r, "name status");
		c.n01b_register_btn = Button(r, "register", 0, -40);
		c.n01b_return_to_login_btn = Button(r, "to login", 0, -60);
		FlagPaint_Palette palette = Add<FlagPaint_Palette>(r, "palette");
		palette.gameObject.AddComponent<RawImage>();
		palette.gameObject.AddComponent<RectTransform>();
		palette.cam = Camera.main;
		palette.show_selected_color = Add<RawImage>(r, "selected colour");
		palette.brushes = new menuButton[0];
		FlagPaint flag = c.n01b_flag_painter = Add<FlagPaint>(r, "flag");
		flag.gameObject.AddComponent<RawImage>().texture = new Texture2D(8, 8);
		flag.gameObject.AddComponent<RectTransform>();
		flag.cam = Camera.main;
		flag.palette = palette;
		flag.randoms = new[] { new Texture2D(8, 8) };

		GameObject p00 = c.p00_holder;
		c.p00_search_field = Add<menuTextField>(p00, "search");
		Add<SpriteRenderer>(c.p00_search_field.gameObject, "BG");
		c.p00_edit_profile_flag = Add<RawImage>(p00, "profile flag");
		c.p00_draft_team_btn = Button(p00, "parties", -120, 80);
		c.p00_create_match_button = Button(p00, "create match", -120, 60);
		c.p00_user_settings_button = Button(p00, "settings", -120, 40);
		c.p00_edit_profile_btn = Button(p00, "profile", -120, 20);
		c.p00_your_matches_btn = Button(p00, "your matches", 120, 80);
		c.p00_open_matches_btn = Button(p00, "open matches", 120, 60);
		c.p00_full_matches_btn = Button(p00, "full matches", 120, 40);
		menuButton game = Button(p00, "match", 0, 40);
		game.config_sprites = Enumerable.Range(0, 7).Select(i => Add<SpriteRenderer>(game.gameObject, "sprite " + i)).ToArray();
		game.config_texts = Enumerable.Range(0, 7).Select(i => Add<TextMesh>(game.gameObject, "text " + i)).ToArray();
		game.config_texts[5].gameObject.AddComponent<TimeoutCountdown>();
		game.config_others = new Component[5];
		for (int i = 0; i < 4; i++)
		{
			menuButton player = Button(game.gameObject, "player " + i, -60 - 12 * i, 0);
			player.gameObject.AddComponent<RawImage>();
			player.gameObject.AddComponent<menuMouseOver>();
			game.config_others[i] = player.gameObject.AddComponent<NetPlayerFlag>();
		}
		game.config_others[4] = Button(game.gameObject, "delete", 60, 0);
		c.p00_game_buttons = Set(p00, "matches", game);

		GameObject p01 = c.p01_holder;
		c.p01_match_name = Add<menuTextField>(p01, "match name");
		c.p01_pw_field = Add<menuTextField>(p01, "match pass");
		c.p01_timeout_hrs = Add<menuTextField>(p01, "hours");
		c.p01_timeout_mins = Add<menuTextField>(p01, "minutes");
		c.p01_timeout_secs = Add<menuTextField>(p01, "seconds");
		c.p01_match_powerlevel = Add<menuTextField>(p01, "points");
		c.p01_match_unitlimit = Add<menuTextField>(p01, "units");
		var choices = new Dictionary<string, string> { ["players"] = "2", ["mode"] = "Checkmate", ["map"] = "city" };
		Dropdown[] drops = choices.Select(kv =>
		{
			Dropdown d = Add<Dropdown>(p01, kv.Key);
			d.captionText = Add<Text>(d.gameObject, "caption");
			d.captionText.text = kv.Value;
			return d;
		}).ToArray();
		c.p01_match_numplayers = drops[0];
		c.p01_match_gamemode = drops[1];
		c.p01_match_map = drops[2];
		c.p01_create_button = Button(p01, "create", 0, -40);
		c.p01_back_button = Button(p01, "back", 0, -60);

		GameObject p02 = c.p02_holder;
		c.p02_title_text = Add<TextMesh>(p02, "title");
		c.p02_go_btn = Button(p02, "go", 120, -80);
		c.p02_back_btn = Button(p02, "back", -120, 80);
		c.p02_close_btn = Button(p02, "close", -120, 60);
		c.p02_test_btn = Button(p02, "test", 120, -60);
		c.p02_go_ghost = Add<menuMouseOver>(p02, "go ghost");
		TeamDrafter_MoneyDisplay money = Add<TeamDrafter_MoneyDisplay>(p02, "points");
		money.gameObject.AddComponent<AudioSource>();
		money.text = Add<TextMesh>(money.gameObject, "text");
		TeamDrafter d = p02.AddComponent<TeamDrafter>();
		d.main_unit_display_holder = Button(p02, "unit display", 80, 0);
		d.main_man_display = Add<manDrawer>(p02, "man");
		d.main_man_shadow = Add<manDrawer>(p02, "man shadow");
		d.main_mob_display = Add<SpriteRenderer>(p02, "mob").gameObject.AddComponent<PeaceMobDrawer>();
		d.main_mob_shadow = Add<SpriteRenderer>(p02, "mob shadow").gameObject.AddComponent<PeaceMobDrawer>();
		d.helpbtn = Button(p02, "help", 120, 80);
		d.shiftLeftBtn = Button(p02, "left", 40, -40);
		d.shiftRightBtn = Button(p02, "right", 60, -40);
		d.delBtn = Button(p02, "delete unit", 80, -40);
		d.addPartyMemberButton = Button(p02, "add unit", 0, -20);
		d.unit_display_holder = Part(p02, "units");
		d.man_selector = Part(p02, "man selector");
		d.team_selector = Part(p02, "party selector");
		d.load_example_holder = Part(p02, "examples");
		d.example_btns = new menuButton[0];
		d.team_preset_colors = new List<Color> { Color.white };
		d.team_presets = Set(p02, "parties", Preset(p02, "party"));
		d.unit_presets = Set(p02, "unit presets", Preset(p02, "unit preset"));
		menuButton unit = Button(p02, "party unit", -100, -20);
		partyMenuChar shown = unit.gameObject.AddComponent<partyMenuChar>();
		shown.drawerParent = Part(unit.gameObject, "drawer parent");
		shown.drawer = Add<manDrawer>(shown.drawerParent, "drawer");
		shown.mobDraw = Add<SpriteRenderer>(unit.gameObject, "mob");
		shown.level = Add<TextMesh>(unit.gameObject, "level");
		shown.name = Add<TextMesh>(unit.gameObject, "name");
		shown.items = Enumerable.Range(0, 3).Select(i => Add<SpriteRenderer>(unit.gameObject, "item " + i)).ToArray();
		d.current_party_buttons = Set(p02, "party units", unit);
	}
}
