/*
 * Connects the game to its Socket.IO server. Start registers a handler for each server event; the
 * handlers either pass payloads on to NetGamesClient, NetChat, Tooltip and NetGameOverlay, or
 * raise static request flags for other code to poll. Update re-sends the player id whenever it
 * differs from the last one sent, which also covers reconnects because Disconnect clears that
 * record, and it reports a match outcome once. The outgoing calls build small JSONObject payloads
 * and emit them on the SocketIOComponent found on the same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using SocketIO;

public class NetSocket : MonoBehaviour {

	private SocketIOComponent	socket;
	/// <summary>
	/// Set by the connect event and cleared by the disconnect event; read through Connected().
	/// </summary>
	private bool				connected = false;

	/// <summary>
	/// Set to true by the matching server events and never reset in this class, so a true value
	/// stays until other code clears it.
	/// </summary>
	public static bool			req_REFRESH_GAME_LIST = false;
	public static bool			req_REFRESH_STATES = false;

	public static JSONObject	server_policies;

	public static NetSocket		inst;

	/// <summary>
	/// The last player id emitted with set_pid. Update compares it with the current id each frame,
	/// so a changed id or a reconnect triggers a resend.
	/// </summary>
	private string				set_player_id = string.Empty;

	void Awake() {
		inst = this;
		socket = gameObject.GetComponent<SocketIOComponent>();
	}

	// Use this for initialization
	void Start() {
		//If not connected automatically, connect.
		if (!socket.autoConnect)
			socket.Connect();
		socket.On("refresh_game_list", RefreshGameList);
		socket.On("refresh_states", RefreshStates);
		socket.On("receive_chat", ReceiveChat);
		socket.On("disconnect", Disconnect);
		socket.On("connect", Connect);
		// Three handlers share receive_player_infos, and each reads its own field of the same
		// payload: names, icons or pteams.
		socket.On("receive_player_infos", ReceivePlayerNames);
		socket.On("receive_player_infos", ReceivePlayerIcons);
		socket.On("receive_player_infos", ReceivePlayerTeams);
		socket.On("notify_disconnect", NotifyDisconnect);
		socket.On("notify_leave_match", NotifyLeaveMatch);
		socket.On("receive_server_policies", ReceiveServerPolicies);
		socket.On("forcekick", ForceKick);
		socket.On("turn_timer_started", TurnTimerStarted);
		socket.On("show_important_tip", ShowImportantTip);
	}

	/// <summary>
	/// False when no NetSocket has woken yet, so callers need not check inst themselves.
	/// </summary>
	public static bool Connected() {
		return inst != null && inst.connected;
	}

	public void ShowImportantTip(SocketIOEvent _ev) {
		JSONObject data = _ev.data;
		if (data.HasField("tips")) {
			List<JSONObject> list = data.GetField("tips").list;
			List<Tip> newTips = new List<Tip>();
			for (int i=0; i<list.Count; ++i) {
				// A missing title or text becomes an empty string through JSOString. Tooltip is
				// only changed when at least one tip was built.
				Tip t = new Tip(NetIO.JSOString(list[i].GetField("title")), NetIO.JSOString(list[i].GetField("text")));
				newTips.Add(t);
			}
			if (newTips.Count > 0) {
				Tooltip.SetImportant(newTips);
			}
		}
	}

	public void TurnTimerStarted(SocketIOEvent _ev) {
		JSONObject data = _ev.data;
		if (NetGameOverlay.inst != null) {
			Debug.Log("Turn timeout triggered!");
			NetGameOverlay.inst.SetTimeout(data);
		}

	}

	public void ReceiveServerPolicies(SocketIOEvent _ev) {
		server_policies = _ev.data;
		Debug.Log("received server policies");
	}

	/* This function is called once per frame. */
	void Update() {
		//If socket is connected but pid hasn't been set!
		if (socket.IsConnected) {
			// SendPID stores the id it sends, so after one send this comparison is false. The id
			// therefore goes out once per change rather than every frame, and the match is
			// rejoined along with it.
			if (!NetGamesClient.GET_PLAYER_ID().Equals(set_player_id)) {
				SendPID(NetGamesClient.GET_PLAYER_ID());
				if (!NetGamesClient.GET_CURRENT_MATCH_ID().Equals(string.Empty)) {
					JoinMatch(NetGamesClient.GET_CURRENT_MATCH_ID(), NetGamesClient.GET_PLAYER_CID());
				}
			}
		}
		//If we have an outcome, report it.
		if (NetGamemodeManager.current != null && !NetGamemodeManager.current.outcome_reported) {
			if (!NetGamemodeManager.current.outcome_status.Equals(string.Empty)) {
				// Marking the outcome reported straight after emitting keeps it from being sent
				// again on later frames.
				ReportOutcome(NetGamemodeManager.current.outcome_status);
				NetGamemodeManager.current.outcome_reported = true;
			}
		}
	}

	public void Connect(SocketIOEvent ev) {
		connected = true;
		fgm_console.Log("Connected to net socket.");
		Debug.Log("Connected to socket!");
		// With no id yet, nothing is sent here; Update sends the id once it appears.
		if (!NetGamesClient.GET_PLAYER_ID().Equals(string.Empty)) {
			SendPID(NetGamesClient.GET_PLAYER_ID());
			if (!NetGamesClient.GET_CURRENT_MATCH_ID().Equals(string.Empty)) {
				JoinMatch(NetGamesClient.GET_CURRENT_MATCH_ID(), NetGamesClient.GET_PLAYER_CID());
			}
		}
	}

	public void Disconnect(SocketIOEvent ev) {
		fgm_console.Log("Disconnected from net socket.");
		NetGamesClient.inst.Log("Disconnected from socket server.");
		// Clearing the sent id makes Update resend it, and rejoin the match, after the next
		// connect.
		set_player_id = string.Empty;
		connected = false;
	}

	//NetGamesClient manages this. Just pass on the information.
	public void NotifyDisconnect(SocketIOEvent ev) {
		// Gives -1 when the field is missing or is not a whole number.
		int cid = NetIO.JSOInt(ev.data.GetField("cid"), -1);
		Debug.Log("CID " + cid + " DISCONNECTED!");
		fgm_console.Log("CID " + cid + " DISCONNECTED!", "socket");
		NetGamesClient.NotifyDisconnect(cid);
	}

	//NetGamesClient manages this. Just pass on the information.
	public void NotifyLeaveMatch(SocketIOEvent ev) {
		int cid = NetIO.JSOInt(ev.data.GetField("cid"), -1);
		NetGamesClient.NotifyLeaveMatch(cid);
	}

	public void RefreshGameList(SocketIOEvent ev) {
		fgm_console.Log("Refresh game list request received!", "socket");
		//Only accessed by NetGameList for global refreshes.
		req_REFRESH_GAME_LIST = true;
	}

	public void RefreshStates(SocketIOEvent ev) {
		//If there is a data refresh, check turns first.
		if (ev.data.HasField("turn")) {
			// Example: with turn 5, a current turn of 4 is ignored, while 5 or 6 refreshes. A
			// missing or unreadable turn gives -1, which any current turn of -1 or more passes.
			int t = NetIO.JSOInt(ev.data.GetField("turn"), -1);
			//If we're on the turn or after it, then refresh the states.
			if (NetGamesClient.GET_CURRENT_TURN() >= t) {
				req_REFRESH_STATES = true;
			}
		} else {
			req_REFRESH_STATES = true;
		}
	}

	public void ReportOutcome(string outcome) {
		JSONObject o = new JSONObject();
		o.AddField("outcome", outcome);
		socket.Emit("report_outcome", o);
	}

	//Send and store your pid (player id).
	public void SendPID(string pid) {
		JSONObject o = new JSONObject();
		o.SetField("pid", pid);
		socket.Emit("set_pid", o);
		set_player_id = pid;
	}

	public void JoinMatch(string mid, int cid) {
		JSONObject o = new JSONObject();
		o.AddField("mid", mid);
		o.AddField("cid", cid);
		socket.Emit("join_match", o);
		Debug.Log("Saying I'm joining match " + mid);
	}

	public void LeaveMatch() {
		socket.Emit("leave_match");
	}

	public void SendChat(NetChat.Message m) {
		// The name is blanked before serializing, so it goes out empty. The time travels as
		// date_str because JsonUtility does not serialize DateTime.
		m.name = string.Empty;
		string uj = JsonUtility.ToJson(m);
		JSONObject mz = new JSONObject(uj);
		mz.AddField("date_str", NetIO.DateToString(m.sent_time));
		JSONObject thej = new JSONObject();
		thej.AddField("message", mz);
		socket.Emit("send_chat", thej);
	}

	public void ReceiveChat(SocketIOEvent ev) {
		JSONObject data = ev.data.GetField("message");
		NetChat.Message m = JsonUtility.FromJson<NetChat.Message>(data.ToString());
		Debug.Log(ev.data.ToString());
		if (data.HasField("date_str")) {
			// Restores the time from date_str as UTC; without that field, sent_time keeps whatever
			// FromJson produced.
			m.sent_time = NetIO.StringToDate(NetIO.JSOString(data.GetField("date_str")));
		}
		NetChat.inst.ReceiveChat(m);
	}

	public void ReceivePlayerNames(SocketIOEvent ev) {
		JSONObject data = ev.data;
		ReceivePlayerNames(data);
	}

	public void ReceivePlayerNames(JSONObject data) {
		if (!data.HasField("names"))
			return;
		List<JSONObject> objs = data.GetField("names").list;
		List<string> names = new List<string>();
		for (int i=0; i<objs.Count; ++i)
			names.Add(NetIO.JSOString(objs[i]));
		NetGamesClient.SET_NAMES_IN_GAME(names);
	}

	//This has to be done individually because there are not always icons.
	public void ReceivePlayerIcons(SocketIOEvent ev) {
		JSONObject data = ev.data;
		ReceivePlayerIcons(data);
	}

	public void ReceivePlayerTeams(SocketIOEvent ev) {
		JSONObject data = ev.data;
		List<int> teams = new List<int>();
		List<JSONObject> ts = data.GetField("pteams").list;
		for (int i=0; i<ts.Count; ++i) {
			// Each entry becomes an int, or -1 when it is neither a number nor a whole-number
			// string.
			teams.Add(NetIO.JSOInt(ts[i], -1));
		}
		NetGamesClient.SET_TEAMS_IN_GAME(teams);
	}

	public void ReceivePlayerIcons(JSONObject data) {
		if (!data.HasField("icons"))
			return;
		List<JSONObject> objs = data.GetField("icons").list;
		List<Texture2D> icons = new List<Texture2D>();
		for (int i=0; i<objs.Count; ++i) {
			icons.Add(FlagPaint.JSONToTexture(objs[i]));
		}
		NetGamesClient.SET_ICONS_IN_GAME(icons);
	}

	public void ForceKick(SocketIOEvent ev) {
		// Raises systemMenu's logout flag, then shows an important tip with the reason appended
		// when one was given.
		systemMenu.LOGOUT_COMMAND = true;
		JSONObject data = ev.data;
		string reason = string.Empty;
		if (data.HasField("reason")) {
			reason = "Reason: " + NetIO.JSOString(data.GetField("reason")) + ".";
		}
		Tooltip.SetImportant("Disconnect", "Server has forced you to disconnect.\n" + reason, false, true);
	}
}
