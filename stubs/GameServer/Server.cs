// Stand-in for the game's servers, which are not part of this project: its web API (GAME_SERVER_URL), the "hyde"
// server (GAME_HYDE_URL) and the analytics server (ANALYTICS_URL). One loopback HttpListener keeps what clients
// post in memory, until it stops, and answers each endpoint the game calls in the form the game reads.
// Beta codes it accepts: GAME_BETA_CODES, comma-separated. Start: dotnet run --project stubs/GameServer
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Server : IDisposable
	{
		public class User
		{
			public string id, name, email, pass;
			public JsonNode icon, teams, settings;
			public DateTime created;
		}

		// A match: what its creator set (info), its players with their teams, in joining order, and the states they sent.
		public class Match
		{
			public string id, pass;
			public JsonObject info;
			public List<User> players = new List<User>();
			public List<int> teams = new List<int>();
			public JsonArray states = new JsonArray();
			public DateTime updated;
			public bool Full { get { return players.Count >= Int(info, "req_players", 0); } }
		}

		const string Policy = "stand-in-1\nThis is a local stand-in of the game's server.\nIt keeps what the game sends it in memory, and forgets it all when it stops.\nNothing is sent on to anyone.";

		readonly HttpListener http = new HttpListener();
		readonly string[] paths;
		public readonly HashSet<string> betaCodes;
		public readonly List<User> users = new List<User>();
		public readonly List<Match> matches = new List<Match>();
		// feedback, match records, player reports and job/ability/item data, as posted.
		public readonly List<(string endpoint, JsonNode body)> posted = new List<(string, JsonNode)>();
		int lastId;

		public static void Main()
		{
			string[] urls = { Setting("GAME_SERVER_URL", "http://127.0.0.1:8080/"), Setting("GAME_HYDE_URL", "http://127.0.0.1:8081/"),
				Setting("ANALYTICS_URL", "http://127.0.0.1:8080/analytics/") };
			using var server = new Server(urls);
			Console.WriteLine("game server stand-in at " + string.Join(", ", urls.Distinct()) + "; beta codes: " + string.Join(",", server.betaCodes));
			Thread.Sleep(Timeout.Infinite);
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		public Server(params string[] urls)
		{
			betaCodes = new HashSet<string>((Environment.GetEnvironmentVariable("GAME_BETA_CODES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
			foreach (string url in urls.Distinct()) http.Prefixes.Add(url);
			paths = urls.Select(u => new Uri(u).AbsolutePath).OrderByDescending(p => p.Length).ToArray();
			http.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Dispose() { http.Close(); }

		void Serve()
		{
			while (http.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = http.GetContext(); } catch { return; }
				// A client that went away, or the server stopping, ends only that request.
				try { Reply(ctx); } catch (Exception e) when (e is HttpListenerException or IOException or ObjectDisposedException) { }
			}
		}

		void Reply(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			string endpoint = Uri.UnescapeDataString(path.Substring(paths.First(p => path.StartsWith(p)).Length));
			string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
			int code = 200;
			string reply;
			try { lock (this) reply = Answer(endpoint, (body.Length > 0 ? JsonNode.Parse(body) : null) as JsonObject ?? new JsonObject(), ref code); }
			catch (Exception e) { code = 400; reply = e.Message; }
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			ctx.Response.StatusCode = code;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		static string Str(JsonObject o, string key) { return o[key] is JsonValue v && v.TryGetValue(out string s) ? s : ""; }
		static int Int(JsonObject o, string key, int fallback) { return o[key] is JsonValue v && v.TryGetValue(out int i) ? i : fallback; }
		static string Status(string status) { return new JsonObject { ["status"] = status }.ToJsonString(); }
		static string Date(DateTime d) { return d.ToString("o"); }

		// The fields that hold something: the game reads a field that is there as holding a value.
		static string Given(JsonObject o)
		{
			foreach (string key in o.Where(kv => kv.Value == null).Select(kv => kv.Key).ToList()) o.Remove(key);
			return o.ToJsonString();
		}

		string Answer(string endpoint, JsonObject q, ref int code)
		{
			string arg = "";
			int slash = endpoint.IndexOf('/');
			if (slash >= 0) { arg = endpoint.Substring(slash + 1); endpoint = endpoint.Substring(0, slash); }
			User user = users.Find(u => u.id == Str(q, "pid"));
			Match match = matches.Find(m => m.id == Str(q, "mid"));
			switch (endpoint)
			{
				case "": return "ok";
				case "privacypolicy": return Policy;
				case "beta-entry": return Status(betaCodes.Contains(Str(q, "code")) ? "okay" : "denied");
				case "feedback": case "match": case "report_player": case "post_job_ability_item_data":
					posted.Add((endpoint, q));
					return Status("okay");
				case "name_available":
					return arg.Length < 3 ? "Name too short." : Taken(arg, "") ? "Name taken." : "Name available.";
				case "adduser":
					if (Str(q, "name").Length < 3 || Str(q, "pass").Length == 0 || Taken(Str(q, "name"), Str(q, "email"))) return Status("error");
					users.Add(new User { id = NewId(), name = Str(q, "name"), email = Str(q, "email"), pass = Str(q, "pass"), icon = q["icon"]?.DeepClone(), created = DateTime.UtcNow });
					return Status("okay");
				case "login":
					user = users.Find(u => u.email == Str(q, "email") && u.pass == Str(q, "pass"));
					if (user == null) return new JsonObject { ["status"] = "login denied", ["id"] = "" }.ToJsonString();
					return Given(new JsonObject { ["status"] = "login approved", ["id"] = user.id, ["name"] = user.name, ["icon"] = user.icon?.DeepClone(), ["teams"] = user.teams?.DeepClone(), ["settings"] = user.settings?.DeepClone() });
				case "getuserprofile":
					user = users.Find(u => u.name == Str(q, "dname"));
					if (user == null) break;
					return Given(new JsonObject { ["dname"] = user.name, ["icon"] = user.icon?.DeepClone(), ["date_created"] = Date(user.created) });
				case "gamelist":
					var list = new JsonObject { ["joined_matches"] = new JsonArray(), ["available_matches"] = new JsonArray(), ["full_matches"] = new JsonArray() };
					foreach (Match m in matches)
						list[m.players.Contains(user) ? "joined_matches" : m.Full ? "full_matches" : "available_matches"].AsArray().Add(Info(m, user));
					return list.ToJsonString();
			}
			if (user == null) { code = 404; return "No such player."; }
			switch (endpoint)
			{
				case "save_user_settings": user.settings = q["settings"]?.DeepClone(); return Status("okay");
				case "save_team_configs": user.teams = q["teams"]?.DeepClone(); return Status("okay");
				case "update_icon": user.icon = q["icon"]?.DeepClone(); return Status("okay");
				case "refresh_unlocks": return new JsonObject { ["item_unlocks"] = new JsonArray() }.ToJsonString();
				case "addgame":
					match = new Match { id = NewId(), pass = Str(q, "pass"), info = new JsonObject() };
					foreach (string key in new[] { "name", "map", "gamemode", "game_version", "req_players", "point_limit", "unit_limit" })
						match.info[key] = q[key]?.DeepClone();
					Join(match, user, Int(q, "desired_team", -1));
					matches.Add(match);
					return new JsonObject { ["info"] = Info(match, user) }.ToJsonString();
			}
			if (match == null) { code = 404; return "No such match."; }
			int cid = match.players.IndexOf(user);
			switch (endpoint)
			{
				case "joingame":
					string status = "Resuming your game.";
					if (cid < 0)
					{
						if (match.pass.Length > 0 && match.pass != Str(q, "pass")) return Status("Wrong password.");
						if (match.Full) return Status("Match is full.");
						cid = Join(match, user, Int(q, "desired_team", -1));
						status = "Joining new game.";
					}
					JsonObject joined = Info(match, user);
					joined["status"] = status;
					joined["cid"] = cid;
					joined["team"] = match.teams[cid];
					joined["chat"] = new JsonArray();
					joined["states"] = match.states.DeepClone();
					joined["outcomes"] = Outcomes(match);
					return joined.ToJsonString();
				case "deletegame":
					if (cid != 0) { code = 403; return "Only the match's creator can delete it."; }
					matches.Remove(match);
					return Status("deleted");
				case "sendstate":
					if (cid < 0) { code = 403; return "Not in this match."; }
					match.states.Add(new JsonObject { ["_id"] = NewId(), ["cid"] = cid, ["st_type"] = Str(q, "st_type"), ["turn"] = Int(q, "turn", -1), ["data"] = q["data"]?.DeepClone() });
					match.updated = DateTime.UtcNow;
					return Status("State received.");
				case "getstates":
					int after = Int(q, "after_turn", -2);
					return new JsonObject { ["states"] = new JsonArray(match.states.Where(s => Int(s.AsObject(), "turn", -1) >= after).Select(s => s.DeepClone()).ToArray()),
						["outcomes"] = Outcomes(match) }.ToJsonString();
			}
			code = 404;
			return "No such endpoint.";
		}

		string NewId() { return (++lastId).ToString(); }

		bool Taken(string name, string email)
		{
			return users.Exists(u => u.name.Equals(name, StringComparison.OrdinalIgnoreCase) || u.email == email && email.Length > 0);
		}

		// The player joins on the team asked for, or else on the team (0 or 1) with fewer players.
		int Join(Match m, User u, int team)
		{
			m.players.Add(u);
			m.teams.Add(team >= 0 ? team : m.teams.Count(t => t == 1) < m.teams.Count(t => t == 0) ? 1 : 0);
			m.updated = DateTime.UtcNow;
			return m.players.Count - 1;
		}

		// One outcome a player, empty: the game reports its outcomes over its socket, which reaches no server here.
		static JsonArray Outcomes(Match m) { return new JsonArray(m.players.Select(p => (JsonNode)"").ToArray()); }

		// A match as the lobby lists it, seen by the given player.
		JsonObject Info(Match m, User u)
		{
			var o = (JsonObject)m.info.DeepClone();
			o["id"] = m.id;
			o["status"] = m.Full ? "In progress" : "Waiting for players";
			o["req_password"] = m.pass.Length > 0;
			o["your_cid"] = m.players.IndexOf(u);
			o["pteams"] = new JsonArray(m.teams.Select(t => (JsonNode)t).ToArray());
			o["names"] = new JsonArray(m.players.Select(p => (JsonNode)p.name).ToArray());
			o["icons"] = new JsonArray(m.players.Select(p => p.icon?.DeepClone()).ToArray());
			o["date_updated"] = Date(m.updated);
			return o;
		}
	}
}
