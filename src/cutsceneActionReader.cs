/*
 * Runs scripted cutscenes by splitting each action's text into lines; each line is either parsed
 * as a command and started by name as one of the IEnumerator routines below, or shown as dialogue
 * for the current speaker and held until a key press. RunAll walks the action array, and may loop
 * over it. RunAction walks the lines of one action, RunLine decides between command and dialogue,
 * and SC starts the named routine. The routines share per-instance state: CONDITION is written by
 * choice and query commands and read by jumpif and skipif. SKIP_TO_HANDLE and SKIP_LINES make
 * RunAction pass over lines, JUMP_TO redirects RunAll, and skipOut cuts the current action short
 * once skipping has been enabled.
 */
using UnityEngine;
using System.Collections;
public class cutsceneActionReader : doRoutine
{
	[System.Serializable]
	public class action {
		public string text;
		public bool show;
	}
	
	/// <summary>
	/// Script blocks run by RunAll; DoScene builds a one-element array from a single string.
	/// </summary>
	public action[] arr;
	
	
	/// <summary>
	/// Set the moment RunAll starts, so the Update triggers start the scene at most once per
	/// object.
	/// </summary>
	bool wasRun;
	
	/// <summary>
	/// Side of the dialogue screen that sp, mood and dialogue lines address; RunAll resets it to
	/// the left speaker, and speaker, spLeft and spRight change it.
	/// </summary>
	dialogue_speaker currentSpeaker;
	
	dialogueScreen dScreen;
	
	Coroutine camTracking;
	
	public UnityEngine.Camera overrideCamera;
	
	/// <summary>
	/// Only when this is true can a skip request set skipOut; scripts enable it with the skip or
	/// canskip command, and RunAll clears it after every action.
	/// </summary>
	bool skippable;
	
	/// <summary>
	/// When set, RunAction stops the current block and wait and readout end early; RunAll clears it
	/// after each block, so a skip only drops the rest of one action.
	/// </summary>
	bool skipOut;
	public bool disableManagerOnAwake;
	
	/// <summary>
	/// Objects that script commands address by integer index, for example "hop 0" acts on
	/// paramObjects[0].
	/// </summary>
	public GameObject[] paramObjects;
	
	/// <summary>
	/// Object register filled by query_obj_findally; ParamObject and moveCamToObj return it for any
	/// negative index.
	/// </summary>
	GameObject OBJECT_REGISTER;
	
	bool clearReadouts;
	
	bool stopAfterReadout;
	
	Coroutine currentCoroutine;
	
	public bool onStart;
	
	public bool loop;
	
	public bool triggeredByUnit;
	/// <summary>
	/// Latched in Update while the manager is in state 1 and a friendly unit stands inside this
	/// object's collider; the scene then starts once the state changes.
	/// </summary>
	bool justTriggered;
	public bool runOnStart = true;
	public bool runAfterPreparation = true;
	/// <summary>
	/// Index in arr of the block to run next; -1 means no jump. Any value greater than arr.Length,
	/// such as the one end sets, ends the current pass over arr.
	/// </summary>
	public int JUMP_TO = -1;
	/// <summary>
	/// Count of runnable lines still to pass over, set by skipif; blank and '#' lines do not use it
	/// up.
	/// </summary>
	public int SKIP_LINES = -1;
	/// <summary>
	/// Line text that RunAction searches for before it runs anything again; the field lives on the
	/// instance, so a search can carry over into the next block or into a nested runcutscene.
	/// </summary>
	string SKIP_TO_HANDLE = string.Empty;
	
	/// <summary>
	/// Result of the last choice or query command, compared case-insensitively by jumpif and
	/// skipif.
	/// </summary>
	public string CONDITION =string.Empty;
	
	/// <summary>
	/// Set only while a scene with stopGameplay runs, so other code can find it; cleared when that
	/// scene ends.
	/// </summary>
	public static cutsceneActionReader currentScene;
	public static action currentAction;
	bool transaction;
	/// <summary>
	/// Last reader to start RunAll; cleared on completion only if no other reader has taken it over
	/// in the meantime.
	/// </summary>
	public static cutsceneActionReader current;
	
	public bool stopGameplay = true;
	public bool allowManagerExecuteAfterDone = true;
	/// <summary>
	/// Becomes true when RunAll finishes; moveCamWithParams checks it to stop a camera move that is
	/// still running.
	/// </summary>
	bool done;
	
	public float maxMag = 4f;
	public float dur = 0.25f;
	public float freq = 30f;
	
	public bool Skippable() {
		return skippable;
	}
	
	/// <summary>
	/// Builds a throwaway object with a single-block reader and turns off every automatic start
	/// flag, so that only the RunAll started here runs the script. Callers can yield on it to wait
	/// for the script to end; a null param_objects becomes an empty array.
	/// </summary>
	public static IEnumerator DoScene(string s, GameObject[] param_objects = null, bool stopGameplay = true, bool loop = false) {
		GameObject g = new GameObject("One Shot Cutscene");
		cutsceneActionReader car = g.AddComponent<cutsceneActionReader> ();
		car.onStart = false;
		car.doOnEnable = false;
		car.runAfterPreparation = false;
		car.runOnStart = false;
		action a = new action ();
		a.text = s;
		car.arr = new action[]{a };
		if (param_objects == null) {
			param_objects = new GameObject[0];
		}
		car.paramObjects = param_objects;
		car.loop = loop;
		car.stopGameplay = stopGameplay;
		yield return car.StartCoroutine(car.RunAll ());
	}
	public bool Transaction() {
		
		return transaction;
	}
	/// <summary>
	/// Lets a doRoutine caller, such as the doroutine command of another reader, run this whole
	/// scene and wait for it.
	/// </summary>
	public override IEnumerator Do ()
	{
		
		return RunAll ();
	}
	/// <summary>
	/// Runs before Start, so the manager is already blocked before the scene begins, even when the
	/// scene waits for preparation or a trigger.
	/// </summary>
	void Awake() {
		if (disableManagerOnAwake) {
			manager.cannotExecute = true;
			manager.cutscene = true;
		}
	}
	/// <summary>
	/// RunAll sets wasRun before its first yield, so the Update checks in the same object do not
	/// start it a second time.
	/// </summary>
	void Start() {
		if (runOnStart) {
			StartCoroutine (RunAll ());
		}
	}
		
		
		
	
	/// <summary>
	/// Starts the scene once the preparations menu is closed; RunAll sets wasRun on its first step,
	/// so this runs once and not every frame.
	/// </summary>
	void Update() {
		if (!wasRun) {
			if (runAfterPreparation) {
				if (!preparationsMenu.preparing) {
					StartCoroutine (RunAll ());
				}
			}
		}
		
		// Turns a skip request into skipOut only after the script has enabled skipping; otherwise
		// the request is ignored.
		if (skippable) {
			if (fgm.SkipSceneOrdered() || debugSpeedPlayer.HITTINGBUTTONS) {
				if (skippable) {
					skipOut = true;
				}
			}
		}
		
		
		// Trigger in two phases: in manager state 1 it latches when any active friendly's truePos
		// lies inside the collider, and in any later state it runs the scene once.
		if (!wasRun) {
			if (triggeredByUnit) {
				if (manager.GetCurrentState () == 1) {
					if (!justTriggered) {
						Collider2D c = GetComponent<Collider2D> ();
						foreach (var f in player.inst.friendlies) {
							if (f != null && f.isActiveAndEnabled) {
								if (c.OverlapPoint(f.truePos)) {
									justTriggered = true;
								}
							}
						}
					}
				} else {
					if (justTriggered) {
						wasRun = true;
						StartCoroutine (RunAll ());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Waits two frames before it takes control, then blocks the manager and runs each block
	/// through RunAction. Between blocks it waits a frame and clears skip state, then follows
	/// JUMP_TO. For example, JUMP_TO = 2 sets j to 1, and the loop increment then runs arr[2]. When
	/// the pass ends it fades out the dialogue box if it is shown and releases the global flags.
	/// </summary>
	public IEnumerator RunAll() {
		done = false;
		wasRun = true;
		skippable = false;
		skipOut = false;
		current = this;
		
		yield return false;
		yield return false;
		if (stopGameplay) {
			fgm.cutscene = true;
			manager.cutscene = true;
			currentScene = this;
		}
		manager.cannotExecute = true;
		dScreen = dialogueScreen.inst;
		currentSpeaker = dScreen.leftSpeaker;
		do {
			for (int j = 0; j < arr.Length; j++) {
				if (stopGameplay) {
					// Published only for scenes that stop gameplay, matching currentScene.
					currentAction = arr [j];
				}
				yield return StartCoroutine (RunAction (arr [j].text));
				yield return 1;
				skipOut = false;
				skippable = false;
				if (stopGameplay) {
					currentAction = null;
				}
				if (JUMP_TO != -1) {
					if (JUMP_TO > arr.Length) {
						JUMP_TO = -1;
						break;
					} else {
						// The for increment adds one, so the block at index JUMP_TO runs next; a
						// value equal to arr.Length ends the pass by the loop condition.
						j = JUMP_TO - 1;
						JUMP_TO = -1;
					}
				}
					
			}		
		} while (loop);
		if (dScreen.visible) {
			yield return StartCoroutine (dbox ("off"));
		}
		dialogueScreen.doingCutscene = false;
		if (stopGameplay) {
			fgm.cutscene = false;
			manager.cutscene = false;
			currentScene = null;
		}
		done = true;
		// With allowManagerExecuteAfterDone false the manager stays blocked after the scene, so
		// other code must release it.
		if (allowManagerExecuteAfterDone) {
			manager.cannotExecute = false;
		}
		if (current == this) {
			current = null;
		}
	}
	/// <summary>
	/// Runs one block line by line. It drops empty lines, applies any pending jump or skip count,
	/// and runs each remaining line with RunLine. A line that sets JUMP_TO or a skip that fires
	/// ends the block at once, so RunAll can act on it.
	/// </summary>
	public IEnumerator RunAction(string act) {
		// Lines split on '\n' only; a trailing '\r' stays on the line and is removed later in
		// RunLine and SC.
		string[] arr = act.Split ('\n');
		for (int i = 0; i < arr.Length; i++) {
			if (arr [i] == null) {
				continue;
			}
			if (arr [i].Length <= 0) {
				continue;
			}
			if (arr [i].Equals (string.Empty)) {
				continue;
			}
			// A pending "jump" passes over every line until one equals the handle text, ignoring
			// carriage returns; the handle line is then consumed by the checks below, not run.
			if (SKIP_TO_HANDLE != string.Empty) {
				if (SKIP_TO_HANDLE.Equals (arr [i].Replace ("\r", string.Empty))) {
					SKIP_TO_HANDLE = string.Empty;
				} else {
					continue;
				}
			}
			// These checks come after the jump search, so a handle written as a '#' line is
			// matched and then not run, while a handle without '#' goes on to be run or counted
			// against SKIP_LINES.
			if (arr[i].Equals(" ") || arr[i].Equals(string.Empty) || arr[i].ToCharArray()[0] == '#') {
				continue;
			}
			if (SKIP_LINES > 0) {
				SKIP_LINES--;
			} else {
			
				yield return StartCoroutine (RunLine (arr [i]));
				if (JUMP_TO != -1) {
					skipOut = true;
				}
				if (skipOut) {
					yield break;
				}
			}
		}
	}

	/// <summary>
	/// Parses the line as a command if parseHelper accepts it; otherwise treats it as dialogue. The
	/// returned pref chooses how the command runs: 0 starts it and waits for it, 1 starts it and
	/// goes on at once, and 2 calls the method by reflection and drains the enumerator in this same
	/// frame, so anything it yields is ignored instead of waited for.
	/// </summary>
	public IEnumerator RunLine(string line) {
		string cmd = string.Empty;
		string args = string.Empty;
		int pref = 0;
		// The untrimmed line is kept for speech, so sp gets the text before the '\r' is removed.
		string tospeak = line;

		if (line.Contains ("\r")) {
			line = line.Replace("\r",string.Empty);
		}
		if (parseHelper.ParseAction (line, out cmd, out args, out pref)) {
			if (pref == 0) {
				currentCoroutine = SC (cmd, args);
				yield return currentCoroutine;
			} else if (pref == 1) {
				SC (cmd, args);
			} else if (pref == 2) {
				
				var type = this.GetType ();
				// GetMethod uses the full command name without the letters-only trimming that SC
				// applies.
				var method = type.GetMethod (cmd);

				IEnumerator c = (IEnumerator)method.Invoke (this, new object[]{ args });
			

				while (c.MoveNext ()) {
				}
			}
		} else {
			if (line != null) {
				// Lines of one or two characters are spoken only while the current speaker shows
				// an actor; with no actor they are dropped.
				if (line.Length > 2 || currentSpeaker.currentActor != flamChar.None) {
					yield return StartCoroutine (sp (tospeak));
					// After the text is read out the line stays until a cutscene key press, and a
					// skip request is checked on every frame of the wait.
					while (!fgm.CutsceneKeyDown ()) {
						fgm.WaitForPress (true);
						yield return false;
						if (fgm.SkipSceneOrdered () || debugSpeedPlayer.HITTINGBUTTONS) {
							if (skippable) {
								skipOut = true;
								fgm.WaitForPress (false);
								yield break;
							}
						}
					}
					fgm.WaitForPress (false);
					if (fgm.SkipSceneOrdered () || debugSpeedPlayer.HITTINGBUTTONS) {
						if (skippable) {
							skipOut = true;
							yield break;
						}
					}
				}
			}
		}
			

	}
	
	/// <summary>
	/// Starts the routine by name through Unity's string form of StartCoroutine, which passes args
	/// as the single parameter. The name is cut at its first non-letter character, so "wait2"
	/// starts wait. A name with an underscore or digit, such as query_allyexist, is reached only
	/// through a letters-only alias such as queryallyexist.
	/// </summary>
	public Coroutine SC(string cmd, string args) {
			
		if (cmd.Contains ("\r")) {
			cmd = cmd.Replace("\r", string.Empty);
		}
		
		if (args.Contains ("\r")) {
			args = args.Replace ("\r",string.Empty);
		}
		
		//remove non letters from cmd
		char[] cs = cmd.ToCharArray ();
		for (int i = 0; i < cmd.Length; i++) {
			if (!(char.IsLetter(cs[i]))) {
				cmd = cmd.Remove(i, cmd.Length - i);
				break;
			}
		}
		
		Coroutine c = StartCoroutine (cmd, args);
			
		return c;
	}
	/// <summary>
	/// Waits args seconds of game time, ending early if skipOut is set.
	/// </summary>
	public IEnumerator wait(string args) {
		float t = parseHelper.ParseFloat (args);
		while (t > 0) {
			t -= Time.deltaTime;
			yield return 1;
			if (skipOut) {
				yield break;
			}
		}
	}
	
	public IEnumerator deparent(string args) {
		transform.parent = null;
		yield return 1;
	}
	
	public IEnumerator setmanagerphase(string args) {
		int s = parseHelper.ParseInt (args);
		manager.inst.currentState = s;
		yield break;
	}
	
	/// <summary>
	/// Holds the manager in state 4 with STAYONNOPHASE for args seconds, then restores the state
	/// that was current when the command began.
	/// </summary>
	public IEnumerator suspendmanager(string args) {
		int state = manager.GetCurrentState ();
		float f = parseHelper.ParseFloat (args);
		manager.inst.currentState = 4;
		manager.STAYONNOPHASE = true;
		while (f > 0) {
			f -= Time.deltaTime;
			yield return 1;
		}
		manager.inst.currentState = state;
		manager.STAYONNOPHASE = false;
	}
	
	public IEnumerator waitforpress(string args) {
		while (!fgm.CutsceneKeyDown () && !(debugSpeedPlayer.HITTINGBUTTONS)) {
			fgm.WaitForPress (true);
			Debug.Log ("waiting...");
			yield return 1;
		}
		fgm.WaitForPress (false);
	}
	/// <summary>
	/// Takes "bool" to set the quiet flag at once, or "bool:seconds" to set it and then hold the
	/// script for that many seconds.
	/// </summary>
	public IEnumerator musicquiet(string args) {
		string[] ss = args.Split (':');
		if (ss.Length == 1) {
			bool t = parseHelper.ParseBool(args);
			musicPlayer.quieter = t;
		} else {
			bool cool = parseHelper.ParseBool(ss[0]);
			float q = parseHelper.ParseFloat (ss[1]);
			musicPlayer.quieter = cool;
			yield return new WaitForSeconds (q);
		}
	}
	/// <summary>
	/// Shows a small speech box for "index:text", waits for a press, then clears that box.
	/// </summary>
	public IEnumerator smallsay(string args) {
		string[] s = args.Split (':');
		if (s.Length < 2) {
			yield break;
		}
		
		yield return StartCoroutine (banter (args));
		yield return StartCoroutine (waitforpress (string.Empty));
		yield return StartCoroutine(clearbanter(args));
	}
	/// <summary>
	/// Expects "index:text[:seconds]"; a negative index uses the object register. An object with
	/// both baseAI and a small box speaks through its unit. Any other object gets a box from
	/// resources if it lacks one, placed at local offset (8, 20), and only this second path honours
	/// the optional stay time after the text is done.
	/// </summary>
	public IEnumerator banter(string args) {
		string[] s = args.Split (':');
		if (s.Length < 2) {
			yield break;
		}
		GameObject g = ParamObject (parseHelper.ParseInt (s [0]));
		string text = s [1];
		baseAI b = g.GetComponent<baseAI> ();
		smallDialogueBox sdb = g.GetComponentInChildren<smallDialogueBox> ();
		if (b != null && sdb != null) {
			b.self.Say (text);
			StartCoroutine (uhop (b.self));
			while (!sdb.textReader.done) {
				yield return 1;
			}
			yield break;
		} else {
			if (sdb == null) {
				GameObject smallGO = tools.CreateFromResources ("smallDialogueBox");
				sdb = smallGO.GetComponent<smallDialogueBox> ();
				sdb.transform.parent = g.transform;
				sdb.transform.localPosition = Vector3.zero;
				sdb.transform.localPosition = new Vector3 (8, 20);
			}
			sdb.Say (text);
			peaceDrawer pd = g.GetComponent<peaceDrawer> ();
			if (pd != null) {
				StartCoroutine (uhop (pd));
			}
			while (!sdb.textReader.done) {
				yield return 1;
			}
			if (s.Length >= 3) {
				float timeToStay = parseHelper.ParseFloat(s[2]);
				while (timeToStay > 0) {
					timeToStay -= Time.deltaTime;
					yield return 1;
				}
			}
		}
	}
	
	/// <summary>
	/// Hops both the unit and the peaceDrawer of the object if it has both, one after the other.
	/// </summary>
	public IEnumerator hop(string args) {
		int i = parseHelper.ParseInt (args);
		unit u = ParamObject (i).GetComponent<unit> ();
		if (u != null) {
			yield return StartCoroutine (uhop (u));
		}
		peaceDrawer pd = ParamObject (i).GetComponent<peaceDrawer> ();
		if (pd != null) {
			yield return StartCoroutine (uhop (pd));
		}
	}
	/// <summary>
	/// Toggles crouch in steps of 0.15 seconds, giving two dips over 0.45 seconds and ending
	/// upright.
	/// </summary>
	IEnumerator uhop(unit u) {
		u.drawer.crouched = true;
		yield return new WaitForSeconds (0.15f);
		u.drawer.crouched = false;
		yield return new WaitForSeconds (0.15f);
		u.drawer.crouched = true;
		yield return new WaitForSeconds (0.15f);
		u.drawer.crouched = false;
	}
	IEnumerator uhop(peaceDrawer u) {
		u.crouched = true;
		yield return new WaitForSeconds (0.15f);
		u.crouched = false;
		yield return new WaitForSeconds (0.15f);
		u.crouched = true;
		yield return new WaitForSeconds (0.15f);
		u.crouched = false;
	}
	public IEnumerator clearbanter(string args) {
		if (args.Length >= 1) {
			string[] s = args.Split (':');
			GameObject g = ParamObject (parseHelper.ParseInt (s [0]));
			smallDialogueBox sdb = g.GetComponentInChildren<smallDialogueBox> ();
			
			if (sdb != null) {
				sdb.Clear ();
			}
		}
		yield break;
	}
	/// <summary>
	/// Any negative index returns the object register filled by query_obj_findally; other indices
	/// go straight into paramObjects with no bounds check.
	/// </summary>
	public GameObject ParamObject(int i) {
		if (i < 0) {
			return OBJECT_REGISTER;
		}
		return paramObjects [i];
	}

	/// <summary>
	/// Expects "index:bool"; with only one field nothing happens.
	/// </summary>
	public IEnumerator setactive(string args) {
		
		string[] s = args.Split (':');
		if (s.Length > 1) {
			int objID = parseHelper.ParseInt (s [0]);
			bool b = parseHelper.ParseBool (s [1]);
			paramObjects [objID].SetActive (b);
		}
		yield break;
	}

	public IEnumerator camZoomIn(string args) {
		
		camScript.Zoom (true, false);
		yield return 1;
	}
	
	public IEnumerator camZoomOut(string args) {
		camScript.Zoom (false, false);
		yield return 1;
	}
	
	/// <summary>
	/// Expects "index:scale:seconds". The scale goes toward the target at dist / time per second,
	/// so it arrives in about time seconds; for example (1,1) to (2,1) over 0.5 seconds moves 2
	/// units a second. The z scale is kept, and a target equal to the current scale ends at once.
	/// </summary>
	public IEnumerator scaleto(string args) {
		string[] ss = args.Split (':');
		if (ss.Length < 3) {
			yield break;
		} else {
			int id = parseHelper.ParseInt(ss[0]);
			GameObject g = paramObjects[id];
			Vector2 v = ParseVector2(ss[1]);
			float time = parseHelper.ParseFloat(ss[2]);
			
			Vector2 current = paramObjects[id].transform.localScale;
			float dist = Vector2.Distance(current, v);
			float dist_traveled = 0f;
			while (dist_traveled < dist) {
				dist_traveled += (dist / time) * Time.deltaTime;
				Vector2 newpos = Vector2.MoveTowards(current, v, dist_traveled);
				g.transform.localScale = new Vector3(newpos.x, newpos.y, g.transform.localScale.z);
				yield return 1;
			}
		}
	}
	
	/// <summary>
	/// Activates the object before running its routine, so a disabled object can be started; the
	/// script waits for that routine to finish.
	/// </summary>
	public IEnumerator doroutine(string args) {
		int i = parseHelper.ParseInt (args);
		paramObjects [i].SetActive (true);
		yield return StartCoroutine (paramObjects [i].GetComponent<doRoutine> ().Do ());
	}
	
	public IEnumerator refreshobjectswitcher(string args) {
		int i = parseHelper.ParseInt (args);
		paramObjects [i].SetActive (true);
		paramObjects [i].GetComponent<objectSwitcher> ().Refresh ();
		yield break;
	}
	
	/// <summary>
	/// Expects "key:value" and writes it as a string through gameSave.
	/// </summary>
	public IEnumerator setsavevalue(string args) {
		string[] ss = args.Split (':');
		string hand = ss [0];
		string food = ss [1];
		gameSave.SetString (hand, food);
		yield break;
	}
	
	public IEnumerator addfact(string args) {
		fgm.CurrentSave ().AddFact(args);
		yield break;
	}
	/// <summary>
	/// Expects "volume:seconds" and fades this object's AudioSource at a constant rate; for example
	/// 1 to 0 over 2 seconds is 0.5 per second. It stops only once the value equals the target
	/// exactly.
	/// </summary>
	public IEnumerator volume(string args) {
		string[] ss = args.Split (':');
		float toVolume = parseHelper.ParseFloat (ss [0]);
		float time = parseHelper.ParseFloat (ss [1]);
		AudioSource source = GetComponent<AudioSource> ();
		float fromVolume = source.volume;
		float rate = (fromVolume - toVolume) / time;
		rate = Mathf.Abs (rate);
		while (true) {
			fromVolume = tools.FloatMoveTo (fromVolume, toVolume, rate * Time.deltaTime);
			GetComponent<AudioSource> ().volume = fromVolume;
			yield return 1;
			if (fromVolume == toVolume) {
				break;
			}
		}
	}
	/// <summary>
	/// Same fade as volume, applied to the parameter object named in "index:volume:seconds".
	/// </summary>
	public IEnumerator setobjvolume(string args) {
		string[] ss = args.Split (':');
		int objID = parseHelper.ParseInt (ss [0]);
		GameObject g = ParamObject (objID);
		float toVolume = parseHelper.ParseFloat (ss [1]);
		float time = parseHelper.ParseFloat (ss [2]);
		AudioSource source = g.GetComponent<AudioSource> ();
		float fromVolume = source.volume;
		float rate = (fromVolume - toVolume) / time;
		rate = Mathf.Abs (rate);
		while (true) {
			fromVolume = tools.FloatMoveTo (fromVolume, toVolume, rate * Time.deltaTime);
			g.GetComponent<AudioSource> ().volume = fromVolume;
			yield return 1;
			if (fromVolume == toVolume) {
				break;
			}
		}
	}
	/// <summary>
	/// Needs at least two fields; passes every field to the choice routine and stores the chosen
	/// result in CONDITION for later jumpif and skipif lines.
	/// </summary>
	public IEnumerator choice(string args) {
		string[] ss = args.Split (':');
		if (ss == null) {
			yield break;
		} else {
			if (ss.Length < 2) {
				yield break;
			}
			yield return StartCoroutine (dialogueChoice.inst.ChoiceRoutine (ss));
			CONDITION = dialogueChoice.LAST_CHOICE;
		}
	}
	/// <summary>
	/// The name is lowercased before the party lookup; the result is written as the string "true"
	/// or "false" into CONDITION.
	/// </summary>
	public IEnumerator querypartymemberexist(string args) {
		args = args.ToLower ();
		if (fgm.GetCaravan ().HasPartyMember (args)) {
			CONDITION = "true";
		} else {
			CONDITION = "false";
		}
		yield break;
	}

	public IEnumerator querypartycontains(string args) {
		return querypartymemberexist (args);
	}
	
	/// <summary>
	/// Sets CONDITION to "true" if any living unit's character name matches args, ignoring case,
	/// and to "false" otherwise.
	/// </summary>
	public IEnumerator query_allyexist(string args) {
		args = args.ToLower ();
		for (int i = 0; i < manager.numUnits; i++) {
			unit u = manager.allUnits [i];
			if (u == null) {
				continue;
			}
			if (u.Dead ()) {
				continue;
			}
			if (u.repMan.currentCharacter.ToString ().ToLower ().Equals (args)) {
				CONDITION = "true";
				yield break;
			}
		}
		CONDITION = "false";
		yield break;
	}
	
	public IEnumerator queryallyexist(string args) {
		return query_allyexist (args);
	}
	
	public IEnumerator query_factexist(string args) {
		args = args.ToLower ();
		if (fgm.CurrentSave ().HasFact (args)) {
			CONDITION = "true";
		} else {
			CONDITION = "false";
		}
		yield break;
	}
	
	public IEnumerator queryhasfact(string args) {
		return query_factexist (args);
	}
	public IEnumerator queryfact(string args) {
		return query_factexist (args);
	}
	
	public IEnumerator pay(string args) {
		int amount = parseHelper.ParseInt (args);
		fgm.CurrentSave ().saveCaravan.Pay (amount);
		yield break;
	}
	
	public IEnumerator nomapmusic(string args) {
		mapTransition.inst.gameObject.SetActive (false);
		yield break;
	}
	public IEnumerator earn(string args) {
		int amount = parseHelper.ParseInt (args);
		fgm.CurrentSave ().saveCaravan.Earn (amount);
		yield break;
	}
	
	public IEnumerator queryobjfindally(string args) {
		return query_obj_findally (args);
	}
	
	/// <summary>
	/// Stores the last friendly whose character name matches; with no match the register keeps its
	/// previous object.
	/// </summary>
	public IEnumerator query_obj_findally(string args) {
		args = args.ToLower ();
		foreach (var u in player.inst.friendlies) {
			if (u.repMan.currentCharacter.ToString().ToLower().Equals(args)) {
				OBJECT_REGISTER = u.gameObject;
			}
		}
		yield break;
	}

	/// <summary>
	/// Expects "index:up:left" and sets the facing flags of the CharDrawer on that object.
	/// </summary>
	public IEnumerator face(string args) {
		string[] ss = args.Split (':');
		int id = parseHelper.ParseInt (ss [0]);
		bool up = parseHelper.ParseBool (ss [1]);
		bool left = parseHelper.ParseBool (ss [2]);
		CharDrawer cd = ParamObject (id).GetComponent<CharDrawer> ();
		cd.facingUp = up;
		cd.facingLeft = left;
		yield return 1;
	}
	/// <summary>
	/// Expects "name:up:left"; it finds the first unit with that character name and does nothing if
	/// there is none.
	/// </summary>
	public IEnumerator allyface(string args) {
		string[] ss = args.Split (':');
		string fname = ss [0];
		unit u = null;
		foreach (var f in manager.allUnits) {
			if (f != null) {
				if (f.repMan.currentCharacter.ToString ().ToLower ().Equals(fname.ToLower ())) {
					u = f;
					break;
				}
			}
		}
		if (u == null) {
			yield break;
		}
		bool up = parseHelper.ParseBool (ss [1]);
		bool left = parseHelper.ParseBool (ss [2]);
		u.facingUp = up;
		u.facingLeft = left;
	}
	
	/// <summary>
	/// Stores the handle; RunAction then passes over lines until it meets one equal to this text.
	/// </summary>
	public IEnumerator jump(string args) {
		SKIP_TO_HANDLE = args;
		yield break;
	}
	
	/// <summary>
	/// Expects "condition:handle"; the jump happens only when CONDITION matches the condition,
	/// ignoring case.
	/// </summary>
	public IEnumerator jumpif(string args) {
		string[] ss = args.Split (':');
		if (ss == null || ss.Length < 2) {
			yield break;
		}
		string cond = ss [0].ToLower ();
		if (CONDITION.ToLower ().Equals (cond)) {
			SKIP_TO_HANDLE = ss [1];
		}
	}
	/// <summary>
	/// Expects "condition:count"; for example with CONDITION "yes", "yes:2" makes RunAction pass
	/// over the next two runnable lines.
	/// </summary>
	public IEnumerator skipif(string args) {
		string[] ss = args.Split (':');
		if (ss == null || ss.Length < 2) {
			yield break;
		}
		int num = parseHelper.ParseInt (ss [1]);
		string cond = ss [0].ToLower ();
		if (CONDITION.ToLower ().Equals (cond)) {
			SKIP_LINES = num;
		}
	}
	/// <summary>
	/// Sets JUMP_TO after one frame; RunAction then ends the block, and since the value is beyond
	/// any arr.Length, RunAll leaves its pass over the blocks.
	/// </summary>
	public IEnumerator end(string args) {
		yield return 1;
		JUMP_TO = 1000000;
	}
	
	public IEnumerator playmusic(string args) {
		string[] s = args.Split (':');
		int objID = parseHelper.ParseInt(s[0]);
		paramObjects[objID].GetComponent<musicPlayer>().Play();
		yield return 1;
	}
	
	public IEnumerator fademusic(string args) {
		string[] s = args.Split (':');
		int objID = parseHelper.ParseInt(s[0]);
		paramObjects[objID].GetComponent<musicPlayer>().FadeOut(1);
		yield return 1;
	}
	
	public IEnumerator fadeallmusic(string args) {
		string[] s = args.Split (':');
		float f = 1f;
		if (s != null && s.Length > 0) {
			f = parseHelper.ParseFloat (s [0]);
		}
		musicPlayer.FadeAllOut (f);
		yield return 1;
	}
	
	/// <summary>
	/// Expects "index:text" and waits for that readOut to finish, unless skipOut is set. With
	/// clearreadouts on, every readOut among the parameter objects is emptied first; with
	/// stopafterreadout on, it then waits for a press.
	/// </summary>
	public IEnumerator readout(string args) {
		if (clearReadouts) {
			for (int i = 0; i < paramObjects.Length; i++) {
				if (paramObjects[i].GetComponent<readOut>() != null) {
					paramObjects[i].GetComponent<readOut>().SetInstantText(string.Empty);
				}
			}
		}
		string[] s = args.Split (':');
		if (s.Length > 1) {
			int objID = parseHelper.ParseInt(s[0]);
			paramObjects[objID].GetComponent<readOut>().SetText(s[1], 1f, false);
			while (!paramObjects[objID].GetComponent<readOut>().done) {
				if (skipOut) {
					yield break;
				}
				yield return 1;
			}
			if (stopAfterReadout) {
				yield return 1;
				yield return StartCoroutine (stop(string.Empty));
			}
		}
	}
	
	public IEnumerator clearreadouts(string args) {
		clearReadouts = parseHelper.ParseBool(args);
		yield return 1;
	}
	
	public IEnumerator stopafterreadout(string args) {
		stopAfterReadout = parseHelper.ParseBool (args);
		yield return 1;
	}
	
	/// <summary>
	/// Accepts on/true and off/false in any case; any other value leaves the flag as it is.
	/// </summary>
	public IEnumerator cutscene(string args) {
		string a = args.ToLower ();
		switch (a) {
		case "on":
		case "true":
			fgm.cutscene = true;
			break;
		case "false":
		case "off":
			fgm.cutscene = false;
			break;
		}
		Debug.Log ("done");
		yield break;
	}
	
	public IEnumerator canskip(string args) {
		yield return StartCoroutine (skip (args));
	}
	/// <summary>
	/// Turns skipping on or off for the rest of the current block; RunAll sets it back to off after
	/// each block.
	/// </summary>
	public IEnumerator skip(string args) {
		string a = args.ToLower ();
		switch (a) {
		case "true":
		case "on":
			skippable = true;
			break;
		case "false":
		case "off":
			skippable = false;
			break;
		}
		yield break;
	}
	
	/// <summary>
	/// Only "on" and "off" do anything; RunAll also sends "off" at the end if the box is still
	/// shown.
	/// </summary>
	public IEnumerator dbox(string args) {
		switch (args.ToLower ()) {
		case "on":
			yield return StartCoroutine (dScreen.FadeIn ());
			break;
		case "off":
			yield return StartCoroutine (dScreen.FadeOut (false));
			break;
		}
		
	}
	
	/// <summary>
	/// Expects "name:description[:sprite]"; the description is used for both the short and the long
	/// text.
	/// </summary>
	public IEnumerator addkeyitem(string args) {
		string[] s = args.Split (':');
		if (s.Length < 2) {
			yield break;
		} else {
			string nnn = s[0];
			string des = s[1];
			keyItem k = new keyItem();
			k.name = nnn;
			k.description = des;
			k.longDescription = des;
			if (s.Length >= 3) {
				k.spriteFilename = s[2];
			}
			fgm.GetCaravan().AddKey(k);
		}
	}
	/// <summary>
	/// Waits for a cutscene key or a left click; unlike waitforpress it does not set the press
	/// prompt.
	/// </summary>
	public IEnumerator stop(string args) {
		while (!fgm.CutsceneKeyDown() && !FInput.GetMouseButtonDown(0)) {
			yield return false;
		}
	}
	
	public IEnumerator br(string args) {
		yield return StartCoroutine (stop (args));
	}
	
	public IEnumerator tutorialfade(string args) {
		bool fadein = parseHelper.ParseBool (args);
		if (fadein) {
			yield return StartCoroutine (totalUI.tutBox.FadeIn(4f));
		} else {
			yield return StartCoroutine (totalUI.tutBox.FadeOut(4f));
		}
	}
	
	public IEnumerator tutorialtext(string args) {
		yield return StartCoroutine (totalUI.tutBox.ReadText (args));
	}
	
	public IEnumerator tutorialclick(string args) {
		yield return StartCoroutine (totalUI.tutBox.WaitForClick ());
	}
	
	public IEnumerator clearspeakers(string args) {
		yield return dScreen.leftSpeaker.SwitchRtn (flamChar.None);
		yield return dScreen.rightSpeaker.SwitchRtn (flamChar.None);
	}
	
	/// <summary>
	/// Accepts "Name:side[:mood[:shown name]]" or "side:Name[:mood[:shown name]]". The name is
	/// lowercased and its first letter upper-cased before the enum parse, so "left:xyz" looks up
	/// Xyz. The mood is lowercased before its own parse. A missing mood resets it to normal and a
	/// missing shown name clears it.
	/// </summary>
	public IEnumerator speaker(string args) {
		if (!dScreen.visible) {
			yield return StartCoroutine (dScreen.FadeIn ());
		}
		dScreen.SetNone ();
		string[] arr = args.Split (':');
		string id = arr [0].ToLower ();
		id = char.ToUpper (id [0]) + id.Substring (1);
		flamChar c;
		if (arr[0].ToLower() == "left" || arr[0].ToLower() == "right")
		{
			id = arr [1].ToLower ();
			id = char.ToUpper (id [0]) + id.Substring (1);
			c = (flamChar)System.Enum.Parse(typeof(flamChar), id);
			switch (arr [0].ToLower ()) {
			case "left":
				currentSpeaker = dScreen.leftSpeaker;
				break;
			case "right":
				currentSpeaker = dScreen.rightSpeaker;
				break;
			default:
				Debug.Log("invalid");
				break;
			}
		} else {
			c = (flamChar)System.Enum.Parse (typeof(flamChar), id);
			switch (arr [1].ToLower ()) {
			case "left":
				currentSpeaker = dScreen.leftSpeaker;
				break;
			case "right":
				currentSpeaker = dScreen.rightSpeaker;
				break;
			default:
				Debug.Log("invalid");
				break;
			}
		}
		if (arr.Length > 2) {
			string mood = arr[2];
			mood = mood.ToLower();
			dialogueController.dialogueModifier.actorMood mo = (dialogueController.dialogueModifier.actorMood)System.Enum.Parse(typeof(dialogueController.dialogueModifier.actorMood), mood);
			currentSpeaker.mood = mo;
		} else {
			dialogueController.dialogueModifier.actorMood mo = dialogueController.dialogueModifier.actorMood.normal;
			currentSpeaker.mood = mo;
		}
		if (arr.Length > 3) {
			string overrideName = arr [3];
			currentSpeaker.overrideName = overrideName;
		} else {
			currentSpeaker.overrideName = string.Empty;
		}
		yield return currentSpeaker.SwitchRtn (c);
	}
	
	/// <summary>
	/// Re-runs speaker for the same actor and side with args added as the mood; for an actor X on
	/// the left, "sad" becomes "X:left:sad", which also clears any shown-name override.
	/// </summary>
	public IEnumerator mood(string args) {
		if (currentSpeaker == dScreen.leftSpeaker) {
			yield return StartCoroutine (speaker (currentSpeaker.currentActor.ToString () + ":left" + ":" + args));
		} else if (currentSpeaker == dScreen.rightSpeaker) {
			yield return StartCoroutine (speaker (currentSpeaker.currentActor.ToString () + ":right" + ":" + args));
		}
	}
	public IEnumerator spLeft(string args) {
		if (!dScreen.visible) {
			yield return StartCoroutine (dScreen.FadeIn ());
		}
		currentSpeaker = dScreen.leftSpeaker;
	}
	
	public IEnumerator spRight(string args) {
		if (!dScreen.visible) {
			yield return StartCoroutine (dScreen.FadeIn ());
		}
		currentSpeaker = dScreen.rightSpeaker;
	}
	
	public IEnumerator resetfont(string args) {
		dScreen.ResetFont ();
		yield return 1;
	}

	/// <summary>
	/// Loads the font from Resources/fonts; the name "cruelty" also doubles the text scale, and any
	/// other name resets it to 1.
	/// </summary>
	public IEnumerator font(string args) {
		Font f = Resources.Load ("fonts/" + args) as Font;
		if (f != null) {
			Debug.Log (f);
			dScreen.currentText.font = f;
		}
		if (args == "cruelty") {
			dScreen.currentText.transform.localScale = Vector3.one * 2;
		} else {
			dScreen.currentText.transform.localScale = Vector3.one;
		}
		yield return 1;
	}
	
	/// <summary>
	/// Starts the text on the current speaker's side and picks the voice prefab
	/// voices/voice_&lt;character&gt;, falling back to voice_default. It copies that prefab's clip,
	/// pitch, volume and timing to the text. It then waits two frames before testing for
	/// completion, and a cutscene key press during the read-out calls Skip on the dialogue screen.
	/// </summary>
	public IEnumerator sp(string args) {
		if (!dScreen.visible) {
			yield return StartCoroutine (dScreen.FadeIn ());
		}
		dScreen.currentText.GetComponent<readOut> ().talkSound = null;
		dScreen.StartDialogue (currentSpeaker == dScreen.leftSpeaker, args, false, string.Empty);
		GameObject obj = Resources.Load ("voices/voice_" + currentSpeaker.Character ().ToString ().ToLower ()) as GameObject;
		if (obj == null) {
			obj = Resources.Load ("voices/voice_default") as GameObject;
		}
		if (obj != null) {
			AudioSource s = obj.GetComponent<AudioSource> ();
			dScreen.currentText.GetComponent<readOut> ().talkSound = s.clip;
			dScreen.currentText.GetComponent<AudioSource>().clip = s.clip;
			dScreen.currentText.GetComponent<AudioSource>().pitch = s.pitch;
			dScreen.currentText.GetComponent<AudioSource>().volume = s.volume;
			if (obj.GetComponent<CharacterVoice> () != null) {
				dScreen.currentText.GetComponent<readOut> ().timeBetweenSayMS = obj.GetComponent<CharacterVoice> ().timeBetweenSayMS;
				dScreen.currentText.GetComponent<readOut> ().timePerCharMS = obj.GetComponent<CharacterVoice> ().timePerCharMS;
			} else {
				dScreen.currentText.GetComponent<readOut> ().timeBetweenSayMS = dialogueScreen.defaultTimeBetweenSay;
				dScreen.currentText.GetComponent<readOut> ().timePerCharMS = dialogueScreen.defaultTimePerCharMS;
			}
		}
		yield return true;
		yield return true;
		while (!dScreen.GetDone () || !dScreen.currentText.GetComponent<readOut>().done) {
			if (fgm.CutsceneKeyDown ()) {
				dScreen.Skip ();
			}
			yield return false;
		}
	}
	
	public IEnumerator loadlevel(string args) {
		return loadscene (args);
	}
	
	/// <summary>
	/// Expects "scene[:bool]", where the optional bool is passed to LoadLevel as the subdirectory
	/// flag.
	/// </summary>
	public IEnumerator loadscene(string args) {
		string[] arg = args.Split (':');
		string scene = arg [0];
		if (arg.Length > 1) {
			bool loadFromSubdir = parseHelper.ParseBool (arg [1]);
			loadingScreen.LoadLevel (-1, scene, 0, loadFromSubdir, false);
		} else {
			loadingScreen.LoadLevel (-1, scene, 0, false, false);
		}
		yield break;
	}
	
	/// <summary>
	/// Starts the text and goes on at once, without waiting for it to finish or for a press.
	/// </summary>
	public IEnumerator skipsp(string args) {
		dScreen.StartDialogue (currentSpeaker == dScreen.leftSpeaker, args, false, string.Empty);
		Debug.Log (args);
		yield break;
	}
	
	/// <summary>
	/// Waits until the dialogue screen reports done, but not for a key press.
	/// </summary>
	public IEnumerator autosp(string args) {
		dScreen.StartDialogue (currentSpeaker == dScreen.leftSpeaker, args, false, string.Empty);
		while (!dScreen.GetDone ()) {
			yield return 1;
		}
	}

	public IEnumerator speak(string args) {
		yield return StartCoroutine (sp (args));
	}
	
	/// <summary>
	/// Expects "file[:pitch]" and plays it from Resources/sounds at volume 1.
	/// </summary>
	public IEnumerator sfx(string args) {
		string[] ss = args.Split (':');
		float pitch = 1f;
		if (ss.Length > 1) {
			pitch = parseHelper.ParseFloat (ss [1]);
		}
		string filename = ss [0];
		soundPlayer.PlayFromResources ("sounds/" + filename, 1f, pitch);
		yield break;
	}
	
	public IEnumerator stopAllMusic(string args) {
		musicPlayer.FadeAllOut (1);
		yield break;
	}
	
	/// <summary>
	/// Adds "Loop" to the name unless it already contains it, then instantiates that prefab from
	/// Resources/Music and plays it.
	/// </summary>
	public IEnumerator music(string args) {
		string s = args;
		if (!s.Contains ("Loop")) {
			s = s + "Loop";
		}
		GameObject g = GameObject.Instantiate (Resources.Load ("Music/" + s) as GameObject);
		musicPlayer m = g.GetComponent<musicPlayer> ();
		m.Play ();
		yield break;
	}
	
	public IEnumerator movecam(string args) {
		yield return StartCoroutine (moveCam (args));
	}
	
	/// <summary>
	/// Expects "index:acceleration:seconds" and adds a cutsceneMover when the object has none. The
	/// velocity gained is not removed at the end.
	/// </summary>
	public IEnumerator accelerateobj(string args) {
		string[] ss = args.Split (':');
		GameObject g = ParamObject (parseHelper.ParseInt (ss [0]));
		Vector2 accel = ParseVector2 (ss [1]);
		float time = parseHelper.ParseFloat (ss [2]);
		cutsceneMover cm = g.GetComponent<cutsceneMover> ();
		if (cm == null) {
			cm = g.AddComponent<cutsceneMover> ();
		}
		while (time > 0) {
			time -= Time.deltaTime;
			cm.velocity += accel * Time.deltaTime;
			yield return 1;
		}
	}
	
	/// <summary>
	/// Expects "destination:seconds[:rumble]"; the destination can be a vector or pos(n).
	/// </summary>
	public IEnumerator moveCam(string args) {
		string[] str = args.Split (':');
		bool doesPan = true;
		float duration = parseHelper.ParseFloat (str [1]);
		Vector2 dest = ParseVector2 (str [0]);
		
		float rumble = 0f;
		if (str.Length > 2) {
			rumble = parseHelper.ParseFloat (str [2]);
		}
		
		yield return StartCoroutine (moveCamWithParams (dest, duration, rumble));
	}
	
	/// <summary>
	/// Pushes the camera by the velocity scaled by the time that remains, so the push fades out
	/// over 0.4 seconds; it stops early if camScript starts panning.
	/// </summary>
	IEnumerator movecamcancel(Vector2 velocity) {
		float t = 0.4f;
		camSnapper cs = Camera.main.GetComponent<camSnapper>();
		while (t > 0) {
			t -= Time.deltaTime;
			cs.truePos  = cs.truePos + velocity * (t);
			if (camScript.inst.panning) {
				yield break;
			}
			yield return 1;
		}
	}
	
	
	/// <summary>
	/// Steps the static move by hand each frame so that the move stops as soon as RunAll sets done.
	/// </summary>
	public IEnumerator moveCamWithParams(Vector2 dest, float duration, float rumble) {
		IEnumerator ie = moveCamWithParamsStatic(dest, duration, rumble, overrideCamera);
		while (!done) {
			if (!ie.MoveNext ()) {
				break;
			}
			yield return 1;
		}
	}
	/// <summary>
	/// Eases the snapper from its start toward dest with SmoothStep over duration, and uses
	/// overrideCamera's snapper when one is given. Rumble follows a tent shape: 0 at the ends and
	/// full at the middle. For example, at a quarter of the way |0.25 - 0.5| = 0.25 gives 1 - 0.5 =
	/// 0.5 times rumble. The last frame's overshoot is corrected by setting dest exactly.
	/// </summary>
	public static IEnumerator moveCamWithParamsStatic(Vector2 dest, float duration, float rumble = 0, UnityEngine.Camera cam = null) {
		camSnapper cs = Camera.main.GetComponent<camSnapper>();
		if (cam != null) {
			cs = cam.GetComponent<camSnapper>();
		}
		float fullDist = (dest - cs.truePos).magnitude;
		Vector2 start = cs.truePos;
		float timer = 0f;
		Vector2 lastPos = cs.truePos;
		while (timer < duration) {
			timer += Time.deltaTime;
			float mag = Mathf.Abs (timer / duration - 0.5f);
			mag = 1f - (2 * mag);
			float toDist = Mathf.SmoothStep(0f, fullDist, timer / duration);
			cs.truePos = Vector2.MoveTowards(start, dest, toDist);
			lastPos = cs.truePos;
			cs.SetRumble(mag * rumble);
			yield return 1;
		}
		cs.truePos = dest;
	}
	
	/// <summary>
	/// "pos(n)" gives the world position of paramObjects[n], and a negative n gives the zero vector
	/// rather than the object register. Any other text goes to parseHelper.
	/// </summary>
	Vector2 ParseVector2(string arg) {
		if (arg.Contains ("pos(")) {
			arg = arg.Replace("pos(", string.Empty);
			arg = arg.Replace(")", string.Empty);
			int i = parseHelper.ParseInt(arg);
			if (i < 0) {
				return Vector2.zero;
			}
			return paramObjects[i].transform.position;
		}
		Vector2 v = parseHelper.parseVector2 (arg);
		return v;
	}
	
	/// <summary>
	/// Expects "index:targetIndex:seconds[:power]", with power 2 when it is left out; the
	/// enumerator is returned, so the caller that starts it runs the move.
	/// </summary>
	public IEnumerator moveObjToObj(string args) {
		string[] ss = args.Split (':');
		int objID = parseHelper.ParseInt (ss [0]);
		int targetID = parseHelper.ParseInt (ss [1]);
		float duration = parseHelper.ParseFloat (ss [2]);
		float power = 2f;
		if (ss.Length > 3) {
			power = parseHelper.ParseFloat (ss [3]);
		}
		return moveCamWithParamsStatic (paramObjects [objID], paramObjects [targetID].transform.position, duration, power);
	}
	
	/// <summary>
	/// Moves a GameObject with the power-shaped tools.SmoothStep while keeping its z. If the object
	/// has a camSnapper, its global truePos is kept in step on every frame and at the end.
	/// </summary>
	public static IEnumerator moveCamWithParamsStatic(GameObject g, Vector2 dest, float duration, float power = 2) {
		float fullDist = (dest - (Vector2)g.transform.position).magnitude;
		Vector2 start = g.transform.position;
		float timer = 0f;
		Vector2 lastPos = g.transform.position;
		
		float objZ = g.transform.position.z;
		camSnapper cs = g.GetComponent<camSnapper> ();
		while (timer < duration) {
			timer += Time.deltaTime;
			float mag = Mathf.Abs (timer / duration - 0.5f);
			mag = 1f - (2 * mag);
			float toDist = tools.SmoothStep(0f, fullDist, (timer / duration), power);
			
			Vector2 v = Vector2.MoveTowards(start, dest, toDist);
			g.transform.position = new Vector3(v.x, v.y, objZ);
			if (cs != null) {
				cs.SetGlobalTruepos((Vector2)g.transform.position);
			}
			lastPos = g.transform.position;
			yield return 1;
		}
		if (cs != null) {
			cs.SetGlobalTruepos((Vector2)g.transform.position);
		}
		g.transform.position = new Vector3(dest.x, dest.y, objZ);
	}
	
	public IEnumerator setZoom(string args) {
		int i = parseHelper.ParseInt (args);
		camScript.inst.SetZoom (i, false);
		yield return 1;
	}
	
	public IEnumerator movecamtoobj(string args) {
		return moveCamToObj (args);
	}
	
	/// <summary>
	/// Expects "index:seconds[:third]"; a negative index targets the object register. The third
	/// field is read both as the doesPan flag and as the rumble amount.
	/// </summary>
	public IEnumerator moveCamToObj(string args) {
		string[] str = args.Split (':');
		bool doesPan = true;
		if (str.Length > 2) {
			doesPan = parseHelper.ParseBool (str [2]);
		}
		int obj = parseHelper.ParseInt (str [0]);
		float duration = parseHelper.ParseFloat (str [1]);
		Vector2 dest;
		if (obj < 0) {
			dest = OBJECT_REGISTER.transform.position;
		} else {
			dest = paramObjects [obj].transform.position;
		}
		
		float rumble = 0f;
		if (str.Length > 2) {
			rumble = parseHelper.ParseFloat (str [2]);
		}
		
		yield return StartCoroutine (moveCamWithParams (dest, duration, rumble));
	}

	/// <summary>
	/// "true" closes every eyelid and "false" opens them, one after another.
	/// </summary>
	public IEnumerator blink(string args) {
		if (KnowledgeEyelids.allLids == null) {
			yield break;
		}
		bool stingy = parseHelper.ParseBool (args);
		
		if (stingy) {
			for (int i = 0; i < KnowledgeEyelids.allLids.Count; i++) {
				yield return StartCoroutine (KnowledgeEyelids.allLids[i].Close());
			}
		} else {
			for (int i = 0; i < KnowledgeEyelids.allLids.Count; i++) {
				yield return StartCoroutine (KnowledgeEyelids.allLids[i].Open());
			}
		}
	}
	public IEnumerator loadoverlay(string args) {
		return loadOverlay (args);
	}
	
	public IEnumerator doimpacthit(string args) {
		preparationsMenu.DoImpactHit (null);
		yield return 1;
	}

	public IEnumerator loadOverlay(string args) {
		bool stinger = parseHelper.ParseBool (args);
		
		yield return StartCoroutine (loadingScreen.inst.Overlay (stinger, 1f));
	}
	
	public IEnumerator stopCiv(string args) {
		GameObject g = GameObject.Find (args);
		if (g != null) {
			if (g.GetComponent<civWanderer> () != null) {
				g.GetComponent<civWanderer>().disable = true;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Expects "index:destination". It tells a peaceActor to move there, if the object has one, and
	/// then waits until the drawer is within 2 units of the target.
	/// </summary>
	public IEnumerator moveActor(string args) {
		string[] s = args.Split (':');
		if (s.Length <= 1) {
			yield break;
		}
		GameObject g = paramObjects [parseHelper.ParseInt (s [0])];
		if (g == null) {
			yield break;
		}
		Vector2 v = ParseVector2 (s [1]);
		Debug.Log ("a");
		if (g.GetComponent<peaceActor> () != null) {
			Debug.Log ("b");
			g.GetComponent<peaceActor> ().MoveTo (v);
		}
		
		if (g.GetComponent<PeaceMobDrawer> () != null) {
			while (Vector2.Distance(g.GetComponent<PeaceMobDrawer>().truePos, v) > 2f) {
				yield return true;
			}
		} else {
			while (Vector2.Distance(g.GetComponent<peaceDrawer>().truePos, v) > 2f) {
				yield return true;
			}
		}
	}
	public IEnumerator dboxbg(string args) {
		string[] s = args.Split (':');
		float v = parseHelper.ParseFloat (s [0]);
		float t = parseHelper.ParseFloat (s [1]);
		v = Mathf.Clamp (v, 0f, 1f);
		SpriteRenderer sr = dialogueScreen.inst.bg;
		float alpha = sr.color.a;
		float diff = v - alpha;
		float rate;
		if (t > 0) {
			rate = (diff) / t;
			rate = Mathf.Abs (rate);
		} else {
			rate = 1e+20f;
		}
		while (t >= 0) {
			tools.MoveAlphaTo(sr, v, rate * Time.deltaTime);
			yield return 1;
			t -= Time.deltaTime;
		}
	}
	public IEnumerator particles(string args) {
		string[] ss = args.Split (':');
		if (ss.Length < 2){
			yield break;
		}
		int i = parseHelper.ParseInt (ss [0]);
		bool on = parseHelper.ParseBool (ss [1]);
		if (on) {
			paramObjects[i].GetComponent<ParticleSystem>().Play();
		} else {
			paramObjects[i].GetComponent<ParticleSystem>().Stop ();
		}
	}
	/// <summary>
	/// Sets the flag returned by Transaction().
	/// </summary>
	public IEnumerator opencurrency(string args) {
		bool b = parseHelper.ParseBool (args);
		transaction = b;
		Debug.Log (transaction);
		Debug.Log (currentScene.gameObject);
		yield break;
	}
	
	/// <summary>
	/// Expects "who:bool". In peaceful mode who is a parameter index. Otherwise a value longer than
	/// three characters is taken as a character name and a shorter one as an index, so "12:true"
	/// uses paramObjects[12].
	/// </summary>
	public IEnumerator crouch(string args) {
		string[] ss = args.Split (':');
		if (ss.Length < 2) {
			yield break;
		}
		if (fgm.Peaceful ()) {
			peaceDrawer p = ParamObject (parseHelper.ParseInt (ss [0])).GetComponent<peaceDrawer> ();
			p.crouched = parseHelper.ParseBool (ss [1]);
		} else {
			if (ss [0].Length > 3) {
				unit u = FindCharacterUnit(ss[0]);
				u.GetComponent<unitDrawer>().crouched = parseHelper.ParseBool(ss[1]);
			} else {
				paramObjects[parseHelper.ParseInt (ss[0])].GetComponent<unitDrawer>().crouched = parseHelper.ParseBool(ss [1]);
			}
		}
	}
	public IEnumerator yieldframe(string args) {
		yield return 1;
	}

	public IEnumerator docutscene(string args) {
		return runcutscene (args);
	}
	/// <summary>
	/// Loads Text/Cutscenes/&lt;name&gt; and runs it inline through RunAction, so it shares this
	/// reader's jump, skip and condition state; a missing asset does nothing.
	/// </summary>
	public IEnumerator runcutscene(string args) {
		string name = args;
		TextAsset ta = Resources.Load ("Text/Cutscenes/" + name) as TextAsset;
		if (ta == null) {
			yield break;
		}
		string s = ta.text;
		yield return StartCoroutine (RunAction (s));
	}

	/// <summary>
	/// Returns the first unit whose character name matches, ignoring case, or null when none does.
	/// </summary>
	unit FindCharacterUnit(string s) {
		foreach (var u in manager.allUnits) {
			if (u.repMan.currentCharacter.ToString().ToLower().Equals(s.ToLower ())) {
				return u;
			}
		}
		return null;
	}
	/// <summary>
	/// Parses "intensity:seconds", but the shake strength comes from the maxMag field; the parsed
	/// duration goes to both the camScript and the camSnapper shake.
	/// </summary>
	public IEnumerator rumble(string args) {
		string[] ss = args.Split (':');
		float intensity = parseHelper.ParseFloat (ss [0]);
		float dur = parseHelper.ParseFloat (ss [1]);
		if (camScript.inst != null) {
			camScript.inst.StartRumble(maxMag, dur, 30f);
		}
		
		if (camSnapper.inst != null) {
			camSnapper.inst.doRumble(maxMag, dur);
		}
		yield break;
	}
	
	/// <summary>
	/// Uses the unit on the object itself, or else the unit spawned by its SpawnsUnit; with neither
	/// it returns null.
	/// </summary>
	unit ParamToUnit(GameObject g) {
		
		

		if (g.GetComponent<unit>() != null) {
			return g.GetComponent<unit>();
		} else if (g.GetComponent<SpawnsUnit>() != null) {
			return g.GetComponent<SpawnsUnit>().Spawned();
		}
		return null;
	}
	
	unit ParamToUnit(int index) {
		return ParamToUnit (paramObjects [index]);
	}
	
	/// <summary>
	/// Does nothing when there is no manager or it is in state 1. Expects
	/// "index:destination:speed".
	/// </summary>
	public IEnumerator unitwalk(string args) {
		if (manager.inst == null || manager.GetCurrentState () == 1) {
			yield break;
		}
		string[] s = args.Split (':');
		GameObject g = ParamObject (parseHelper.ParseInt (s [0]));
		Vector2 v = ParseVector2 (s [1]);
		float speed = parseHelper.ParseFloat (s [2]);
		unit u = ParamToUnit (g);
		if (u == null) {
			yield break;
		}
		yield return StartCoroutine (walk_unit (u, v, speed));
	}
	
	/// <summary>
	/// Same as unitwalk, but the destination is an offset from the unit's current truePos.
	/// </summary>
	public IEnumerator unitwalkrelative(string args) {
		if (manager.inst == null || manager.GetCurrentState () == 1) {
			yield break;
		}
		string[] s = args.Split (':');
		GameObject g = ParamObject (parseHelper.ParseInt (s [0]));
		Vector2 v = ParseVector2 (s [1]);
		float speed = parseHelper.ParseFloat (s [2]);
		unit u = ParamToUnit (g);
		if (u == null) {
			yield break;
		}
		v = u.truePos + v;
		yield return StartCoroutine (walk_unit (u, v, speed));
	}
	
	/// <summary>
	/// Moves truePos toward v at speed units per second and keeps the home point in step. The
	/// transform gets 0.01 times y as a depth argument. MoveTowards lands exactly on v, so the
	/// exact equality test ends the loop.
	/// </summary>
	IEnumerator walk_unit(unit u, Vector2 v, float speed) {
		u.moving = true;
		while (u.truePos != v) {
			u.truePos = Vector2.MoveTowards (u.truePos, v, Time.deltaTime * speed);
			u.SetHome (u.truePos, 0);
			u.transform.position = tools.DoVector (u.truePos, 0.01f * u.truePos.y);
			yield return 1;
		}
		u.moving = false;
		u.Reset (false);
	}
	
	public IEnumerator peacefulavatarwalk(string args) {
		if (peacefulAvatar.inst == null) {
			yield break;
		}
		string[] ss = args.Split (':');
		Vector2 v = ParseVector2 (ss [0]);
		float speed = parseHelper.ParseFloat (ss [1]);
		yield return StartCoroutine (walk_peacefulavatar (v, speed));
	}
	
	/// <summary>
	/// Sets the avatar's walk target and speed on every frame until its true position equals v; the
	/// avatar does the moving itself.
	/// </summary>
	IEnumerator walk_peacefulavatar(Vector2 v, float speed) {
		peacefulAvatar u = peacefulAvatar.inst;
		while (u.TruePos(false) != v) {
			u.cutscene_walk_target = v;
			u.cutscene_walk_speed = speed;
			yield return 1;
		}
	}
}
