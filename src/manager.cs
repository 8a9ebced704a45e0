/*
 * Runs a turn-based battle that alternates between a planning phase and an action phase. Update
 * reads input each frame to set a target simulation speed and catch phase-button double taps.
 * FixedUpdate turns that speed into zero or more AllFixedUpdate ticks. Each tick advances units,
 * serialized updaters and registered updaters in a fixed order, then decides whether the action
 * phase has settled. The ToPlanning coroutine runs AI pre-planning, PlanningPhaseMain and then AI
 * planning, while a phase-button press goes through ToCommence into ActingPhase. Most static
 * members read the singleton inst and the shared allUnits/alive arrays, which are indexed by each
 * unit's battleID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/** The manager class controls the battle for the most part. It notifies all relevant units when important battle events happen, such as the 
 * transition from the planning phase to the action phase.
 */
public class manager : MonoBehaviour
{
	// Other names the battle code gives transition's states.
	public const int PLAYER = transition.PLANNING_PHASE, planState = transition.PLANNING_PHASE, ACTING = transition.ACTION_PHASE, actionState = transition.ACTION_PHASE;
	/// <summary>
	/// Empty subclasses that only make transition's members reachable under these names.
	/// </summary>
	public class state : transition { }
	public class gameState : transition { }
	public class GameState : transition { }
	public class TurnState : transition { }

	/// <summary>
	/// When set, DoFixedUpdate never resolves the action phase, even after every unit has stopped.
	/// </summary>
	public static bool preventTurnEnd;
	public static bool multiplayer;
	public static bool menu;
	public static bool cutscene;
	public static bool cannotExecute;
	public static bool map;
	public static readonly bool DO_REPLAYS = true;
	/// <summary>
	/// Local turn count behind turnNumber; TurnNumber(true) returns it outside net games.
	/// </summary>
	public static int _turnNumber;
	private bool hasWon;
	private static int bufferFromCutscene;
	/// <summary>
	/// Copied from the effective speed on every FixedUpdate, so it is 0.3 during slow motion; vdt
	/// scales frame time by it.
	/// </summary>
	public static float visual_timescale = 1f;

	/// <summary>
	/// TryPlanningPhase clears this and then waits a further half second before it switches to
	/// planning.
	/// </summary>
	public static bool stillActing;

	private bool hasLost;

	public static manager inst;

	public UnityEngine.Color[] teamColors;

	/// <summary>
	/// Fixed room for 10 team AIs, filled in report order by PReportAI; only the first AIcount
	/// slots are used.
	/// </summary>
	private teamAI[] AIs;
	private int AIcount;
    public int silver;
    public int kills;

	public bool worldMap;

	public Vector2 mapBounds;

	public Vector2 windVelocity;
	/// <summary>
	/// Holds transition's phase constants, and also 3 (set by Awake and NoPhase), 2 (after a win or
	/// loss) and 4 (which blocks planning transitions).
	/// </summary>
	public int currentState;

	public bool waiting;

	/// <summary>
	/// A unit's slot index equals the battleID that AddUnit gives it, and alive is the parallel
	/// liveness array.
	/// </summary>
	public static unit[] allUnits;
	public static int numUnits;
	public static int unitsAlive;
	/// <summary>
	/// Recounted on each tick by CheckUnitsForStop; ActingPhase seeds it with unitsAlive so the new
	/// phase does not look settled before the first count.
	/// </summary>
	public static int unitsActive;
	public static int objectsActive;
	public static bool[] alive;

	public static bool totalPause;

	public bool phaseButtonPressed;

	public static bool killBlips;

	/// <summary>
	/// ActingPhase appends one LoggedTurn per call, replays included, and logged actions go to the
	/// newest entry.
	/// </summary>
	public List<LoggedTurn> TURN_LOGS = new List<LoggedTurn>();

	/// <summary>
	/// Set by Shove to hold back turn resolution for one DoFixedUpdate, which clears it at its end.
	/// </summary>
	public bool waitAnotherFrame;

	/// <summary>
	/// Latch so the countdown is shortened only once per action phase; PlanningPhaseMain clears it.
	/// </summary>
	private bool ending;

	public bool canWin = true;

	public bool canLose = true;

	public bool noTransitionSound;

	public notifyMe[] notifiers;

	public float minWidth = 450f;

	public float minHeight = 300f;

	/// <summary>
	/// Snapshot taken at the start of each real action phase and replayed when a replay is
	/// requested during planning.
	/// </summary>
	private global::gameState lastReplay;

	public bool hasReplay;

	/// <summary>
	/// DoFixedUpdate counts this down whenever nothing is loading, and planning can start from
	/// state 3 once it reaches zero; Awake sets it to 15.
	/// </summary>
	private int firstUpdates = 5;

	public bool waitingForAIs;

	/// <summary>
	/// Corners of the playable rectangle that OutOfBounds tests against; tb and lb copy them on
	/// each tick.
	/// </summary>
	public static Vector2 topBound;

	public static Vector2 lowBound;
	public Vector2 tb;
	public Vector2 lb;

	/// <summary>
	/// Action-phase countdown that starts at 14 seconds; once it drops below zero, waiting is
	/// raised.
	/// </summary>
	private float timer;

	public bool alreadyWon;

	private float pauseTimer;
	private bool paused;

	private float savedUnitTimeScale = 1f;

	/// <summary>
	/// Counts up from 0 during the action phase; at 8 seconds it forces planning.
	/// </summary>
	public float turnTimer;

	[HideInInspector]
		public int speed = 1;

	private float repTimer;
	private bool doReplay;

	public updateMe[] updaters;
	private int numUpdaters;

	/// <summary>
	/// Two Fire1 presses less than 0.4 seconds apart count as one phase-button press.
	/// </summary>
	private float doubleTapTimer;

	private bool waitingForStart = true;

	public static bool STAYONNOPHASE;

	public static bool replaying;

	/// <summary>
	/// Remaining slow-motion time, consumed at toSpeed rate in FixedUpdate.
	/// </summary>
	private float SLOWMO_TIMER;

	public static bool FRIENDLY_WAS_HIT;

	/// <summary>
	/// Target simulation speed that Update eases toward the held speed key; it is forced to 1
	/// outside state 1.
	/// </summary>
	private float toSpeed = 1f;

	/// <summary>
	/// Accumulator that decides how many logic ticks one FixedUpdate runs during state 1.
	/// </summary>
	private float timer_for_fixed_update;

	private float stillActingTimer;

	/// <summary>
	/// Rebuilt by CheckUnitsForStop on each tick so DoTurnNotEndingReport can ask the units still
	/// moving for reports.
	/// </summary>
	List<unit> stillMovingUnits = new List<unit>();

	/// <summary>
	/// With latest_not_replay set, returns the net client's newest turn when a live net client
	/// exists, or the local count otherwise; without it, returns turnNumber, which is the turn
	/// being played.
	/// </summary>
	public static int TurnNumber(bool latest_not_replay=false)
	{
		if(latest_not_replay)
		{
			if(NetGamesClient.inst != null && !NetGamesClient.InTestMode())
			{
				return NetGamesClient.GET_CURRENT_TURN();
			}

			return _turnNumber;
		}

		return turnNumber;
	}

	/// <summary>
	/// The getter prefers the net client's playing turn, but the setter writes only the local
	/// count, so turnNumber ++ in a net game stores the played turn plus one.
	/// </summary>
	public static int turnNumber{
		get {
			if(NetGamesClient.inst != null && !NetGamesClient.InTestMode())
			{
				return NetGamesClient.GET_PLAYING_TURN();
			}

			return _turnNumber;
		}
		set { _turnNumber = value; }
	}

	/// <summary>
	/// Silently drops the event when no manager or log list exists.
	/// </summary>
	public static void AddActionToLog(LoggedActionEvent lae)
	{
		if(inst == null || inst.TURN_LOGS == null)
		{
			return;
		}

		inst._AddActionToLog(lae);
	}

	/// <summary>
	/// Events that arrive before the first action phase are dropped because no LoggedTurn exists
	/// yet.
	/// </summary>
	void _AddActionToLog(LoggedActionEvent lae)
	{
		if(TURN_LOGS.Count == 0)
		{
			return;
		}

		TURN_LOGS[TURN_LOGS.Count-1].events.Add(lae);
	}

	public LoggedTurn LatestTurnLog()
	{
		if(TURN_LOGS.Count == 0)
		{
			return null;
		}

		return TURN_LOGS[TURN_LOGS.Count-1];
	}

	public static void ResetWinLoss()
	{
		if(inst == null)
		{
			return;
		}

		inst.hasWon = false;
		inst.hasLost = false;
	}

	public static bool HasWon()
	{
		if(inst == null)
		{
			return false;
		}

		return inst.hasWon;
	}

	public static bool HasLost()
	{
		if(inst == null)
		{
			return false;
		}

		return inst.hasLost;
	}

	/// <summary>
	/// Only flags the win and resets speed to 1; unlike Win, it neither calls winner nor changes
	/// currentState.
	/// </summary>
	public static void Won()
	{
		inst.hasWon = true;
		inst.OverrideSpeed(1f);
	}

	public static bool IsPaused()
	{
		return inst.paused;
	}

	/// <summary>
	/// Registers this instance as inst, zeroes the turn count and enters state 3; world-map
	/// managers skip the battle UI and the array setup in DoAwake.
	/// </summary>
	void Awake()
	{
		turnNumber = 0;
		firstUpdates = 15;
		uiTimeline.disableTimeline = false;
		player.noDrag = false;
		cannotExecute = false;
        baseAI.ClearAIs();
		inst = this;
		currentState = 3;
		totalUI.excuseUISpawn = true;

		if(!worldMap)
		{
			totalUI.inst = (Instantiate(Resources.Load("TOTALUI")) as GameObject).GetComponent<totalUI>();
		}

		if(!worldMap)
		{
			DoAwake();
		}
	}

	/// <summary>
	/// When the array is full, ClipUpdaters first compacts it into a fresh 1000-slot array. For
	/// example, 1000 entries with 200 destroyed leave 800, and the new updater lands in slot 800.
	/// </summary>
	public void ReportUpdater(updateMe um)
	{
		if(numUpdaters >= updaters.Length)
		{
			ClipUpdaters();
			Debug.Log("clipping");
		}

		updaters[numUpdaters] = um;
		numUpdaters++;
	}

	/// <summary>
	/// Keeps entries whose object still exists, in their old order, and renumbers numUpdaters from
	/// zero.
	/// </summary>
	void ClipUpdaters()
	{
		updateMe[] _updaters = updaters;
		numUpdaters = 0;
		updaters = new updateMe[1000];

		for(int i=0; i < _updaters.Length; i++)
		{
			if(_updaters[i] != null && _updaters[i].gameObject != null)
			{
				updaters[numUpdaters] = _updaters[i];
				numUpdaters ++;
			}
		}
	}

	/// <summary>
	/// Turns off automatic physics so the manager can step physics itself; only the singleton
	/// spawns the PointScorer.
	/// </summary>
	void Start()
	{
		Physics.autoSimulation = false;

		if(inst == this)
		{
			Instantiate(Resources.Load<GameObject>("PointScorer"));
		}

		unit.allyExp = 0;
		multiplayer = fgm.IsMultiplayer();
		if(loadingScreen.inst == null && currentGame.inst == null)
		{
		}
	}

	public void KillAllUnits()
	{
		for(int i=0; i < numUnits; i++)
		{
			if(allUnits[i] != null)
			{
				Destroy(allUnits[i].gameObject);
			}
		}
	}

	public static Color GetTeamColor(int i, bool commandable = true, bool potentialAlly = false)
	{
		return tools.GetTeamColor(i, commandable, potentialAlly);
	}

	public static Vector2 WindVelocity()
	{
		return inst.windVelocity;
	}

	public static Vector2 MapBounds()
	{
		return inst.mapBounds;
	}

	public static bool MenuOrCutscene()
	{
		return fgm.CutsceneOrMenu();
	}

	/// <summary>
	/// Allocates fixed 1000-slot unit, updater and notifier arrays. The default corners (500,500)
	/// and (-500,-500) span 1000 by 1000, which already exceeds the minimums in SetTopLow, so they
	/// are not widened.
	/// </summary>
	public void DoAwake()
	{
        AIs = new teamAI[10];
        AIcount = 0;

		allUnits = new unit[1000];
		numUnits = 0;
		unitsAlive = 0;
		alive = new bool[1000];

		updaters = new updateMe[1000];
		notifiers = new notifyMe[1000];
		SetTopLow(new Vector2(500f, 500f), new Vector2(-500f, -500f));
	}

	/// <summary>
	/// Empties the unit roster with room for 100 units; battle IDs restart at 0.
	/// </summary>
	public void Reset()
	{
		allUnits = new unit[100];
		numUnits = 0;

		unitsAlive = 0;
		alive = new bool[100];
	}

	/// <summary>
	/// Freezes unit time; AllFixedUpdate counts pauseTimer down and then restores
	/// savedUnitTimeScale.
	/// </summary>
	public static void Pause(float seconds)
	{
		inst.paused = true;
		inst.pauseTimer = seconds;
		unit.timeScale = 0f;
	}

	/// <summary>
	/// The duration is capped at one second and can only extend the running timer. For example,
	/// with 0.4 s left, a call with 0.2 leaves 0.4. The bad flag is stored even when no manager
	/// exists.
	/// </summary>
	public static void DO_SLOWMO(float time, bool bad = false)
	{
		FRIENDLY_WAS_HIT = bad;
		if(time > 1f)
		{
			time = 1f;
			Debug.LogWarning("SLOWMO attempted for too long. Shortening to 1 second.");
		}
		if(inst != null && inst.SLOWMO_TIMER < time)
		{
			inst.SLOWMO_TIMER = time;
		}
	}

	public static bool IS_SLOWMO()
	{
		return inst != null && inst.SLOWMO_TIMER > 0f;
	}

	public void OverrideSpeed(float speed)
	{
		Debug.Log("Override speed");
		toSpeed = speed;
	}

	/// <summary>
	/// The cutscene flag is mirrored first, so it stays current even while a menu blocks the rest
	/// of the frame.
	/// </summary>
	void Update()
	{
		if(fgm.cutscene)
		{
			cutscene = true;
			bufferFromCutscene = 3;
		}
		else
		{
			cutscene = false;
			bufferFromCutscene --;
		}

		if(fgm.MenuIsOpen())
		{
			return;
		}

		doubleTapTimer -= Time.deltaTime;
		// Double tap applies only in state 0 with execution allowed; a second tap while the player
		// is aiming plays a deny sound instead.
		if(FInput.GetButtonDown("Fire1") && !preparationsMenu.preparing && !cannotExecute && !MenuOrCutscene() && currentState == 0)
		{
			if(doubleTapTimer > 0f)
			{
				if(cannotExecute || player.Aiming())
				{
					soundPlayer.PlayFromResources("sounds/deny", 1f);
				}
				else
				{
					PressPhaseButton();
				}
			}
			doubleTapTimer = 0.4f;
		}

		// During preparations, a double tap goes to PressPhaseButton, which readies the party
		// rather than starting a turn.
		if(preparationsMenu.preparing && FInput.GetButtonDown("Fire1") && !MenuOrCutscene())
		{
			if(doubleTapTimer > 0f)
			{
				PressPhaseButton();
			}
			doubleTapTimer = 0.4f;
		}

		CheckForReplayButton();

		// Single-player speed control in state 1: FastForward targets 3x and SlowDown 0.33x, eased
		// at 6 per real second, so going from 1 to 3 takes about a third of a second.
		if(!multiplayer && !FInput.GetButton("Win") && currentState == 1)
		{
			float spedness = 1f;

			if(FInput.GetButton("FastForward"))
			{
				spedness = 3f;
			}
			else if(FInput.GetButton("SlowDown"))
			{
				spedness = 0.33f;
			}

			toSpeed = tools.MoveFloatTowards(toSpeed, spedness, Time.unscaledDeltaTime * 6f);
		}

		if(currentState != 1 || fgm.cutscene || cutscene)
		{
			toSpeed = 1f;
		}
	}

	/// <summary>
	/// Works in state 0 with Win held. Pressing Replay restarts repTimer, and then either holding
	/// it past 1.1 s or releasing it sets doReplay, which DoFixedUpdate consumes.
	/// </summary>
	void CheckForReplayButton()
	{
		if(currentState != 0)
		{
			return;
		}

		if(FInput.GetButton("Win") && FInput.GetButtonDown("Replay") && hasReplay && !multiplayer)
		{
			repTimer = 0f;
		}

		if(FInput.GetButton("Win") && FInput.GetButton("Replay") && hasReplay && !multiplayer)
		{
			repTimer += Time.deltaTime;
			if(repTimer > 1.1f)
			{
				doReplay = true;
			}
		}

		if(FInput.GetButton("Win") && FInput.GetButtonUp("Replay") && hasReplay && !multiplayer)
		{
			doReplay = true;
		}
	}

	public int GetFrameSpeed()
	{
		return speed;
	}

	/// <summary>
	/// Slow motion overrides the speed with 0.3 but drains at toSpeed rate; FRIENDLY_WAS_HIT is
	/// cleared once no slow motion remains.
	/// </summary>
	void FixedUpdate()
	{
		float spedness = toSpeed;
		if(SLOWMO_TIMER > 0f)
		{
			SLOWMO_TIMER -= Time.fixedDeltaTime * toSpeed;
			spedness = 0.3f;
		}
		else
		{
			FRIENDLY_WAS_HIT = false;
		}

		visual_timescale = spedness;

		if(GetCurrentState() == 1)
		{
			Time.fixedDeltaTime = 0.0166666668f;
		}
		else
		{
			Time.fixedDeltaTime = 0.0166666668f;
		}

		// Outside state 1, physics runs automatically and exactly one tick happens per
		// FixedUpdate. In state 1, each FixedUpdate subtracts one step and ticks while the
		// accumulator is not positive, and each tick adds step/spedness. At speed 3 that gives
		// about three ticks per FixedUpdate, and at 0.3 one tick about every 3.3.
		if(GetCurrentState() != 1)
		{
			Physics.autoSimulation = true;
			timer_for_fixed_update = 0f;
			AllFixedUpdate();
		}
		else
		{
			Physics.autoSimulation = false;
			if(GetCurrentState() == 0)
			{
				timer_for_fixed_update = 0f;
			}
			else
			{
				timer_for_fixed_update -= Time.fixedDeltaTime;

				while(timer_for_fixed_update <= 0f)
				{
					timer_for_fixed_update += Time.fixedDeltaTime / spedness;
					AllFixedUpdate();
				}
			}
		}
	}

	public static float vdt()
	{
		return visual_timescale * Time.deltaTime;
	}

	/// <summary>
	/// In net games, physics is stepped at the start of the tick; offline, UpdateUnitsAndUpdaters
	/// steps it between the fixed and late passes instead.
	/// </summary>
	void AllFixedUpdate()
	{
		if(!Physics.autoSimulation && NetGamesClient.inst != null)
		{
			Physics.Simulate(Time.fixedDeltaTime);
		}

		int _speed = speed;
		// Parsed as (cutscene or menu, outside state 4) or totalPause; either case skips all
		// simulation for this tick.
		if(fgm.CutsceneOrMenu() && currentState != 4 || manager.totalPause)
		{
			return;
		}

		unitDrawer.idleAnimTimer -= Time.fixedDeltaTime;
		if(unitDrawer.idleAnimTimer < 0f)
		{
			unitDrawer.idleAnimTimer += unitDrawer.IDLE_ANIMTIMER_TOTAL;
		}

		tb = topBound;
		lb = lowBound;
		if(Tooltip.PauseGame)
		{

		}

		// A tooltip pause holds indefinitely, and pauseTimer can end a pause only when no tooltip
		// is pausing the game. Outside a pause, a unit time scale left at zero is restored.
		if(paused || Tooltip.PauseGame)
		{
			pauseTimer -= Time.fixedDeltaTime;
			unit.timeScale = 0f;
			if(!Tooltip.PauseGame && pauseTimer < 0f)
			{
				pauseTimer = 0f;
				paused = false;
				unit.timeScale = savedUnitTimeScale;
			}
		}
		else
		{
			if(unit.timeScale == 0f)
			{
				unit.timeScale = savedUnitTimeScale;
			}
		}

		if(!worldMap)
		{
			DoFixedUpdate();

			if(NetGamesClient.inst != null && NetGamemodeManager.current != null)
			{
				if(GetCurrentState() == transition.PLANNING_PHASE)
				{
					NetGamemodeManager.current.PlanningFixedUpdate(NetGamesClient.GET_CURRENT_TURN());
				}
				else if(GetCurrentState() == transition.ACTION_PHASE && !manager.replaying)
				{
					NetGamemodeManager.current.ActingFixedUpdate(NetGamesClient.GET_CURRENT_TURN());
				}
			}
			// Units and updaters are advanced before stop detection, so CheckUnitsForStop sees
			// this tick's movement.
			UpdateUnitsAndUpdaters();
			CheckUnitsForStop();
		}
		else
		{
			if(!Physics.autoSimulation)
			{
				Physics.Simulate(Time.fixedDeltaTime);
			}
		}
	}

	/// <summary>
	/// Offline order: units update, then serialized updaters, then registered updaters; physics
	/// steps; then the same three groups run their late passes. Unit passes scan the whole array,
	/// skipping empty or inactive slots.
	/// </summary>
	void UpdateUnitsAndUpdaters()
	{
		if(NetGamesClient.inst != null)
		{
			UpdateUnitsAndUpdaters_SerializedOrder();
			return;
		}

		for(int i=0; i < allUnits.Length; i++)
		{
			if(allUnits[i] != null && allUnits[i].active && allUnits[i].gameObject.activeInHierarchy)
			{
				allUnits[i].UpdateCallFromManager();
			}
		}

		List<SerializedBehaviour> unitsAndUpdaters = gameStateIndex.GetBehaviourList();
		for(int i=0; i < unitsAndUpdaters.Count; i++)
		{
			if(unitsAndUpdaters[i] is SerializedUpdater)
			{
				((SerializedUpdater)unitsAndUpdaters[i]).DoFixedUpdate();
			}
		}

		for(int i=0; i < numUpdaters; i++)
		{
			if(updaters[i] != null)
			{
				updaters[i].DoFixedUpdate();
			}
		}

		if(!Physics.autoSimulation)
		{
			Physics.Simulate(Time.fixedDeltaTime);
		}

		for(int i=0; i < allUnits.Length; i++)
		{
			if(allUnits[i] != null && allUnits[i].active && allUnits[i].gameObject.activeInHierarchy)
			{
				allUnits[i].DoLateUpdate();
			}
		}

		for(int i=0; i < unitsAndUpdaters.Count; i++)
		{
			if(unitsAndUpdaters[i] is SerializedUpdater)
			{
				((SerializedUpdater)unitsAndUpdaters[i]).DoLateFixedUpdate();
			}
		}

		for(int i=0; i < numUpdaters; i++)
		{
			if(updaters[i] != null)
			{
				updaters[i].DoLateUpdate();
			}
		}
	}

	/// <summary>
	/// Net-game order follows the gameStateIndex list, so units and serialized updaters interleave
	/// in list order rather than in array order, and physics is not stepped here.
	/// </summary>
	void UpdateUnitsAndUpdaters_SerializedOrder()
	{
		List<SerializedBehaviour> unitsAndUpdaters =  gameStateIndex.GetBehaviourList();

		for(int i=0; i < unitsAndUpdaters.Count; i++)
		{
			if(unitsAndUpdaters[i] is unit)
			{
				unit u = (unit)unitsAndUpdaters[i];
				u.UpdateCallFromManager();
			}
			else if(unitsAndUpdaters[i] is SerializedUpdater)
			{
				SerializedUpdater u = (SerializedUpdater)unitsAndUpdaters[i];
				u.DoFixedUpdate();
			}
		}

		for(int i=0; i < numUpdaters; i++)
		{
			if(updaters[i] != null)
			{
				updaters[i].DoFixedUpdate();
			}
		}

		for(int i=0; i < unitsAndUpdaters.Count; i++)
		{
			if(unitsAndUpdaters[i] is unit)
			{
				unit u = (unit)unitsAndUpdaters[i];
				u.DoLateUpdate();
			}
			else if(unitsAndUpdaters[i] is SerializedUpdater)
			{
				SerializedUpdater u = (SerializedUpdater)unitsAndUpdaters[i];
				u.DoLateFixedUpdate();
			}
		}

		for(int i=0; i < numUpdaters; i++)
		{
			if(updaters[i] != null)
			{
				updaters[i].DoLateUpdate();
			}
		}
	}

	public float GetTurnTimer()
	{
		return turnTimer;
	}

	void DoFixedUpdate()
	{
		// Planning starts from state 3 only after the start-up countdown, outside cutscenes and
		// once loading reports done.
		if(firstUpdates <= 0 && !fgm.cutscene && loadingScreen.done && currentState == 3)
		{
			TryPlanningPhase();
		}
		if(!loadingScreen.isLoading)
		{
			firstUpdates --;
		}

		// While not paused, the timer counts down and turnTimer counts up by the unit step. Each
		// check fires on the single tick that crosses its mark: with a step near 0.0167, the
		// report fires when turnTimer is in [6.983, 7), and planning is forced in [7.983, 8).
		if(currentState == transition.ACTION_PHASE)
		{
			if(!actionPauser.paused)
			{
				timer -= unit.fdt();

				if(turnTimer >= 7f - unit.fdt() && turnTimer < 7f)
				{
					DoTurnNotEndingReport(false);
				}
				if(turnTimer >= 7f - unit.fdt() && turnTimer < 7f)
				{
					DoTurnNotEndingReport(true);
				}

				if(turnTimer >= 8f - unit.fdt() && turnTimer < 8f)
				{
					TryPlanningPhase(true);
				}

				turnTimer += unit.fdt();
			}

			if(timer < 14f && !actionPauser.paused && unitsActive > 0 && unit.someoneMoving)
			{
				
			}
			else if(!unit.someoneMoving)
			{
				soundPlayer.StopClip();
			}

			if(actionPauser.paused && soundPlayer.IsPlaying())
			{
				soundPlayer.StopClip();
			}

			if(timer < 0.5f)
			{
				killBlips = true;
			}

			if(timer < 0f)
			{
				waiting = true;
			}

			// Once nothing is active and no unitArrow exists, the remaining countdown is cut
			// short. If everything settled while the timer is still above 13.5 (within the first
			// half second), it becomes 1.4; during auto-played net replays 0.02; otherwise 0.4.
			if(unitsActive <= 0 && objectsActive <= 0 && !ending && GameObject.Find("unitArrow") == null)
			{
				if(soundPlayer.IsPlaying())
				{
					soundPlayer.StopClip();
				}
				if(timer > 13.5f)
				{
					timer = 1.4f;
				}
				else if(NetGamesClient.REPLAYING() && UI_Replays.AutoPlay())
				{
					timer = 0.02f;
				}
				else
				{
					timer = 0.4f;
				}
				killBlips = true;
				ending = true;
			}
		}

		// The turn resolves only after the countdown has expired, no unit moved on the last tick,
		// no Shove is pending and the action pauser is off.
		if(!preventTurnEnd && currentState == transition.ACTION_PHASE && !unit.someoneMoving && !waitAnotherFrame && waiting && !actionPauser.paused)
		{
			ResolveBattles();
			orderBlip.Allow();
		}

		// Units raise this during their update, so the flag read here reflects the previous tick's
		// movement.
		unit.someoneMoving = false;

		// A phase-button press during planning starts ToCommence once; waitingForAIs blocks
		// repeats until the AIs finish. Multiplayer does not use this path.
		if(waiting && phaseButtonPressed && !actionPauser.paused)
		{
			switch(currentState)
			{
				case transition.PLANNING_PHASE:
					if(!waitingForAIs && !multiplayer)
					{
						waitingForAIs = true;
						StartCoroutine(ToCommence());
					}
					break;
				case transition.ACTION_PHASE:
					if(waiting)
					{

					}
					break;
			}
		}
		else if(doReplay && currentState == transition.PLANNING_PHASE && !multiplayer && !waitingForAIs)
		{
			lastReplay.CreateReplay();
			doReplay = false;
		}

		// Both one-shot flags last exactly one DoFixedUpdate.
		phaseButtonPressed = false;
		waitAnotherFrame = false;
	}

	/// <summary>
	/// Logs which conditions are holding the turn open and passes force_end to each unit still
	/// moving.
	/// </summary>
	void DoTurnNotEndingReport(bool force_end = false)
	{
		Debug.Log("MANAGER: Turn not ending. Report:\n"+
			"unit.someoneMoving: "+unit.someoneMoving+"\n"+
			"preventTurnEnd: "+preventTurnEnd+"\n"+
			"waitAnotherFrame: "+waitAnotherFrame+"\n"+
			"!waiting: "+!waiting);
		if(!waiting)
		{
			Debug.Log("MANAGER: It appears that there are still active objects in scene.\n"+
				"unitsActive: "+unitsActive+"\n"+
				"objectsActive: "+objectsActive+"\n"+
				"GameObject.Find(\"unitArrow\"): "+GameObject.Find("unitArrow"));

			if(stillMovingUnits.Count > 0)
			{
				Debug.Log("MANAGER: Requesting reports from all 'stillMoving()' units...");
				for(int i=0; i < stillMovingUnits.Count; i++)
				{
					stillMovingUnits[i].DoStillMovingReport(force_end);
				}
			}
		}
	}

	public static void Shove()
	{
		inst.waitAnotherFrame = true;
	}

	/// <summary>
	/// During preparations, readies the party only if the draft is non-empty. Otherwise it sets a
	/// flag that the next DoFixedUpdate consumes, unless execution is blocked.
	/// </summary>
	public static void PressPhaseButton()
	{
		if(fgm.CutsceneOrMenu())
		{
			return;
		}

		if(PreventGameActions.PreventExecute())
		{
			return;
		}

		if(preparationsMenu.preparing)
		{
			if(partyMenu.inst.GetDraft().Length == 0)
			{
				return;
			}

			preparationsMenu.Ready();

			return;
		}

		if(cannotExecute)
		{
			return;
		}
		inst.phaseButtonPressed = true;
	}

	/// <summary>
	/// Can only lengthen the countdown: a timer at 0.3 with f = 1 becomes 1, and a timer at 2 stays
	/// 2.
	/// </summary>
	public void GiveMoreTime(float f)
	{
		Debug.Log("MANAGER: More time allotted to turn: " + f + " seconds");
		if(timer < f)
		{
			timer = f;
		}
	}

	/// <summary>
	/// Counts units whose object is active and report StillMoving. The mob flag adds one and is
	/// then cleared, so the mob has to raise it again on every tick to hold the turn open.
	/// </summary>
	public void CheckUnitsForStop()
	{
		if(currentState == transition.PLANNING_PHASE)
		{
			unitsActive = 0;
			return;
		}
		unitsActive = 0;

		stillMovingUnits.Clear();
		for(int i=0; i < allUnits.Length; i++)
		{
			if(allUnits[i] != null && allUnits[i].gameObject.activeSelf)
			{
				if(allUnits[i].StillMoving())
				{
					unitsActive++;
					stillMovingUnits.Add(allUnits[i]);
				}
			}
		}
		
		if(mob.mobActing)
		{
			unitsActive ++;
			mob.mobActing = false;
		}
	}

	public static void ReportStop(int id)
	{
		
	}

	/// <summary>
	/// Notifiers are scanned up to the first empty slot, and each one still sees the unit marked
	/// alive. A win check spawns the last-kill effect at the dying unit, and the lose check that
	/// follows is ignored by Lose once hasWon is set.
	/// </summary>
	public static void ReportDead(int id, int killerId)
	{
		for(int i=0; i < inst.notifiers.Length; i++)
		{
			if(inst.notifiers[i] == null)
			{
				break;
			}
			inst.notifiers[i].ReportDead(allUnits[id], allUnits[killerId]);
		}
		alive[id] = false;
		unitsAlive --;
		player.CountUnits();
		if(inst.canWin && inst.CheckForWin())
		{
			GameObject kill = Instantiate(abilityPrefabs.inst.lastKill, allUnits[id].truePos, Quaternion.identity) as GameObject;
		}
		inst.CheckForLose();
		player.UpdateFriendlies();
	}

	/// <summary>
	/// Takes the first empty slot, keeping the array packed for the null-terminated scans; a
	/// notifier is dropped when all slots are full.
	/// </summary>
	public void ReportNotifier(notifyMe nm)
	{
		for(int i=0; i < notifiers.Length; i++)
		{
			if(notifiers[i] == null)
			{
				notifiers[i] = nm;
				break;
			}
		}
	}

	/// <summary>
	/// Counts the unit back only when it was marked dead, so repeated calls change nothing.
	/// </summary>
	public static void ReportRevived(int id, unit u)
	{
		if(!alive[id])
		{
			alive[id] = true;
			unitsAlive ++;
		}
	}

	/// <summary>
	/// The unit's battleID is its slot index. A unit added during planning gets its PlanningPhase
	/// call at once, because PlanningPhaseMain has already run.
	/// </summary>
	public static void AddUnit(unit u, string desired_id="")
	{
		u.battleID = numUnits;
		allUnits[numUnits] = u;
		alive[numUnits] = true;
		if(inst.currentState == transition.PLANNING_PHASE)
		{
			u.PlanningPhase();
		}
		numUnits ++;
		unitsAlive ++;
		player.UpdateFriendlies();

		gameStateIndex.Add(u, u.gameObject, desired_id);
	}

	/// <summary>
	/// Marks a unit dead without notifiers or win/loss checks.
	/// </summary>
	public static void KillUnit(int i)
	{
		alive[i] = false;
		unitsAlive --;
	}

	/// <summary>
	/// Goes to planning unless this resolution produced a win.
	/// </summary>
	void ResolveBattles()
	{
		if(!canWin || !CheckForWin())
		{
			TryPlanningPhase();
		}
	}

	public static void ReportAI(teamAI tai)
	{
		inst.PReportAI(tai);
	}

	public void PReportAI(teamAI tai)
	{
		AIs[AIcount] = tai;
		AIcount ++;
	}

	/// <summary>
	/// The while loops act as ifs. The first call after stillActing clears it, sets a half-second
	/// wait and returns; later calls each take one unit step off the wait until it expires.
	/// force_planning skips both waits.
	/// </summary>
	public void TryPlanningPhase(bool force_planning = false)
	{
		while(stillActing && currentState == 1)
		{
			stillActing = false;
			stillActingTimer = 0.5f;
			if(force_planning)
			{
				stillActingTimer = 0f;
				break;
			}
			return;
		}

		while(stillActingTimer > 0f && currentState == 1)
		{
			stillActingTimer -= unit.fdt();
			if(force_planning)
			{ 
				break;
			}
			return;
		}

        StartCoroutine(ToPlanning());
	}

	private bool toPlanning_running;

	/// <summary>
	/// The order matters: notifiers, registered updaters, serialized updaters and the net gamemode
	/// hear about planning first. Then currentState becomes planning, living units get
	/// PlanningPhase, AIs pick aggro targets and active units end their action. Raising waiting
	/// lets the phase button commence the next turn.
	/// </summary>
	public void PlanningPhaseMain()
	{
		if(currentState == 4)
		{
			return;
		}

		if(STAYONNOPHASE)
		{
			NoPhase();
			return;
		}
		for(int i=0; i < notifiers.Length; i++)
		{
			if(notifiers[i] == null)
			{
				break;
			}
			notifiers[i].PlanningPhase();
		}

		for(int i=0; i < updaters.Length; i++)
		{
			if(updaters[i] == null)
			{
				continue;
			}
			updaters[i].PlanningPhase();
		}

		List<SerializedBehaviour> unitsAndUpdaters =  gameStateIndex.GetBehaviourList();
		for(int i=0; i < unitsAndUpdaters.Count; i++)
		{
			if(unitsAndUpdaters[i] is SerializedUpdater)
			{
				SerializedUpdater u = (SerializedUpdater)unitsAndUpdaters[i];
				u.DoPlanningPhase();
			}
		}

		if(NetGamemodeManager.current != null)
		{
			NetGamemodeManager.current.PlanningPhase(turnNumber);
		}

	    Screen.sleepTimeout = SleepTimeout.NeverSleep;
		soundPlayer.StopClip();
		if(!worldMap && !noTransitionSound)
		{
			soundPlayer.PlayFromResources("sounds/planningph", 1f);
		}
		
		ending = false;
		transition.TransitionTo(transition.PLANNING_PHASE);
		currentState = transition.PLANNING_PHASE;
		for(int i=0; i < numUnits; i++)
		{
			if(alive[i])
			{
				allUnits[i].PlanningPhase();
			}
		}
		killBlips = false;
		waiting = true;

		AIAggroTargets();

		for(int i=0; i < allUnits.Length; i++)
		{
			if(allUnits[i] != null && allUnits[i].active && allUnits[i].gameObject.activeSelf)
			{
				allUnits[i].EndAct();
			}
		}
	}

	public void NoPhase()
	{
		currentState = 3;
	}

	void AIAggroTargets()
	{
		for(int i=0; i < AIcount; i++)
		{
			if(AIs[i] != null)
			{
				AIs[i].AssignAggroTargets();
			}
		}
	}

	/// <summary>
	/// Guards against state 4, an existing planning phase and re-entry. Leaving state 3 this way
	/// marks the match start. AIs that are missing, inactive or prevented are skipped; after
	/// PlanningPhaseMain, gruntAIs are waited on until planned, and AIs that do not plan on
	/// commence finish PlanMove one after another. waitingForAIs stays raised throughout.
	/// </summary>
	IEnumerator ToPlanning()
	{
		if(currentState == 4)
		{
			yield break;
		}

		if(STAYONNOPHASE)
		{
			NoPhase();
			yield break;
		}

		if(currentState == transition.PLANNING_PHASE)
		{
			yield break;
		}

        if(toPlanning_running)
        {
            yield break;
        }

        toPlanning_running = true;

		if(currentState == 3)
		{
			Analytics.StartMatch();
		}

		if(NetGamemodeManager.current != null && !replaying)
		{
			Debug.Log("Calling pre planning "+currentState);
			NetGamemodeManager.current.PrePlanningPhase(NetGamesClient.GET_CURRENT_TURN());
			yield return 1;
		}

	    waitingForAIs = true;

	    for(int i=0; i < baseAI.numAIs; i ++)
	    {
            if(baseAI.allAIs[i] == null)
            {
                continue;
            }

            if(baseAI.allAIs[i].gameObject == null)
            {
                continue;
            }

            if(!baseAI.allAIs[i].gameObject.activeSelf)
            {
                continue;
            }

            if(baseAI.allAIs[i].Prevented())
            {
                continue;
            }

            baseAI.allAIs[i].PrePlanningPhase();
	    }
		replaying = false;
		PlanningPhaseMain();

		for(int i=0; i < baseAI.numAIs; i ++)
		{
			if(baseAI.allAIs[i] == null)
			{
				continue;
			}

			if(baseAI.allAIs[i].gameObject == null)
			{
				continue;
			}

			if(!baseAI.allAIs[i].gameObject.activeSelf)
			{
				continue;
			}

			if(baseAI.allAIs[i].Prevented())
			{
				continue;
			}

			baseAI.allAIs[i].PlanningPhase();

			while(!baseAI.allAIs[i].planned && baseAI.allAIs[i] is gruntAI && baseAI.allAIs[i].gameObject.activeSelf)
			{
				yield return true;
			}

			if(!baseAI.allAIs[i].plansOnCommence)
			{
				yield return StartCoroutine(baseAI.allAIs[i].PlanMove());
				yield return true;
			}
		}

		waitingForAIs = false;
        toPlanning_running = false;
	}

	/// <summary>
	/// AIs that plan on commence finish PlanMove in turn. Every remaining AI commences before
	/// ActingPhase begins.
	/// </summary>
	IEnumerator ToCommence()
	{
		waitingForAIs = true;
		for(int i=0; i < baseAI.numAIs; i ++)
		{
			if(baseAI.allAIs[i] == null)
			{
				continue;
			}

            if(baseAI.allAIs[i].Prevented())
            {
                continue;
            }

			if(baseAI.allAIs[i].plansOnCommence)
			{
				yield return StartCoroutine(baseAI.allAIs[i].PlanMove());
				yield return true;
			}

			baseAI.allAIs[i].Commence();
		}
		waitingForAIs = false;
		ActingPhase();
	}

	/// <summary>
	/// A real turn advances the turn count; a replay passes false and sets replaying instead. A log
	/// entry is added, even when an earlier win stops the phase right after.
	/// </summary>
	public void ActingPhase(bool real_turn = true)
	{
		Physics.autoSimulation = false;

		if(!DO_REPLAYS)
		{
			real_turn = false;
		}

		if(real_turn)
		{
			turnNumber ++;
		}

		TURN_LOGS.Add(new LoggedTurn());

		Analytics.currentRecording.numTurns = turnNumber;

		if(ExecuteSlideEffect.inst != null)
		{
			ExecuteSlideEffect.inst.Set();
		}
		if(!DO_REPLAYS)
		{
			replaying = false;
		}
		else
		{
			replaying = !real_turn;
		}

		for(int i=0; i < allUnits.Length; i++)
		{

		}
		if(winner.inst.alreadyWon)
		{
			return;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if(!worldMap && !noTransitionSound)
		{
			soundPlayer.PlayFromResources("sounds/executeph", 1f);
		}
		
		player.inst.selected = null;
		objectsActive = 0;
		for(int i=0; i < updaters.Length; i++)
		{
			if(updaters[i] == null)
			{
				continue;
			}
			updaters[i].ActingPhase();
		}
		
		if(real_turn || !DO_REPLAYS)
		{
			transition.TransitionTo(transition.ACTION_PHASE);

			for(int i=0; i < 100; i++)
			{
				if(allUnits[i] != null && !allUnits[i].gameObject.activeSelf)
				{
					allUnits[i].turnsDead ++;
				}
			}

			for(int i=0; i < notifiers.Length; i++)
			{
				if(notifiers[i] == null)
				{
					break;
				}
				notifiers[i].ActingPhase();
			}
		}
		else
		{
			transition.TransitionTo(2);
		}

		List<SerializedBehaviour> unitsAndUpdaters =  gameStateIndex.GetBehaviourList();
		for(int i=0; i < unitsAndUpdaters.Count; i++)
		{
			if(unitsAndUpdaters[i] is SerializedUpdater)
			{
				SerializedUpdater u = (SerializedUpdater)unitsAndUpdaters[i];
				u.DoActionPhase();
			}
		}

		// Resets the timing state for the new phase: the countdown to 14 and turnTimer to 0.
		waiting = false;
		unitsActive = unitsAlive;
		currentState = transition.ACTION_PHASE;
		turnTimer = 0f;
		timer = 14f;

		// The replay snapshot is taken after every actor has received the phase change but before
		// units commence.
		if(real_turn)
		{
			lastReplay = new global::gameState(true);
			hasReplay = true;
		}

		// Commence is sent through the unit tag, so only active tagged objects are reached.
		foreach(GameObject u in GameObject.FindGameObjectsWithTag("unit"))
		{
			unit q = u.GetComponent<unit>();
			if(q != null)
			{
				q.Commence();
			}
		}

		if(NetGamemodeManager.current != null && NetGamesClient.inst != null)
		{
			NetGamemodeManager.current.ActingPhase(turnNumber);
		}
	}

	public static bool GetWaiting()
	{
		return inst.waiting;
	}
	
	/// <summary>
	/// Returns 0 when no manager exists.
	/// </summary>
	public static int GetCurrentState()
	{
		if(inst == null)
		{
			return 0;
		}
		return inst.currentState;
	}

	public static unit[] AllUnits()
	{
		return allUnits;
	}

	/// <summary>
	/// Lazy iterator that reads allUnits when enumerated and filters by health above zero rather
	/// than by the alive array.
	/// </summary>
	public static IEnumerable GetEnemies(int goodTeam)
	{
		for(int i=0; i < numUnits; i ++)
		{
			if(allUnits[i] == null || allUnits[i].health <= 0 || allUnits[i].team == goodTeam)
			{
				continue;
			}

			yield return allUnits[i];
		}
	}

	public static IEnumerable GetAllies(int goodTeam)
	{
		for(int i=0; i < numUnits; i ++)
		{
			if(allUnits[i] == null || allUnits[i].health <= 0 || allUnits[i].team != goodTeam)
			{
				continue;
			}

			yield return allUnits[i];
		}
	}

	/// <summary>
	/// Loses when no living commandable unit remains on the player's team.
	/// </summary>
	bool CheckForLose()
	{
		if(!canLose)
		{
			return false;
		}
		for(int i=0; i < numUnits; i++)
		{
			if(allUnits[i].team == player.inst.team && alive[i] &&  allUnits[i].commandable)
			{
				return false;
			}
		}
		
		Lose();
		return true;
	}

	/// <summary>
	/// Disabled in net games. Units whose AI is passive are ignored; any other living unit off the
	/// player's team prevents the win.
	/// </summary>
	bool CheckForWin()
	{
		if(!canWin)
		{
			return false;
		}

		if(BattleTrigger.PreventWin())
		{
			return false;
		}

		if(NetGamesClient.inst != null)
		{
			return false;
		}

		for(int i=0; i < numUnits; i ++)
		{
			if(allUnits[i].GetComponent<baseAI>() != null && allUnits[i].GetComponent<baseAI>().passive)
			{
				continue;
			}
			if(allUnits[i].team != player.inst.team  && alive[i])
			{
				return false;
			}
		}
		Win();
		return true;
	}

	/// <summary>
	/// Does nothing after a loss; state 2 ends both phases.
	/// </summary>
	public void Win()
	{
		if(hasLost)
		{
			return;
		}

		winner.Win(string.Empty);
		hasWon = true;
		currentState = 2;
	}

	public static void Lose_Static()
	{
		inst.Lose();
	}

	public void Lose()
	{
		if(hasWon)
		{
			return;
		}
		hasLost = true;
		Analytics.currentRecording.loss = true;
		Analytics.UploadMatch();
		defeat.inst.defeatObject.SetActive(true);
		totalUI.inst.Hide();
		musicPlayer.StopAllPlayers();
		currentState = 2;
	}

	/// <summary>
	/// Stretches the bounds to at least 850 wide and 550 tall, adding the full shortfall to each
	/// side. For corners (300,200) and (-300,-200), the x shortfall is 250, giving 550 and -550,
	/// and the y shortfall is 150, giving 350 and -350. fac handles corners given in reverse.
	/// </summary>
	public static void SetTopLow(Vector2 top, Vector2 low)
	{
		topBound = top;
		lowBound = low;

		if(Mathf.Abs(top.x - low.x) < 850f)
		{
			int fac = 1;
			if(top.x < low.x)
			{
				fac = -1;
			}
			float diff = 850f - Mathf.Abs(top.x - low.x);
			topBound = new Vector2(topBound.x + diff * (float)fac, topBound.y);
			lowBound = new Vector2(lowBound.x - diff * (float)fac, lowBound.y);
		}
		if(Mathf.Abs(top.y - low.y) < 550f)
		{
			int fac = 1;
			if(top.y < low.y)
			{
				fac = -1;
			}
			float diff = 550f - Mathf.Abs(top.y - low.y);
			topBound = new Vector2(topBound.x, topBound.y + diff * (float)fac);
			lowBound = new Vector2(lowBound.x, lowBound.y - diff * (float)fac);
		}
	}

	/// <summary>
	/// Stores the corners as given and rebuilds borders only when they changed.
	/// </summary>
	public static void SetTopLowNoBull(Vector2 ttop, Vector2 llow)
	{
		bool major = false;
		if(ttop != topBound || llow != lowBound)
		{
			major = true;
		}
		topBound = ttop;
		lowBound = llow;
		if(major)
		{
			BorderConstructor.TryConstruct();
		}
	}

	/// <summary>
	/// Comparisons are strict, so points exactly on an edge count as inside.
	/// </summary>
	public static bool OutOfBounds(Vector2 v)
	{
		if(v.x > topBound.x || v.y > topBound.y)
		{
			return true;
		}

		if(v.x < lowBound.x || v.y < lowBound.y)
		{
			return true;
		}

		return false;
	}
}
