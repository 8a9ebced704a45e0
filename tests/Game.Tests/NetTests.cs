/*
 * Tests the multiplayer client's network paths: logging in over HTTP, chat arriving from the
 * socket, and logging out from the pause menu. Each test calls Fresh first, then builds a loopback
 * Server, a Socket and the menu from Client as needed, and drives them with Click and RunUntil.
 * RunUntil advances StandIn one frame at a time until its condition holds. Other test classes
 * reuse the internal helpers, so changing their behaviour affects those tests too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SocketIO;
using UnityEngine;
using Xunit;

public class NetTests
{
	// The game's web server stand-in: a loopback listener that records each request and gives one fixed reply.
	sealed class Server : IDisposable
	{
		readonly HttpListener http = new HttpListener();
		/// <summary>
		/// A field initializer runs before the constructor body, so this captures the address
		/// before the constructor points it at the listener; Dispose puts it back for later tests.
		/// </summary>
		readonly string oldUrl = NetIO.prirorixURL;
		/// <summary>
		/// The listener loop adds to this list on a pool thread while the test reads it, so every
		/// access locks the list itself.
		/// </summary>
		public readonly List<(string path, string body)> requests = new List<(string, string)>();

		public Server(int status, string reply)
		{
			// Binding to port 0 makes the OS pick a free port; it is read and released so
			// HttpListener can claim it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// HttpListener only accepts prefixes ending in '/', and the test expects the client to
			// post to "/login" under this base.
			NetIO.prirorixURL = "http://127.0.0.1:" + port + "/";
			http.Prefixes.Add(NetIO.prirorixURL);
			http.Start();
			// Serves one request at a time; every request gets the same status and reply, whatever
			// its path.
			Task.Run(() =>
			{
				while (http.IsListening)
				{
					HttpListenerContext ctx;
					// Dispose closes the listener, which makes GetContext throw; the catch ends
					// the loop.
					try { ctx = http.GetContext(); } catch { return; }
					string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
					lock (requests) requests.Add((ctx.Request.Url.AbsolutePath, body));
					byte[] bytes = Encoding.UTF8.GetBytes(reply);
					// The status is set before any body bytes are written, because the first write
					// sends the headers.
					ctx.Response.StatusCode = status;
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					// Closing sends the response, so the client's request completes.
					ctx.Response.Close();
				}
			});
		}

		public int Count { get { lock (requests) return requests.Count; } }

		public void Dispose()
		{
			http.Close();
			NetIO.prirorixURL = oldUrl;
		}
	}

	/// <summary>
	/// Gives each test its own temporary data directory and clears the static singletons and
	/// command strings, so no object or flag from an earlier test is picked up.
	/// </summary>
	internal static void Fresh()
	{
		StandIn.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("nettests").FullName);
		NetGamesClient.inst = null;
		NetGamesClient.DEBUG_LOGIN = string.Empty;
		NetGamesClient.REFRESH_EQUIPMENT = string.Empty;
		NetGamesClient.PROFILE_TO_VIEW = string.Empty;
		systemMenu.LOGOUT_COMMAND = false;
		NetSocket.inst = null;
		NetChat.inst = null;
		Tooltip.inst = null;
		camScript.inst = null;
		fgm_console.inst = null;
		Misc_ConsciousBackgroundEffect.inst = null;
		FInput.clicked_down_on = null;
	}

	/// <summary>
	/// Returns done() as it stands at the end, so a timeout shows up as false rather than an
	/// exception. Each pass runs one frame and then sleeps 2 ms, which gives the listener thread
	/// time to answer.
	/// </summary>
	internal static bool RunUntil(Func<bool> done, int ms = 5000)
	{
		DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
		while (!done() && DateTime.UtcNow < end)
		{
			StandIn.Frame();
			Thread.Sleep(2);
		}
		return done();
	}

	internal static SocketIOComponent Socket()
	{
		var go = new GameObject("socket");
		SocketIOComponent socket = go.AddComponent<SocketIOComponent>();
		go.AddComponent<NetSocket>();
		return socket;
	}

	internal static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	internal static T Under<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	// The multiplayer menu as the scene holds it, started at its identity step, with the remembered login
	// in PlayerPrefs (the password hashed, as the game keeps it), a main camera and FInput so the login
	// button can be clicked.
	internal static NetGamesClient Client(out menuButton loginButton)
	{
		// The remembered login is read from these keys; the password is stored only as
		// NetIO.Encrypt's output.
		PlayerPrefs.SetInt("Net_Remember", 1);
		PlayerPrefs.SetString("Net_Email", "ann@example.com");
		PlayerPrefs.SetString("Net_Pass", NetIO.Encrypt("pw"));

		var camGo = new GameObject("cam script");
		// The object is never activated, so Unity runs none of camScript's lifecycle methods; inst
		// and zooms are set by hand.
		camGo.SetActive(false);
		camScript.inst = camGo.AddComponent<camScript>();
		camScript.inst.zooms = new float[0];
		// Camera.main finds this camera by its tag. At z = -10 it looks toward z = 0, so the
		// screen centre falls on the origin.
		var mainCam = new GameObject("main camera") { tag = "MainCamera" };
		mainCam.transform.position = new Vector3(0f, 0f, -10f);
		mainCam.AddComponent<Camera>();
		new GameObject("input").AddComponent<FInput>();

		var go = new GameObject("net client");
		// Kept inactive while its references are wired, so NetGamesClient's startup code runs only
		// at activation, with every field set.
		go.SetActive(false);
		go.AddComponent<PreventGameActions>();
		NetGamesClient c = go.AddComponent<NetGamesClient>();
		c.music = go.AddComponent<AudioSource>();
		c.main_cover_mask = Under<SpriteMask>(go, "cover");
		c.n02_holder = new GameObject("n02");
		c.n01_holder = new GameObject("n01");
		c.p00_holder = new GameObject("p00");
		c.p01_holder = new GameObject("p01");
		c.p02_holder = new GameObject("p02");
		c.p03_holder = new GameObject("p03");
		c.p04_holder = new GameObject("p04");
		c.n01a_login_holder = Child(c.n01_holder, "login");
		c.n01b_register_holder = Child(c.n01_holder, "register");
		c.n01a_login_email_field = Under<menuTextField>(c.n01a_login_holder, "email");
		c.n01a_login_pass_field = Under<menuTextField>(c.n01a_login_holder, "pass");
		c.n01a_go_to_register_btn = Under<menuButton>(c.n01a_login_holder, "to register");
		loginButton = c.n01a_login_btn = Under<menuButton>(c.n01a_login_holder, "login button");
		// A 4 × 4 collider at the origin covers the screen centre, where Click presses.
		loginButton.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
		c.n01b_pw_match_confirmed = Under<SpriteRenderer>(c.n01b_register_holder, "pw match");
		c.n01b_name_checkmark = Under<SpriteRenderer>(c.n01b_register_holder, "name check");
		// Hidden at the start; the tests wait for the client to show it.
		c.n01a_login_holder.SetActive(false);
		// The tests expect this to become 0 after an approved login and to stay -1 otherwise.
		c.go_to = -1;
		go.SetActive(true);
		return c;
	}

	// The player's click: press over the button, hold a few frames, release over it.
	static void Click(menuButton b)
	{
		StandIn.MoveMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Assert.True(RunUntil(() => b.isActiveAndEnabled), "the login button never showed");
		StandIn.MouseDown(0);
		// The button is held for four frames between the press and the release.
		for (int i = 0; i < 4; i++) StandIn.Frame();
		StandIn.MouseUp(0);
		// This frame lets FInput process the release over the button.
		StandIn.Frame();
	}

	// With the remembered password or one the player types, the password is sent and remembered hashed only.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ClickingLoginPostsEmailAndEncryptedPasswordAndSendsTheReturnedIdToTheSocket(bool typed)
	{
		Fresh();
		using var server = new Server(200, "{\"status\":\"login approved\",\"id\":\"p42\",\"name\":\"Ann\"}");
		SocketIOComponent socket = Socket();
		NetGamesClient c = Client(out menuButton login);
		Assert.True(RunUntil(() => login.isActiveAndEnabled), "the login button never showed");
		// With typed false the field stays empty and the remembered password is used; both cases
		// must send the same hash.
		if (typed) c.n01a_login_pass_field.SetText("pw");

		Click(login);

		Assert.True(RunUntil(() => NetGamesClient.GET_PLAYER_ID() == "p42"), "no player id after login");
		Assert.Empty(StandIn.errors);
		// Single also proves the client posted only once.
		var (path, body) = Assert.Single(server.requests);
		Assert.Equal("/login", path);
		var sent = new JSONObject(body);
		Assert.Equal("ann@example.com", sent.GetField("email").str);
		Assert.Equal(NetIO.Encrypt("pw"), sent.GetField("pass").str);
		Assert.NotEqual("pw", sent.GetField("pass").str);
		Assert.Equal(NetIO.Encrypt("pw"), PlayerPrefs.GetString("Net_Pass"));
		Assert.Equal("Ann", NetGamesClient.GET_PLAYER_NAME());
		SocketIOEvent pid = Assert.Single(socket.sent, e => e.name == "set_pid");
		Assert.Equal("p42", pid.data.GetField("pid").str);
		Assert.Equal(0, NetGamesClient.inst.go_to);
	}

	// A refusal gets its tip and a failed response (not 2xx) is not trusted even when its body approves:
	// either way no player id is kept and none is sent to the socket.
	[Theory]
	[InlineData(200, "{\"status\":\"login denied\",\"id\":\"\"}", "Denied")]
	[InlineData(500, "{\"status\":\"login approved\",\"id\":\"p42\",\"name\":\"Ann\"}", null)]
	public void RefusedOrFailedLoginKeepsNoPlayerId(int status, string reply, string tipTitle)
	{
		Fresh();
		using var server = new Server(status, reply);
		var tipGo = new GameObject("tooltip");
		// Inactive until its boxes and texts are assigned at 209.
		tipGo.SetActive(false);
		Tooltip tip = tipGo.AddComponent<Tooltip>();
		tip.mainBox = Child(tipGo, "box");
		tip.spriteOnlyBox = Child(tipGo, "sprite box");
		tip.title = Under<TextMesh>(tip.mainBox, "title");
		tip.text = Under<TextMesh>(tip.mainBox, "text");
		tipGo.SetActive(true);
		SocketIOComponent socket = Socket();
		NetGamesClient client = Client(out menuButton login);

		Click(login);

		Assert.True(RunUntil(() => server.Count > 0), "no login request");
		// The result is ignored on purpose: this waits up to one second for a tip, and in the 500
		// case none comes, so it times out before the assertion.
		RunUntil(Tooltip.Active, 1000);
		Assert.Empty(StandIn.errors);
		if (tipTitle == null)
			Assert.False(Tooltip.Active());
		else
		{
			Assert.True(Tooltip.ShowingImportantTip());
			Assert.Equal(tipTitle, tip.title.text);
		}
		Assert.Equal("", NetGamesClient.GET_PLAYER_ID());
		Assert.DoesNotContain(socket.sent, e => e.name == "set_pid");
		Assert.Equal(-1, client.go_to);
	}

	[Fact]
	public void ChatFromTheSocketReachesTheChatLogAndItsText()
	{
		Fresh();
		SocketIOComponent socket = Socket();
		var chatGo = new GameObject("chat");
		TextMesh text = chatGo.AddComponent<TextMesh>();
		chatGo.AddComponent<NetChat>();
		// One frame lets NetSocket and NetChat start, after which the socket reports itself
		// connected.
		StandIn.Frame();
		Assert.True(NetSocket.Connected());

		socket.Deliver("receive_chat", new JSONObject(
			"{\"message\":{\"name\":\"Ann\",\"text\":\"hello\",\"date_str\":\"2024-05-01T10:00:00Z\"}}"));
		Assert.True(RunUntil(() => text.text == "Ann: hello", 500), "chat text: " + text.text);

		NetChat.Message m = Assert.Single(NetChat.inst.log);
		Assert.Equal("hello", m.text);
		// A time ending in Z keeps its clock value with Kind Utc instead of being shifted to local
		// time.
		Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), m.sent_time);
		Assert.Equal(DateTimeKind.Utc, m.sent_time.Kind);
		Assert.Empty(StandIn.errors);
	}

	// In the multiplayer lobby the pause menu offers Logout, which the client carries out by loading the lobby afresh.
	[Fact]
	public void ThePauseMenuInTheLobbyLogsOut()
	{
		Fresh();
		Socket();
		// The game manager and the loading screen, kept from the title.
		FeedbackTests.GameManager();
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
		UnityEngine.SceneManagement.SceneManager.LoadScene("Net Lobby");
		StandIn.Frame();
		var lobby = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		Client(out _);
		Assert.Null(Host.Program.Do("key Escape"));
		Assert.Equal("[Net Lobby]\n  [RESUME]\n  [LOGOUT]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());

		Assert.Null(Host.Program.Do("click Logout"));
		// The flag is false again after the click.
		Assert.False(systemMenu.LOGOUT_COMMAND);
		Assert.Equal("Net Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// The new Scene value differs from the one taken before, so the lobby was loaded again
		// rather than left as it was.
		Assert.True(UnityEngine.SceneManagement.SceneManager.GetActiveScene() != lobby);
		Assert.Empty(StandIn.errors);
	}
}
