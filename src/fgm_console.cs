/*
 * Runs an in-game developer console drawn on a TextMesh. Static Log calls put text in a pending
 * buffer, which ConsoleUpdate moves onto the screen a few characters each frame. While ACTIVE,
 * typed characters build a command that DoCommand runs on Enter. DoCommand splits the line on
 * spaces and dispatches on the first word to debug actions. These change static settings, spawn
 * units, toggle log conditions, or post job, ability and item data to the server. The static
 * instance is only set in Update, so Log calls made before the first frame are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Networking;

public class fgm_console : MonoBehaviour {

	TextMesh console;
	Renderer r;

	public static fgm_console inst;

	public static bool ACTIVE;

	void Awake(){
		console = GetComponent<TextMesh>();
		r = GetComponent<Renderer>();
	}

	string toAppend = string.Empty;
	string total = string.Empty;
	string current_typing = string.Empty;
	/// <summary>
	/// Conditions turned on with the socket command; a Log call that names a condition is only
	/// shown while that condition is in this list.
	/// </summary>
	List<string> log_conditions = new List<string>();

	void _Log(string s){

		toAppend = toAppend + "\n" + s;

		// Keeps only the newest 2000 pending characters, so a burst of logging drops its oldest
		// part before it is shown.
		if (toAppend.Length > 2000)
			toAppend = toAppend.Substring(toAppend.Length - 2000);
	}

	public static void Log(string s, string condition = ""){
		if (inst != null && (condition.Equals(string.Empty) || inst.log_conditions.Contains(condition)))
			inst._Log(s);
	}

	/// <summary>
	/// Toggles a condition: it is removed if present and added if not, and the new state is logged
	/// without a condition so it always shows.
	/// </summary>
	void PullPopCondition(string cond, bool log_this_event = true){
		if (log_conditions.Contains (cond)){
			log_conditions.Remove (cond);

			if (log_this_event)
				Log ("Log condition " + cond + " = false", string.Empty);

		} else {
			log_conditions.Add (cond);

			if (log_this_event)
				Log ("Log condition " + cond + " = true", string.Empty);
		}
	}

	/// <summary>
	/// Commands are space-separated: the first word picks the action, and later words are read by
	/// position with no length checks. For example, "setpref NAME true" sets preference NAME to the
	/// parsed bool. Unknown first words do nothing.
	/// </summary>
	public static void DoCommand(string cmd, bool no_log = false){
		if (!no_log)
			Log (cmd);

		string[] args = cmd.Split (' ');
		string task = args [0];

		switch (task) {
		case "socket":
			CMD_Socket (args);
			break;
		case "save_team_to_assets":
			TeamDrafter.SAVE_CURRENT_TO_ASSETS = true;
			break;
		case "debugallow":
			OptionsMenu.inst.debugOptions.SetActive (true);
			break;

		case "spawn":
			Spawn (args);
			break;

		case "login":
			Login(args[1]);
			break;

		case "setpref":
			bool b = parseHelper.ParseBool(args[2]);
			fgm.SetPref(args[1], b);
			Log ("Pref set.");
			break;

		case "view_gamestate":
			gameState g = new gameState(true);
			Debug.Log(g.ToJSONObject().ToString());
			fgm_console.Log("Sent to debug log.");
			break;

		case "send_job_ability_item_data":
			fgm.inst.StartCoroutine(SendJobAbilityItemData());
			break;

		case "enable_mp_equips":
			fgm.SetPref("ENABLE_MP_EQUIPABLES", parseHelper.ParseBool(args[1]));
			break;

		case "unlock_all_equipment":
			NetGamesClient.REFRESH_EQUIPMENT = "ruinnost";
		Log("Unlocking all equipment...");
			break;
		}
	}

	/// <summary>
	/// Serialized with JsonUtility, so its public fields become the JSON keys; the lists are filled
	/// in parallel, one entry per ability.
	/// </summary>
	private class JobAbilityItemData{
		public List<fjob> jobs;
		public List<string> abilities;
		public List<string> jobNames;
		public List<string> abilityNames;
		public List<string> abilityTypes;
		public List<string> abilityDescs;
		public List<string> all_items;
	}

	///<summary>
	///Sends the abilities available per job, and the list of all items, to the server.
	///</summary>
	static IEnumerator SendJobAbilityItemData(){
		fgm.jobArray[] fjobs = fgm.GetJobArraysRaw();

		List<fjob> jobs = new List<fjob>();
		List<string> abilities = new List<string>();
		List<string> jobNames = new List<string>();
		List<string> abilityNames = new List<string>();
		List<string> abilityTypes = new List<string>();
		List<string> abilityDescs = new List<string>();

		MultiplayerCosts.Initialize();

		List<string> all_items = MultiplayerCosts.AllItemStrings();

		// A level-5 Archer is used only as the unit passed to SetStats, so each ability's stats
		// are set for that unit before the data is recorded.
		man m = new man(); m.jobType = fjob.Archer; m.level = 5; m.KickStart();

		for (int i = 0; i < fjobs.Length; i++){
			if (fjobs[i] == null)
				continue;
			
			ability a = abilityPrefabs.GetAbilityFromJob(fjobs[i].jobType);
			ability b = abilityPrefabs.GetDefensiveAbilityFromJob(fjobs[i].jobType);

			// A job adds up to two entries, its main ability first and then its defensive ability,
			// each repeating the job in jobs and jobNames.
			if (a != null){
				a.SetStats(m, false);

				jobs.Add(fjobs[i].jobType);
				abilities.Add(a.GetType().ToString());
				abilityNames.Add(a.name);
				jobNames.Add(fjobs[i].jobType.ToString());
				abilityTypes.Add(a.SimplifiedType());
			}

			if (b != null){
				b.SetStats(m, false);

				jobs.Add(fjobs[i].jobType);
				abilities.Add(b.GetType().ToString());
				abilityNames.Add(b.name);
				jobNames.Add(fjobs[i].jobType.ToString());
				abilityTypes.Add(b.SimplifiedType());
			}
		}

		JobAbilityItemData jad = new JobAbilityItemData();
		jad.jobs = jobs;
		jad.abilities = abilities;
		jad.jobNames = jobNames;
		jad.abilityTypes = abilityTypes;
		jad.abilityNames = abilityNames;
		jad.all_items = all_items;

		string JSOstring = JsonUtility.ToJson(jad);

		IEnumerator ie = NetIO.Post(NetIO.hydeURL + "post_job_ability_item_data", JSOstring);
		UnityWebRequest www = null;

		// Steps the Post enumerator by hand, waiting one frame per step and keeping its last
		// yielded value as the request whose result is checked below.
		while(ie.MoveNext()){
			www = (UnityWebRequest)ie.Current;
			yield return 1;
		}

		if (NetGamesClient.GoodToGo(www)){
			Log("Sent the job ability data.");
		} else {
			Log("Something failed.");
		}


	}

	static void Login(string login){
		systemMenu.LOGOUT_COMMAND = true;

		NetGamesClient.DEBUG_LOGIN = login;
	}

	/// <summary>
	/// Syntax is "spawn &lt;EnemyType&gt; [team] [cid]", with team defaulting to 1 and cid to 0. It
	/// spawns at the mouse position only during a battle, and an unknown type name throws from
	/// Enum.Parse.
	/// </summary>
	static void Spawn(string[] cmds){
		if (cmds.Length <= 1)
			return;
		int team = 1;
		int cid = 0;

		if (cmds.Length >= 3)
			team = int.Parse(cmds[2]);

		if (cmds.Length >= 4)
			cid = int.Parse(cmds[3]);

		if (fgm.InBattle()){
			EnemyType e = (EnemyType)System.Enum.Parse(typeof(EnemyType), cmds[1]);


			if (e != EnemyType.None){
				UnitToSpawn uts = new UnitToSpawn(e, -1);
				uts.position = camScript.GetMousePos(false);
				uts.team = team;
				uts.cid = cid;

				uts.Spawn();
			}
		}
	}

	static void CMD_Socket(string[] args){
		switch (args[1]){
		case "status":
			string s = "offline";

			if (NetSocket.Connected()){
				s = "online";
			}

			Log ("Socket status..." + s + ".");
			break;
		case "log": case "logs":
			inst.PullPopCondition ("socket");
			break;
		}
	}

	void Update(){
		inst = this;

		if (ACTIVE){
			r.enabled = true;
		} else {
			r.enabled = false;
		}

		ConsoleUpdate ();
	}

	void ConsoleUpdate(){
		// Moves 5 characters plus a tenth of the backlog each frame, so big backlogs drain faster;
		// 100 pending characters move 15 this frame.
		int amt = 5 + (toAppend.Length / 10);

		if (toAppend.Length < amt) amt = toAppend.Length;

		if (amt > 0){
			total += toAppend.Substring(0, amt);
			toAppend = toAppend.Substring(amt);
		}

		string qt = current_typing;

		// The cursor underscore shows during the second half of each third of a second.
		if ((Time.timeSinceLevelLoad*3f) % 1.0f > 0.5f)
			qt += "_";

		console.text = total + "\n" + qt;

		if (ACTIVE){
			string s = FInput.inputString;

			foreach (char c in s){
				// Enter runs the typed line and closes the console, so any characters after it in
				// the same frame's input are added to a fresh, empty line.
				if (c == '\n' || c == '\r'){
					DoCommand(current_typing);
					ACTIVE = false;
					current_typing = string.Empty;

					continue;
				}

				if (c == '\b'){
					if (current_typing.Length > 0){
						current_typing = current_typing.Substring(0, current_typing.Length-1);
					}

					continue;
				}

				if (c == '`')
					continue;
			
				current_typing += c;
			}
		}
	}
}
