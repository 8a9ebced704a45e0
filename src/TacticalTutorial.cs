/*
 * Runs a scripted combat tutorial. Awake groups the MainSpawner children of each scenario holder
 * into scenarios and wraps each lid sprite in a LidManager. Start then launches three coroutines
 * that run side by side. MainRtn steps through the lessons: it waits on unit spending, the
 * manager's phase and enemy deaths, shows spaced-out text, deepens the lid effect through
 * ProgressLids and sets DO_PULSE for FlashWhenPhaseChangeRtn to consume. AutoAttackRtn steers
 * non-player units, and SlightCameraFollowRtn eases the camera toward visible units. Update fills
 * allUnits and allVictims as spawners report units, and MainRtn indexes into those lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TacticalTutorial : MonoBehaviour {

	/// <summary>
	/// Wraps one background sprite and its children named "Upper Eyelid" and "Lower Eyelid". Both
	/// children must exist, because Transform.Find returns null for an absent name and GetComponent
	/// is then called on that null.
	/// </summary>
	public class LidManager {
		public SpriteRenderer main;
		parallax pl;
		public SpriteRenderer upper, lower;
		public LidManager(SpriteRenderer sr) {
			main = sr;
			upper = sr.transform.Find("Upper Eyelid").GetComponent<SpriteRenderer>();
			lower = sr.transform.Find("Lower Eyelid").GetComponent<SpriteRenderer>();
			pl = main.GetComponent<parallax>();
		}
		/// <summary>
		/// Moves the upper lid up and the lower lid down by the same amount, so a positive f widens
		/// the gap; repeated calls add up.
		/// </summary>
		public void Open(float f) {
			Vector3 p = upper.transform.localPosition;
			p.y += f;
			upper.transform.localPosition = p;
			p = lower.transform.localPosition;
			p.y -= f;
			lower.transform.localPosition = p;
		}
		/// <summary>
		/// Adds to the parallax component's camResist; ProgressLids feeds this small per-frame
		/// deltas.
		/// </summary>
		public void MoveCloser(float f) {
			pl.camResist += f;
		}
	}

	public readOut[] allReadouts;

	/// <summary>
	/// Update appends units in unitSpawners order, so allUnits[0] is the unit from unitSpawners[0].
	/// </summary>
	List<unit> allUnits = new List<unit>();
	List<unit> allVictims = new List<unit>();
	public List<MainSpawner> unitSpawners;
	public List<MainSpawner> victimSpawners;


	public List<GameObject> scenario_holders = new List<GameObject>();
	/// <summary>
	/// Holds one list per scenario_holders entry, so a scenario index is the holder's index.
	/// </summary>
	List<List<MainSpawner>> scenarios;
	public List<cutsceneActionReader> cutscenes;


	[Range(0f, 100f)]
	public float bg_alph;
	public List<SpriteRenderer> bgs;

	public List<SpriteRenderer> bgLids;

	public SpriteRenderer bottomBG;
	Color bottomBGColor = Color.white;

	List<LidManager> lids;

	public static TacticalTutorial inst;

	public AudioSource music;

	/// <summary>
	/// MainRtn sets this to request a one-off flash; FlashWhenPhaseChangeRtn clears it, but only
	/// while the phase is PLAN.
	/// </summary>
	public bool DO_PULSE;

	public Color pulseColorA, pulseColorB;
	public Color exColorA, exColorB;
	public Color planColorA, planColorB;

	void Start () {
		fgm.cutscene = false;

		StartCoroutine(MainRtn());
		StartCoroutine(AutoAttackRtn());
		StartCoroutine(SlightCameraFollowRtn());
	}

	/// <summary>
	/// Copies of the spawner lists, made on the first Update; entries leave from the front as their
	/// units appear.
	/// </summary>
	List<MainSpawner> unspawnedUnitSpawners, unspawnedVictimSpawners;

	/// <summary>
	/// Calls Spawn on each spawner of the scenario and returns the units in spawner order, with
	/// MAKE_NOT_VISIBLE set from make_invisible.
	/// </summary>
	public List<unit> SpawnScenario(int index, bool make_invisible=false) {
		List<MainSpawner> m = scenarios[index];
		List<unit> us = new List<unit>();
		for (int i = 0; i < m.Count; i++) {
			unit u = m[i].Spawn();
			u.MAKE_NOT_VISIBLE = make_invisible;
			us.Add(u);
		}

		return us;
	}

	/// <summary>
	/// Returns true at the first spawned, non-player, not-dead unit. Spawners with nothing spawned
	/// are skipped, so a scenario that was never spawned reads as cleared.
	/// </summary>
	public bool EnemiesStillAliveInScenario(int index) {
		List<MainSpawner> m = scenarios[index];
		for (int i = 0; i < m.Count; i++) {
			unit u = m[i].Spawned();
			if (u != null && u.team != player.Team()) {
				if (!u.Dead()) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Averages GetHome over every non-null player-team unit; with none, the result stays
	/// Vector2.zero instead of dividing by zero.
	/// </summary>
	void FindPlayerTeamAvg() {
		Vector2 avgPos = Vector2.zero;
		int avgCount = 0;
		for (int i = 0; i < manager.AllUnits().Length; i++) {
			unit u = manager.AllUnits()[i];
			if (u == null) {
				continue;
			}
			if (u.team == player.Team()) {
				avgPos += u.GetHome();
				avgCount++;
			}
		}
		if (avgCount > 0) {
			avgPos /= (float)avgCount;
		}
		player_team_avg = avgPos;
	}
	Vector2 player_team_avg = Vector2.zero;

	/// <summary>
	/// Queues path points heading away from the player team's average home. spend_amount starts at
	/// twice spendingLeft and drops by 12 per step: with spendingLeft 30 it goes 60, 48, 36, 24,
	/// 12, giving four steps before it reaches 0 and breaks. That countdown bounds the loop even
	/// while spendingLeft stays above 5.
	/// </summary>
	void TellToRun(unit u) {
		if (u.spendingLeft > 5f) {
			FindPlayerTeamAvg();
		}

		Vector2 pt = player_team_avg;
		Vector2 pp = u.GetHome() - pt;
		Vector2 dir = pp.normalized;

		Vector2 curpot = u.truePos;
		float spend_amount = u.spendingLeft * 2f;
		while (u.spendingLeft > 5f) {
			spend_amount -= 12f;
			if (spend_amount <= 0) {
				break;
			}

			// Adds up to 0.3 of random sideways jitter per step, so the escape path wanders.
			dir = dir + Random.insideUnitCircle * 0.3f;
			dir = dir.normalized;
			curpot += dir.normalized * 12f;
			u.PathfindBlipsAllAtOnce(curpot, true);
		}
	}

	/// <summary>
	/// While the state is 0, every enemy flees at speed 8, and any unit with nothing planned for
	/// next turn gets an auto-fire plan aimed just off its home. In state 1 the routine only holds
	/// enemy speed at 8. Other states fall back to the outer loop, which checks again each frame.
	/// </summary>
	IEnumerator AutoAttackRtn() {
		while (true) {
			yield return 1;
			
			#region TUTORIAL

			while (manager.GetCurrentState() == 0) {
				for (int i = 0; i < manager.AllUnits().Length; i++) {
					unit u = manager.AllUnits()[i];
					if (u == null) {
						continue;
					}

					if (u.team != player.Team()) {
						u.moveSpeed = 8f;
						TellToRun(u);
					}

					if (u.FirstAbilityNextTurn() == null) {
						u.UseAbilityPlan(0, u.GetHome() + Vector2.one, ability.FiringMode.Auto);
					}
				}	

				yield return 1;
			}



			
			while (manager.GetCurrentState() == 1) {
				for (int i = 0; i < manager.AllUnits().Length; i++) {
					unit u = manager.AllUnits()[i];
					if (u == null) {
						continue;
					}

					if (u.team != player.Team()) {
						u.moveSpeed = 8f;
					}
				}	

				yield return 1;
			}
			#endregion
		}
	}

	List<unit> aliveVictims = new List<unit>();
	/// <summary>
	/// Runs before Start, so inst, lids and scenarios exist before any coroutine reads them.
	/// lidColors keeps each lid's starting colour, and AllFlashRtn returns the lids to it.
	/// </summary>
	void Awake() {
		inst = this;

		lids = new List<LidManager>();
		lidColors = new List<Color>();
		for (int i = 0; i < bgLids.Count; i++) {
			lids.Add(new LidManager(bgLids[i]));
			lidColors.Add(bgLids[i].color);
		}

		scenarios = new List<List<MainSpawner>>();
		for (int i = 0; i < scenario_holders.Count; i++) {
			scenarios.Add(new List<MainSpawner>());

			// Only direct children of the holder are checked, and children without a MainSpawner
			// are skipped.
			foreach (Transform t in scenario_holders[i].transform) {
				MainSpawner ms = t.GetComponent<MainSpawner>();
				if (ms != null) {
					scenarios[i].Add(ms);
				}
			}
		}
	}

	public void HideScenario(int index) {
		StartCoroutine(HideScenarioRtn(index));
	}

	/// <summary>
	/// Hides each spawned unit at once, then deactivates the same units a second later, skipping
	/// spawners with nothing spawned both times.
	/// </summary>
	IEnumerator HideScenarioRtn(int index) {
		List<MainSpawner> ms = scenarios[index];
		for (int i = 0; i < ms.Count; i++) {
			unit u = ms[i].Spawned();
			if (u != null) {
				u.MAKE_NOT_VISIBLE = true;
			}
		}
		yield return new WaitForSeconds(1f);
		for (int i = 0; i < ms.Count; i++) {
			unit u = ms[i].Spawned();
			if (u != null) {
				u.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each frame builds the bounding box of units that are non-null, visible, alive and active. It
	/// uses truePos during EXECUTE and home positions otherwise, then moves the camera toward the
	/// box centre by deltaTime*2 of the gap, about 3% per frame at 60 fps.
	/// </summary>
	IEnumerator SlightCameraFollowRtn() {
		yield return 1;

		Vector3 sv = camScript.inst.truePos;
		while (true) {
				
			Vector2 max = Vector2.zero, min = max;
			int i = -1;
			for (int ii = 0; ii < manager.numUnits; ii++) {
				unit u = manager.AllUnits()[ii];
				if (u == null) {
					continue;
				}
				if (u.MAKE_NOT_VISIBLE) {
					continue;
				}
				if (u.Dead()) {
					continue;
				}
				if (!u.isActiveAndEnabled) {
					continue;
				}

				i++;


				// The first counted unit seeds both corners; if no unit counts, the box stays at
				// zero.
				if (i == 0) {
					Vector2 p = u.truePos;
					if (manager.GetCurrentState() != (int)phase.EXECUTE) {
						p = u.GetHome();
					}
					max = p;
					min = p;
				}
				else{
					Vector2 p =u.truePos;
					if (manager.GetCurrentState() != (int)phase.EXECUTE) {
						p = u.GetHome();
					}


					if (max.x < p.x) { max.x = p.x; }
					if (max.y < p.y) { max.y = p.y; }

					if (min.x > p.x) { min.x = p.x; }
					if (min.y > p.y) { min.y = p.y; }
				}
			}

			sv = camScript.inst.truePos;
			Vector2 np = (max + min) / 2f;
			sv = Vector3.Lerp(sv, np, Time.deltaTime * 2f);
			camScript.inst.SetGlobalTruepos(sv);

			yield return 1;
		}
	}

	IEnumerator MainRtn() {
		StartCoroutine(FlashWhenPhaseChangeRtn());
		
		// allReadouts needs at least two entries: index 0 holds the lesson text and index 1 the
		// hint.
		readOut main = allReadouts[0];
		readOut help = allReadouts[1];

		PreventGameActions prevents = PreventGameActions.inst;
		HideUIElements hides = HideUIElements.inst;

		Transform textHolder = main.transform.parent;

		prevents.preventExecute = true;
		hides.hidePhaseButton = true;
		prevents.preventPan = true;

		// The one-frame wait gives Update a frame to register this spawner's unit before
		// allUnits[0] is read.
		unitSpawners[0].Spawn();
		yield return 1;

		fgm.cutscene = false;
		
		camScript.inst.SetOrth(114f, true);
		manager.inst.canWin = false;
		manager.inst.canLose = false;

		allUnits[0].MAKE_NOT_VISIBLE = true;
		help.SetText(string.Empty, 1f, false);
		main.SetText(string.Empty, 1f, false);

		yield return new WaitForSeconds(3f);
		SetSpaced(main, "This is it. We're starting.", 0, 1);

		yield return new WaitForSeconds(5f);

		SetSpaced(main, "Focus.", 0, 1);

		yield return new WaitForSeconds(0.5f);
		SC(tools.FadeSprite(bgs[0], false, 0.3f, 1f, 0f));
		// lid_i grows with each ProgressLids call: the open amount is 10+20*lid_i and the parallax
		// 0.05+0.08*lid_i, so the first call uses 30 and 0.13 and the second uses 50 and 0.21.
		int lid_i = 1;
		StartCoroutine(ProgressLids(10f + 20f * lid_i, 0.05f + 0.08f * lid_i, 0.7f, 1f));
		lid_i++;

		music.Play();

		yield return new WaitForSeconds(5f);
		SetSpaced(main, "Good.", 0, 2);

		help.SetText(string.Empty, 1f, false);


		StartCoroutine(ProgressLids(10f + 20f * lid_i, 0.05f + 0.08f * lid_i, 0.7f, 1f));
		lid_i++;


		float t = 0f;


		Vector3 pos0 = textHolder.transform.localPosition;
		Vector3 pos1 = pos0;
		pos1.y -= 40f;

		yield return new WaitForSeconds(2f);
		allUnits[0].MAKE_NOT_VISIBLE = false;
		// Lerp alone would never quite arrive; MoveTowards makes the position reach pos1 exactly,
		// so the equality test can end the loop.
		while (textHolder.transform.localPosition.Equals(pos1) == false) {
			yield return 1;
			t += Time.deltaTime * 2f;
			textHolder.transform.localPosition = Vector3.Lerp(textHolder.transform.localPosition, pos1, Time.deltaTime * 4);
			textHolder.transform.localPosition = Vector3.MoveTowards(textHolder.transform.localPosition, pos1, Time.deltaTime * 2);
		}

		SetSpaced(main, "This is a UNIT. \nPlease order it to move.", 0, 1);
		SetSpaced(help, "Click and drag the UNIT.", 0, 0);
		// Waits until the player's plan has used at least half of the unit's total spending.
		while (allUnits[0].spendingLeft > allUnits[0].TotalSpending() * 0.5f) {
			yield return 1;
		}

		SetSpaced(main, "Good. The order is set. Execute the action.", 0, 1);
		SetSpaced(help, "Press the EXECUTE BUTTON below.", 0, 0);
		hides.hidePhaseButton = false;
		prevents.preventExecute = false;

		while (manager.GetCurrentState() == (int)phase.PLAN) {
			Vector3 worldPos = Camera.main.WorldToScreenPoint(help.transform.position + new Vector3(0, -help.GetComponent<MeshRenderer>().bounds.extents.y, 0));
			Vector3 screenPos = uiCam.UICam().ScreenToWorldPoint( worldPos );
			screenPos.y -= 64f;
			yield return 1;
		}
		hides.hidePhaseButton = true;
		prevents.preventExecute = true;
		
		StartCoroutine(ProgressLids(10f + 20f * lid_i, 0.05f + 0.08f * lid_i, 0.7f, 1f));
		lid_i++;


		SetSpaced(main, "", 0, 2);
		SetSpaced(help, "", 0, 0);


		// This call is awaited, so the lid step finishes before the next text appears.
		yield return StartCoroutine(ProgressLids(10f + 20f * lid_i, 0.05f + 0.08f * lid_i, 0.7f, 1f));
		lid_i++;

		yield return new WaitForSeconds(1f);
		SetSpaced(main, "As you can see...\ntime only moves during EXECUTION.", 0, 2);
		SetSpaced(help, "", 0, 0);
		yield return new WaitForSeconds(5f);


		SetSpaced(main, "As you PLAN, time remains STILL.", 0, 2);
		yield return new WaitForSeconds(5f);

		// Places the enemy 128 units further out along the line from the world origin through the
		// unit; a unit at the origin has a zero normalized vector, so the enemy lands on it.
		Vector2 posA = allUnits[0].transform.position;
		Vector2 posB = posA + posA.normalized * 128f;
		Vector2 posC = (posA + posB) / 2f;

		victimSpawners[0].transform.position = posB;
		victimSpawners[0].GetComponent<MainSpawner>().Spawn();
		unit vic = victimSpawners[0].Spawned();
		vic.MAKE_NOT_VISIBLE = true;

		yield return 1;

		yield return new WaitForSeconds(1f);

		vic.gameObject.name = "VICTIM 0";

		vic.MAKE_NOT_VISIBLE = false;

		SetSpaced(main, "This is an ENEMY UNIT.\nWe must destroy it.", 0, 1);
		yield return new WaitForSeconds(2.5f);
		
		unit u = allUnits[0];
		int state = 0;

		SetSpaced(main, "Move our soldier to the ENEMY UNIT\n and EXECUTE.", 0, 1);
		SetSpaced(help, "Click and drag your UNIT to nearby the ENEMY UNIT.", 0, 0);
		// Recomputed every PLAN frame. State 1 applies when any queued point lies within the first
		// power's autoRadius minus 4 of the enemy's home. State 2 applies when remaining spending
		// cannot cover the distance minus 32, clamped to 0..64; for example, distance 80 needs 48.
		// Otherwise the state is 0. Text changes only on a state change, and only state 1 unlocks
		// Execute.
		while (manager.GetCurrentState() == (int)phase.PLAN) {
			bool nearenemy = false;
			for (int i = 0; i < u.queuePoints; i++) {
				Vector2 xy = u.queue[i].position - allVictims[0].GetHome();
				if (xy.magnitude < u.powers[0].autoRadius - 4f) {
					nearenemy = true;
					break;
				}
			}

			if (nearenemy) {
				if (state != 1) {
					SetSpaced(main, "Good. EXECUTE the action.", 0, 1);
					SetSpaced(help, "Click the EXECUTE BUTTON", 0, 0);
				}

				state = 1;

				PreventGameActions.inst.preventExecute = false;
				hides.hidePhaseButton = false;
			}
			else {
				prevents.preventExecute = true;
				hides.hidePhaseButton = true;
				if (u.spendingLeft <= Mathf.Clamp((u.truePos - allVictims[0].truePos).magnitude - 32f, 0f, 64f)) {
					if (state != 2) {
						SetSpaced(main, "You may need to start over\nand try again.", 0, 1);
						SetSpaced(help, "Double-click your UNIT to reset their planned action.", 0, 0);
					}

					state = 2;
				}
				else{
					if (state != 0) {
						SetSpaced(main, "Move our soldier to the ENEMY UNIT and EXECUTE.", 0, 1);
						SetSpaced(help, "Click and drag your UNIT to nearby the ENEMY UNIT.", 0, 0);
					}

					state = 0;
				}
			}
			yield return 1;
			
		}
		
		SetSpaced(main, "", 0, 0);
		SetSpaced(help, "", 0, 0);

		// Waits for the enemy to die and then for the EXECUTE phase to end before moving on.
		while (allVictims[0].Dead() == false) {
			yield return 1;
		}
		
		StartCoroutine(ProgressLids(10f + 20f * lid_i, 0.05f + 0.08f * lid_i, 0.7f, 1f));
		lid_i++;
		
		while (manager.GetCurrentState() == (int)phase.EXECUTE) {
			yield return 1;
		}
		
		yield return new WaitForSeconds(1f);
		SetSpaced(main, "Good...", 0, 0);
		SetSpaced(help, "", 0, 0);
		yield return new WaitForSeconds(2.5f);
		SetSpaced(main, "Let's expand on this.", 0, 0);
		SetSpaced(help, "", 0, 0);
		yield return new WaitForSeconds(3f);

		allUnits[0].MAKE_NOT_VISIBLE = true;
		SpawnScenario(0);
		DO_PULSE = true;
		yield return new WaitForSeconds(1f);
		allUnits[0].gameObject.SetActive(false);
		
		
		SetSpaced(main, "I've given you two UNITS.\nDestroy the enemies.", 0, 0);
		SetSpaced(help, "Give orders to BOTH UNITS then EXECUTE.", 0, 0);
		prevents.preventExecute = false;
		hides.hidePhaseButton = false;

		// turns counts entries into EXECUTE while any scenario 0 enemy lives; fewer than four
		// earns the praise line.
		int turns = 0;
		int prevphase = manager.GetCurrentState();
		while (EnemiesStillAliveInScenario(0)) {
			if (prevphase != manager.GetCurrentState()) {
				prevphase = manager.GetCurrentState();
				if (prevphase == (int)phase.EXECUTE) {
					turns++;
				}
			}
			yield return 1;
		}

		
		while (manager.GetCurrentState() == (int)phase.EXECUTE) {
			yield return 1;
		}

		if (turns < 4) {
			SetSpaced(main, "Good.", 0, 0);
			SetSpaced(help, "", 0, 0);
		}
		else{
			SetSpaced(main, "Underwhelming.", 0, 0);
			SetSpaced(help, "", 0, 0);
		}

		yield return new WaitForSeconds(2f);
		SetSpaced(main, "Let's go further.", 0, 0);
		SetSpaced(help, "", 0, 0);
		yield return new WaitForSeconds(2f);

		HideScenario(0);
		SpawnScenario(1);
		DO_PULSE = true;
		yield return new WaitForSeconds(1f);
		SetSpaced(main, "You now have four UNITS. \nDestroy all enemies.", 0, 0);
		SetSpaced(help, "Give orders to all four UNITS, then execute.", 0, 0);
		while (EnemiesStillAliveInScenario(1)) {
			yield return 1;
		}
		SetSpaced(main, "Wonderful.", 0, 0);
		SetSpaced(help, "", 0, 0);


		// Fades the music linearly from its current volume to zero over three seconds.
		float v1 = 3f;
		float vv = music.volume;
		while (v1 > 0) {
			yield return 1;

			v1 -= Time.deltaTime;
			music.volume = (v1 / 3f) * vv;
		}


		SetSpaced(main, "That's all for now...", 0, 0);
		yield return new WaitForSeconds(3f);
		SetSpaced(main, "In time, you'll come\n to master these abilities", 0, 0);
		SetSpaced(help, "", 0, 0);


		float tp = 50f;
		main.SetTimePerChar(tp);


		main.talkVolume = 0;
		float tt = 0f;
		bool bt = false;


		Vector3 vbg = bgs[0].transform.position;
		vbg.z = -25f;
		bgs[0].transform.position = vbg;


		// The text's alpha falls from 1 to 0 over the first 4 seconds, the background fade starts
		// after 4 seconds, and the loop ends after 8.
		while (true) {
			yield return 1;
			tp += 50f * Time.deltaTime;
			main.SetTimePerChar(tp);
			tt += Time.deltaTime;

			if (tt > 4f && bt == false) {
				SC(tools.FadeSprite(bgs[0], true, 0.5f, 1f, 0f));
				bt = true;
			}

			tools.SetAlpha(main.GetComponent<TextMesh>(), (4f - tt) / 4f);


			if (tt > 8f) {
				break;
			}
		}
		main.gameObject.SetActive(false);
		yield return new WaitForSeconds(2f);
		loadingScreen.LoadLevel(-1, "titlecard - ch1", 0, false, false);
		
		yield break;
	}

	Coroutine SC(IEnumerator ie) {
		return StartCoroutine(ie);
	}



	/// <summary>
	/// The two opening frames let the manager settle. While PLAN lasts, this routine consumes
	/// DO_PULSE. On leaving PLAN it flashes in the execute colours, then repeats a weaker 0.06
	/// flash each second until PLAN returns, when it plays the plan flash. Subtracting 1 from t
	/// instead of resetting it keeps any overshoot.
	/// </summary>
	IEnumerator FlashWhenPhaseChangeRtn() {
		yield return 1;
		yield return 1;


		while (true) {
			yield return 1;

			while (manager.GetCurrentState() == (int)phase.PLAN) {
				yield return 1;

				if (DO_PULSE) {
					DO_PULSE = false;
					StartCoroutine(AllFlashRtn(0.005f, 0.2f, pulseColorA, pulseColorB, 5f, 3.5f));
					camScript.inst.StartRumble(4f, 0.7f, 20f);
				}
			}
			#region EXECUTE FLASH
			StartCoroutine(AllFlashRtn(0.005f, 0.2f, exColorA, exColorB, 5f, 3.5f));
			camScript.inst.StartRumble(4f, 0.7f, 20f);
			#endregion

			float t = 1f;
			while (manager.GetCurrentState() != (int)phase.PLAN) {
				t -= Time.deltaTime;
				if (t <= 0f) {
					t = t + 1f;
					StartCoroutine(AllFlashRtn(0.005f, 0.06f, exColorA, exColorB, 5f, 3.5f));
				}
				yield return 1;
			}
			#region PLAN FLASH
			StartCoroutine(AllFlashRtn(0.005f, 0.2f, planColorA, planColorB, 5f, 3.5f));
			camScript.inst.StartRumble(3f, 0.5f, 20f);
			#endregion
		}
	}

	/// <summary>
	/// Gives lid i the amounts multiplied by multiplier^(i+1): with 30 and 0.7, the first two lids
	/// open 21 and 14.7. Each frame applies only the change in the SmoothStep curve since the last
	/// frame, so the deltas sum to the totals and overlapping calls stack. Speed is halved, so
	/// speed 1 takes two seconds.
	/// </summary>
	IEnumerator ProgressLids(float openAmount, float parallaxAmount, float multiplier, float speed) {
		speed *= 0.5f;
		List<float> opens = new List<float>();
		List<float> paras = new List<float>();
		for (int i = 0; i < lids.Count; i++) {
			int ii = i + 1;
			float o = openAmount * Mathf.Pow(multiplier, (float)ii);
			float p = parallaxAmount * Mathf.Pow(multiplier, (float)ii);
			opens.Add(o);
			paras.Add(p);
		}

		float t = 0f;
		float prev = 0f;
		while (t < 1f) {
			yield return 1;
			t += Time.deltaTime * speed;
			if (t > 1f) { t = 1f; }
			float g = Mathf.SmoothStep(0f, 1f, t);
			float delta = g - prev;
			for (int i = 0; i < lids.Count; i++) {
				lids[i].Open(opens[i] * delta);
				lids[i].MoveCloser(paras[i] * delta);
			}
			prev = g;
			if (t == 1f) { break; }
		}
	}

	/// <summary>
	/// Spawners are consumed strictly from the front, so a later unit isn't registered until every
	/// earlier spawner has spawned, which keeps list indices in step with spawner order.
	/// aliveVictims drops at most one dead victim per frame.
	/// </summary>
	void Update() {
		if (unspawnedUnitSpawners == null) {
			unspawnedVictimSpawners = new List<MainSpawner>(victimSpawners);
			unspawnedUnitSpawners = new List<MainSpawner>(unitSpawners);
		}

		while (true) {
			if (unspawnedUnitSpawners == null || unspawnedUnitSpawners.Count == 0) { break; }
			if (unspawnedUnitSpawners[0].Spawned() != null) {
				allUnits.Add(unspawnedUnitSpawners[0].Spawned());
				unspawnedUnitSpawners.RemoveAt(0);
			}
			else {
				break;
			}
		}
		while (true) {
			if (unspawnedVictimSpawners == null || unspawnedVictimSpawners.Count == 0) { break; }
			if (unspawnedVictimSpawners[0].Spawned() != null) {
				allVictims.Add(unspawnedVictimSpawners[0].Spawned());
				aliveVictims.Add(unspawnedVictimSpawners[0].Spawned());
				unspawnedVictimSpawners.RemoveAt(0);
			}
			else {
				break;
			}
		}


		for (int i = 0; i < aliveVictims.Count; i++) {
			if (aliveVictims[i].Dead()) {
				aliveVictims.RemoveAt(i);
				break;
			}
		}
	}

	List<Color> lidColors;

	/// <summary>
	/// On first use this captures bottomBG's colour as its rest colour, but a bottomBG that is
	/// itself white is read again on every call. Lids flash in turn with waits of
	/// delay_between*(1+i), then bottomBG flashes last, each in a random blend of colorA and
	/// colorB.
	/// </summary>
	IEnumerator AllFlashRtn(float delay_between, float amt, Color colorA, Color colorB, float upSpeed = 12f, float downSpeed = 3f) {
		if (bottomBGColor.Equals(Color.white)) {
			bottomBGColor = bottomBG.color;
		}
		
		for (int i = 0; i < lids.Count; i++) {
			Color color = Color.Lerp(colorA, colorB, Random.Range(0f, 1f));
			StartCoroutine(SingleFlashRtn(lids[i].main, amt, lidColors[i], color, upSpeed, downSpeed));
			yield return new WaitForSeconds(delay_between * (1 + i));
		}

		Color c = Color.Lerp(colorA, colorB, Random.Range(0f, 1f));
		StartCoroutine(SingleFlashRtn(bottomBG, amt, bottomBGColor, c, upSpeed, downSpeed));
	}

	/// <summary>
	/// Tints toward color by amt of the way (0.2 gives 20%) at upSpeed per second, then returns
	/// from wherever it reached to baseColor at downSpeed; with 5 and 3.5 that takes about 0.2 s up
	/// and 0.29 s down.
	/// </summary>
	IEnumerator SingleFlashRtn(SpriteRenderer sr, float amt, Color baseColor, Color color, float upSpeed = 12f, float downSpeed = 3f) {

		float t = 0f;
		while (t < 1f) {
			t += Time.deltaTime * upSpeed;
			if (t > 1f) { t = 1f; }

			Color c = Color.Lerp(baseColor, color, amt * t);
			sr.color = c;

			yield return 1;
		}

		Color cc = sr.color;
		t = 0f;
		while (t < 1f) {
			t += Time.deltaTime * downSpeed;
			if (t > 1f) { t = 1f; }

			Color c = Color.Lerp(cc, baseColor, t);
			sr.color = c;

			yield return 1;
		}
	}

	/// <summary>
	/// Adds min..max random spaces after each character and another max+2 after each space,
	/// widening word gaps. With min 0 and max 1, "a b" gets 0–1 spaces after "a", then 3–4 after
	/// the space.
	/// </summary>
	void SetSpaced(readOut r, string s, int min, int max) {
		string built = string.Empty;
		for (int i = 0; i < s.Length; i++) {
			built += s[i];
			int count = Random.Range(min, max + 1);
			for (int j = 0; j < count; j++) {
				built += " ";
			}
			if (s[i] == ' ') {
				for (int j = 0; j < max + 2; j++) {
					built += ' ';
				}
			}
		}
		r.SetText(built, 1f, false);
	}

}
