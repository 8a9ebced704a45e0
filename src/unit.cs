/*
 * A battle unit from spawn to death. Awake sizes the order queue and Start builds the powers,
 * equipment, health and movement budget, then registers the unit with the manager. In planning,
 * drags, pathfinding and AI calls append orders through DirectBlipsTo and AddOrder; each order
 * takes its cost from spendingLeft and lays a blip, and FinishAiming pins abilities to the last
 * order. Commence sends the unit home, and the manager's UpdateCallFromManager drives ActUpdate,
 * where MoveUpdate walks the orders and starts their abilities and KickUpdate kicks enemies.
 * PlanningPhase clears the queue and counts down cooldowns, stuns and stealth, and ReadWrite saves
 * and restores all of this with one sequence of calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A battle unit. While planning, queue[0] is where the turn starts (GetHome) and truePos follows
/// the end of the planned path; while acting, it walks the queue at moveSpeed, starting the
/// abilities queued at each point.
/// </summary>
public class unit : MonoBehaviour, SerializedBehaviour, NotifyOnSceneLoad
{
	/// <summary>
	/// Damage's guard chain treats damaged as "go on": any other value from a checker, ability or
	/// behaviour ends the hit with that result. hit, normal and regular are aliases with the same
	/// value, so they compare equal to damaged.
	/// </summary>
	public enum DamageReturn
	{
		damaged,
		deflected,
		dodged,
		killed,
		immune,
		hit = damaged,
		normal = damaged,
		regular = damaged
	}

	/// <summary>
	/// A unit's movement budget is what it covers in this many seconds.
	/// </summary>
	static readonly float TURN_SECONDS = 5f;
	/// <summary>
	/// DragUpdate lays a new order only once the dragged point is at least this far from the last
	/// order.
	/// </summary>
	public static readonly float DIST_BETWEEN_ORDERS = 5f;
	/// <summary>
	/// Fixed capacity of queue, set in Awake: index 0 is home, so one turn holds at most 399
	/// further orders.
	/// </summary>
	static readonly int MAX_ORDERS = 400;
	/// <summary>
	/// Length of one WaitClick pause. It costs moveSpeed * 0.5 of budget, the distance the unit
	/// would have walked.
	/// </summary>
	static readonly float WAIT_SECONDS = 0.5f;
	/// <summary>
	/// Distance between truePos values within which KickUpdate kicks an enemy, unless an ability
	/// overrides it.
	/// </summary>
	static readonly float KICK_RANGE = 14f;
	/// <summary>
	/// Speed of the knockback added along the hit direction whenever damage lands.
	/// </summary>
	static readonly float HIT_KNOCKBACK = 40f;
	/// <summary>
	/// Used when the active VisionRules is not VisionRules_Standard.
	/// </summary>
	static readonly float DEFAULT_VISION_RANGE = 160f;

	/// <summary>
	/// Every unit's Update writes the same value here each frame, so it reads the same whichever
	/// unit wrote last.
	/// </summary>
	public static bool mouseClick;
	public static bool preventMouseClick;
	/// <summary>
	/// ActUpdate only ever sets this to true, never back to false.
	/// </summary>
	public static bool someoneMoving;
	/// <summary>
	/// Scales dt and fdt: at 0.5, a fixed step of 0.02 s advances acting by 0.01.
	/// </summary>
	public static float timeScale = 1f;
	public static int allyExp;
	/// <summary>
	/// The one unit being dragged. StartDrag sets it; StopDrag and Reset clear it only when it
	/// still points at this unit.
	/// </summary>
	public static unit draggingUnit;
	/// <summary>
	/// Consulted first in Damage, in list order. Damage walks a copy, so a checker may add or
	/// remove checkers during a hit.
	/// </summary>
	public static List<DamageChecker> GlobalDamageCheckers = new List<DamageChecker>();

	public static float dt()
	{
		return Time.deltaTime * timeScale;
	}

	/// <summary>
	/// ActUpdate and DelayDamageRtn advance by this fixed amount per call, not by the real frame
	/// time.
	/// </summary>
	public static float fdt()
	{
		return Time.fixedDeltaTime * timeScale;
	}

	/// <summary>
	/// Any two different team numbers are hostile; numbered teams have no alliances here.
	/// </summary>
	public static bool TeamCanAttack(int a, int b)
	{
		return a != b;
	}

	#region state
	public int team;
	/// <summary>
	/// Compared with player.CID() in PlayerIsCommander when a networked game is running.
	/// </summary>
	public int _cid;
	/// <summary>
	/// Stays -1 for units the manager does not track by ID; Die reports deaths to
	/// manager.ReportDead only for IDs of 0 or more.
	/// </summary>
	public int battleID = -1;
	/// <summary>
	/// Passed on to manager.AddUnit and gameStateIndex.Add.
	/// </summary>
	public string override_gsi_id = string.Empty;
	public bool active = true;
	public bool commandable = true;
	public bool potentialAlly;
	/// <summary>
	/// With mobStats set, speed, full health and powers come from mobStats, not repMan. Mobs never
	/// kick.
	/// </summary>
	public bool mob;

	public man repMan;
	public mobStat mobStats;
	public unitDrawer drawer;
	public statusEffect status;
	public unitBehavior behavior;
	public baseAI currentAI;
	public teamAI commander;
	public healthBar hTag;

	/// <summary>
	/// Dead() is true once this is 0 or less, even if dead is false.
	/// </summary>
	public int health;
	/// <summary>
	/// Cap for Heal. Bleeding in Damage lowers it, so lost maximum health is not healed back.
	/// </summary>
	public int totalHealth;
	public bool dead;
	public int turnsDead;
	/// <summary>
	/// Like immortal: Damage cuts a lethal hit down so that 1 health is left.
	/// </summary>
	public bool unkillable;
	public bool recovering;
	public bool willRecover;
	/// <summary>
	/// Fraction of damage over time not yet dealt; see ApplyDoT.
	/// </summary>
	public float dmg_buildup;
	/// <summary>
	/// The next hit that reaches the defense step ignores Defense(), and the flag is then cleared.
	/// </summary>
	public bool defenseCleaved;
	/// <summary>
	/// The next hit that gets past the guards and modifiers returns dodged and clears this flag.
	/// </summary>
	public bool overrideToDodge;
	/// <summary>
	/// Negative means CalcExperience uses the level formula.
	/// </summary>
	public int experienceOverride = -1;

	/// <summary>
	/// The exact logical position. PlaceTransform gives the transform a rounded copy. While
	/// planning it shows the end of the planned path; while acting it is the walker's real place.
	/// </summary>
	public Vector2 truePos;
	/// <summary>
	/// truePos at the start of the latest ActUpdate. KickUpdate compares the two to tell whether
	/// the unit walked this step.
	/// </summary>
	public Vector2 prevPos;
	public Vector2 walkingDirection;
	public bool facingUp;
	public bool facingLeft;
	/// <summary>
	/// PlaceTransform subtracts this from z, so each level lowers the transform's z by 1.
	/// </summary>
	public int elevation;
	/// <summary>
	/// When nonzero, Start sets the draw body's y to 7 plus this.
	/// </summary>
	public float initialHeight;
	public float initialStatusKnockUp;
	public Vector2 initialStatusVelocity;
	/// <summary>
	/// truePos as it was when Start ran.
	/// </summary>
	public SerializedVector3 initialSpawnPosition;
	/// <summary>
	/// Raises the health tag above its default local height of 11.
	/// </summary>
	public int extraHtagHeight;

	/// <summary>
	/// Start copies this from repMan or mobStats. cooldowns and cooldownsAtTurnStart are kept
	/// parallel to it by index.
	/// </summary>
	public ability[] powers = new ability[0];
	/// <summary>
	/// Turns left before each power, by index, may be queued again; 0 means ready.
	/// </summary>
	public int[] cooldowns = new int[0];
	/// <summary>
	/// The power being aimed in planning. Update calls its AimUpdateParent each frame.
	/// </summary>
	public ability aimingPower;
	/// <summary>
	/// At most one ability runs at a time: StartNewAbility ignores new ones while this is set.
	/// </summary>
	public ability usingPower;
	/// <summary>An auto ability reached in the walk: it waits until an enemy is in its cone.</summary>
	ability autoWatch;
	/// <summary>
	/// Set once a queued ability has canUseAbilityAfterward false. While it is set, AddOrder stops
	/// asking the AI to evaluate new points.
	/// </summary>
	public bool usedAbility;
	/// <summary>
	/// AddOrder lowers this by the seconds of each new order, not going below 0.
	/// </summary>
	public float abilityBufferTimer;
	public float totalBufferTimer;
	/// <summary>
	/// Everything listed here is destroyed in EndAct.
	/// </summary>
	public List<GameObject> destroy_on_reset = new List<GameObject>();
	public ParticleSystem blockadeParticlesOnMe;
	public bool cannoneerDeployed;
	public bool cannonOnly;
	public bool noCannon;

	/// <summary>Holds the home (SetHome) before Awake, which makes room for the orders.</summary>
	public order[] queue = { new order() };
	/// <summary>
	/// Index of the last used order. 0 means no movement is planned. Reset and PlanningPhase null
	/// the entries above it.
	/// </summary>
	public int queuePoints;
	/// <summary>
	/// While acting, the index of the order being walked to. Once it passes queuePoints, the walk
	/// is over.
	/// </summary>
	public int currentPoint;
	public bool moving;
	public bool dragging;
	public bool noDrag;
	public bool noDrawer;
	/// <summary>
	/// Offset from the unit to the point where it was grabbed, so the unit does not jump under the
	/// cursor.
	/// </summary>
	public Vector2 dragDisplace;
	public Vector2 groupMoveDisplace;
	/// <summary>
	/// Units per second. For a man it is 20 + 4 * speed: speed 5 gives 40, and so a budget of 200.
	/// </summary>
	public float moveSpeed;
	/// <summary>
	/// Budget left for this turn, in distance weighted by the height zones' stamina multipliers.
	/// </summary>
	public float spendingLeft;
	/// <summary>
	/// A negative value means TotalSpending uses moveSpeed * TURN_SECONDS.
	/// </summary>
	public float overrideTotalSpending = -1f;
	/// <summary>
	/// Planned seconds to reach the last order. Each new order stores it as its estimatedSeconds.
	/// </summary>
	public float timeIntoTurn;
	public bool kill_blips;
	/// <summary>
	/// Counts down frames after the queue was cleared; blips and blip lines of the unit remove
	/// themselves while it is above zero.
	/// </summary>
	public int reset;
	/// <summary>
	/// Set by PathJob once its orders are laid; PlanningPhase clears it.
	/// </summary>
	public bool pathed;
	/// <summary>
	/// True while a pathfinding request of this unit is under way.
	/// </summary>
	public bool waitingForPathfind;
	public bool inGateway;

	/// <summary>
	/// Whole turns the unit loses to a stun, counted down after each turn it spent stunned.
	/// </summary>
	public int stun_turns;
	/// <summary>
	/// Commence sets this if the unit starts acting stunned, and only then does the next
	/// PlanningPhase count stun_turns down. A stun of 1 taken during acting therefore costs the
	/// whole next turn: the count stays 1 through that planning, the next Commence marks it, and
	/// the planning after that brings it to 0.
	/// </summary>
	bool stunTurnUnderway;
	public bool stealthed;
	public int turnsToUnstealth;
	public bool noUnstealthOnHit;
	public bool visibleOverride = true;
	public bool MAKE_NOT_VISIBLE;

	public unit onlyAggro;
	/// <summary>
	/// Vector2.zero means no investigation, so Investigating() treats a target at the origin as
	/// none.
	/// </summary>
	public Vector2 investigationTarget;
	public Vector2 lastVisibleSpot;
	public bool patrolling;
	public float overrideAggroRadius = -1f;
	/// <summary>
	/// Cleared the first time aggroTarget is set to a unit, and never set back here.
	/// </summary>
	public bool hasNotSpottedAllies = true;

	unit _aggroTarget;
	/// <summary>
	/// Setting any non-null target also clears hasNotSpottedAllies.
	/// </summary>
	public unit aggroTarget
	{
		get { return _aggroTarget; }
		set
		{
			_aggroTarget = value;
			if (value != null)
			{
				hasNotSpottedAllies = false;
			}
		}
	}

	/// <summary>
	/// Conditions can remove themselves during their callbacks, so every loop over this list walks
	/// a copy.
	/// </summary>
	List<statusCondition> statuses = new List<statusCondition>();
	/// <summary>
	/// A missing key reads as 0. PlanningPhase counts every entry down by 1 each turn, stopping at
	/// 0.
	/// </summary>
	Dictionary<battleEquipable, int> equipmentCooldowns = new Dictionary<battleEquipable, int>();
	/// <summary>
	/// Snapshot of cooldowns taken after the turn's countdown. Unqueue copies a power's value back
	/// from it, so taking a plan back also takes back its cooldown.
	/// </summary>
	int[] cooldownsAtTurnStart = new int[0];
	/// <summary>
	/// Clear() here only forgets the blips; the blips remove themselves while reset is above 0.
	/// </summary>
	List<orderBlip> blips = new List<orderBlip>();
	/// <summary>
	/// Each enemy is kicked at most once per acting phase; PlanningPhase and Commence empty this.
	/// </summary>
	List<unit> kickedThisTurn = new List<unit>();
	/// <summary>
	/// While set, the Visual* methods and DisguiseCID answer with this unit's team, man and cid.
	/// </summary>
	unit disguisedAs;
	/// <summary>
	/// While true, Damage returns immune before any checks.
	/// </summary>
	bool invincible;
	bool immortal;
	/// <summary>
	/// While true, a hit that lands does at most 1 damage.
	/// </summary>
	bool incremental;
	bool bleeds = true;
	/// <summary>
	/// InSmoke sets this to 0.25, and only ActUpdate counts it down. A unit still in smoke when
	/// acting ends stays shrouded through planning.
	/// </summary>
	float smokeTimer;
	/// <summary>
	/// Scaled acting seconds since Commence. MoveUpdate compares it with an order's
	/// estimatedSeconds to hold a wait.
	/// </summary>
	float actTime;
	/// <summary>
	/// Set at the end of Start. PlanningPhase and Commence do nothing before it.
	/// </summary>
	bool started;
	/// <summary>
	/// An interaction that PathJob queues once its path is laid.
	/// </summary>
	interactable interactAfterJob;
	Vector2 interactAfterJobDirection;
	#endregion

	#region setup
	/// <summary>
	/// Swaps the one-entry queue for the full array and puts home at the transform's position;
	/// Start later sets home to truePos. status must exist before Start, which sets draw heights
	/// and knock velocities on it.
	/// </summary>
	void Awake()
	{
		gameObject.tag = "unit";
		queue = new order[MAX_ORDERS];
		queue[0] = new order(transform.position, null, 0f);
		status = new statusEffect();
		status.parent = this;
	}

	/// <summary>
	/// The steps run in order: powers, equipment, speed, then health, AI, behaviour and drawer. The
	/// budget is computed last, after ResetMoveSpeed has set moveSpeed.
	/// </summary>
	void Start()
	{
		if (drawer == null)
		{
			drawer = GetComponent<unitDrawer>();
		}
		if (repMan == null)
		{
			repMan = new man();
		}
		repMan.SetUnitReference(this);

		// A truePos set before Start wins. Vector2.zero counts as unset and takes the transform's
		// position.
		if (truePos == Vector2.zero)
		{
			truePos = transform.position;
		}
		prevPos = truePos;
		initialSpawnPosition = truePos;
		SetHome(truePos);

		// A mob's own powers replace the man's only when mobStats has a powers array.
		ability[] source = repMan.powers;
		if (mob && mobStats != null && mobStats.powers != null)
		{
			source = mobStats.powers;
		}
		// Clone copies the array, not the abilities, so the unit and its man share the same
		// ability objects.
		powers = source != null ? (ability[])source.Clone() : new ability[0];
		cooldowns = new int[powers.Length];
		cooldownsAtTurnStart = new int[powers.Length];
		for (int i = 0; i < powers.Length; i++)
		{
			if (powers[i] != null)
			{
				powers[i].StartUp(this);
			}
		}

		foreach (battleEquipable be in Equipment())
		{
			be.self = this;
			be.Initialize(this);
		}

		// Must come before TotalSpending below, which is moveSpeed * TURN_SECONDS.
		ResetMoveSpeed();
		ResetTotalHealth();
		health = totalHealth;

		if (currentAI == null)
		{
			currentAI = GetComponent<baseAI>();
		}
		if (currentAI != null)
		{
			currentAI.self = this;
			currentAI.Initialize();
		}
		if (behavior != null)
		{
			behavior.parent = this;
			behavior.StartUp();
		}

		// No health tag for units with noDrawer, or when spriteRef has none to copy.
		if (!noDrawer && spriteRef.inst != null && spriteRef.inst.healthTag != null)
		{
			GameObject tag = Instantiate(spriteRef.inst.healthTag);
			tag.transform.parent = transform;
			tag.transform.localPosition = new Vector3(0, 11 + extraHtagHeight, 0);
			hTag = tag.GetComponent<healthBar>();
			hTag.parent = this;
		}

		if (drawer != null)
		{
			drawer.DoStart();
		}
		if (initialHeight != 0)
		{
			status.SetDrawBodyY(7 + initialHeight);
		}
		if (initialStatusKnockUp != 0)
		{
			status.SetKnockUpVelocity(initialStatusKnockUp);
		}
		if (initialStatusVelocity != Vector2.zero)
		{
			status.SetKnockBackVelocity(initialStatusVelocity);
		}

		spendingLeft = TotalSpending();
		queue[0].spendingLeft = spendingLeft;
		started = true;
		PlaceTransform();

		// The unit registers only when a battle manager with a unit list exists.
		if (manager.inst != null && manager.allUnits != null)
		{
			manager.AddUnit(this, override_gsi_id);
			loadingScreen.AddRecipient(this);
		}
	}

	/// <summary>
	/// The scene-load reset (fgm.OnSceneLoad) empties gameStateIndex after the scene's units have
	/// started: they are indexed again.
	/// </summary>
	public void OnSceneLoad()
	{
		// Registers again under the same override_gsi_id that Start gave manager.AddUnit.
		gameStateIndex.Add(this, gameObject, override_gsi_id);
	}

	public int cid()
	{
		return _cid;
	}

	/// <summary>
	/// point defaults to 0, the turn's start. Any other point overwrites that order's position in
	/// place.
	/// </summary>
	public void SetHome(Vector2 position, int point = 0)
	{
		queue[point].position = position;
	}

	/// <summary>
	/// A mob with mobStats takes mobStats.speed as is; every other unit takes 20 + 4 per point of
	/// its man's speed.
	/// </summary>
	public void ResetMoveSpeed()
	{
		if (mob && mobStats != null)
		{
			moveSpeed = (float)mobStats.speed;
			return;
		}
		moveSpeed = 20f + 4f * repMan.speed;
	}

	/// <summary>
	/// Full hit points of the man (or mob) with its equipment, before any bleeding.
	/// </summary>
	public int AbsoluteFullHealth()
	{
		// A mob's health is 45% of its vitality, rounded up: 30 vitality gives 13.5, so 14.
		if (mob && mobStats != null)
		{
			return Mathf.CeilToInt((float)mobStats.vitality * 0.45f);
		}
		return repMan.GetFullHP();
	}

	public void ResetTotalHealth()
	{
		totalHealth = AbsoluteFullHealth();
	}

	public void SetBleed(bool b)
	{
		bleeds = b;
	}

	public void SetInvincible(bool b)
	{
		invincible = b;
	}

	public void SetImmortal(bool b)
	{
		immortal = b;
	}

	public void SetIncremental(bool b)
	{
		incremental = b;
	}
	#endregion

	#region positions
	public Vector2 Pos()
	{
		return truePos;
	}

	public Vector2 Position()
	{
		return truePos;
	}

	public Vector2 FeetPos()
	{
		// Raises the point by the height of the ground under the unit, from GroundHeight.
		return truePos + new Vector2(0, GroundHeight());
	}

	public Vector3 Heart()
	{
		// Adds the drawer's body height to y and keeps the transform's z. Needs a drawer.
		return new Vector3(truePos.x, truePos.y + drawer.drawBodyHeight, transform.position.z);
	}

	public Transform GetDrawBody()
	{
		if (drawer == null)
		{
			return null;
		}
		return drawer.drawBody;
	}

	public void SetDrawBodyY(float y)
	{
		status.SetDrawBodyY(y);
	}

	public BoxCollider2D FindHitbox()
	{
		// Looks only for a direct child named "hitbox".
		Transform t = transform.Find("hitbox");
		if (t == null)
		{
			return null;
		}
		return t.GetComponent<BoxCollider2D>();
	}

	/// <summary>
	/// Among the active zones whose collider contains the point, returns the one with the greatest
	/// height there; on a tie the first one found is kept. Returns null when none contains it.
	/// </summary>
	HeightZone ZoneAt(Vector2 point)
	{
		if (HeightZone.NumZones() == 0)
		{
			return null;
		}
		HeightZone best = null;
		foreach (HeightZone hz in HeightZone.AllZones())
		{
			if (hz == null || !hz.isActiveAndEnabled || !hz.Col().OverlapPoint(point))
			{
				continue;
			}
			if (best == null || hz.HeightAtPoint(point) > best.HeightAtPoint(point))
			{
				best = hz;
			}
		}
		return best;
	}

	/// <summary>
	/// Height of the ground under the unit: the highest height zone it stands in, else 0.
	/// </summary>
	public float GroundHeight()
	{
		HeightZone hz = ZoneAt(truePos);
		return hz == null ? 0f : hz.HeightAtPoint(truePos);
	}

	/// <summary>
	/// True when the unit stands in a deadly height zone.
	/// </summary>
	public bool DontDrawShadow()
	{
		HeightZone hz = ZoneAt(truePos);
		return hz != null && hz.Deadly();
	}

	public bool ProperHeightForAutoTarget()
	{
		return !status.untargetable;
	}

	public Vector2 GetHome()
	{
		return queue[0].position;
	}

	public float HomeDistanceFrom(Vector2 v)
	{
		return (GetHome() - v).magnitude;
	}

	/// <summary>
	/// Where an ability queued now would be cast from: the end of the planned path, or the unit
	/// itself while it is dragged or acting.
	/// </summary>
	public Vector2 GetCurrentDragPoint()
	{
		// State 0 is planning. While planning and not dragging, abilities are cast from the end of
		// the path; otherwise from where the unit stands.
		if (manager.GetCurrentState() == 0 && !dragging)
		{
			return LastQueuePoint().position;
		}
		return truePos;
	}

	/// <summary>
	/// Moves only the logical position. Home and prevPos stay as they are, and the transform
	/// follows at the next PlaceTransform.
	/// </summary>
	public void ForceMove(Vector2 v)
	{
		truePos = v;
	}

	/// <summary>
	/// Moves home and prevPos as well, so the next Commence starts from the new spot. The z of v is
	/// dropped.
	/// </summary>
	public void WarpTo(Vector3 v)
	{
		truePos = v;
		prevPos = truePos;
		SetHome(truePos, 0);
		PlaceTransform();
	}

	/// <summary>
	/// Rounds x and y, and lower units get a smaller z. Example: truePos (10.4, 50) at elevation 1
	/// gives (10, 50, -0.5).
	/// </summary>
	void PlaceTransform()
	{
		transform.position = tools.RoundVector(truePos, truePos.y * 0.01f - (float)elevation);
	}

	/// <summary>
	/// A zero vector keeps the old facing. A purely vertical move sets facingLeft to false.
	/// </summary>
	void Face(Vector2 dir)
	{
		if (dir.magnitude <= 0f)
		{
			return;
		}
		facingUp = dir.y > 0;
		facingLeft = dir.x < 0;
	}
	#endregion

	#region teams and control
	public int TrueTeam()
	{
		return team;
	}

	public int VisualTeam()
	{
		return disguisedAs != null ? disguisedAs.team : team;
	}

	public man VisualMan()
	{
		return disguisedAs != null ? disguisedAs.repMan : repMan;
	}

	public int DisguiseCID()
	{
		return disguisedAs != null ? disguisedAs.cid() : cid();
	}

	public ability[] VisualPowers(bool _true = false)
	{
		return powers;
	}

	public int[] VisualCooldowns(bool _true = false)
	{
		return cooldowns;
	}

	public bool Disguised()
	{
		return disguisedAs != null;
	}

	public void DisguiseSelf(unit u, bool withEffect = true)
	{
		disguisedAs = u;
		drawer.Refresh();
		if (withEffect)
		{
			Flash(2);
		}
	}

	public void UnDisguise()
	{
		disguisedAs = null;
		drawer.Refresh();
	}

	public bool PlayerIsAlly(bool visual = false)
	{
		return team == player.Team();
	}

	/// <summary>
	/// The local player gives this unit its orders: its team, commandable, and in a networked
	/// game owned by the player's cid.
	/// </summary>
	public bool PlayerIsCommander(bool requireAlive = true)
	{
		// All three conditions must hold. The cid check applies only while NetGamesClient.inst
		// exists.
		if (!commandable || team != player.Team())
		{
			return false;
		}
		if (requireAlive && Dead())
		{
			return false;
		}
		if (NetGamesClient.inst != null && cid() != player.CID())
		{
			return false;
		}
		return true;
	}

	public bool CanAttack(unit u)
	{
		// A null or dead unit can never be attacked.
		return u != null && TeamCanAttack(team, u.team) && !u.Dead();
	}

	public bool KnowsToAttack(unit u)
	{
		// Also needs the target active and without a passive AI.
		return CanAttack(u) && u.gameObject.activeSelf && !u.IsPassive();
	}

	public bool IsPassive()
	{
		return currentAI != null && currentAI.passive;
	}

	/// <summary>
	/// Death, a stun, or any condition with preventAI stops the AI.
	/// </summary>
	public bool ConditionPreventsAI()
	{
		if (Dead() || Stunned())
		{
			return true;
		}
		foreach (statusCondition sc in statuses)
		{
			if (sc.preventAI)
			{
				return true;
			}
		}
		return false;
	}

	public bool Investigating()
	{
		return investigationTarget != Vector2.zero;
	}

	/// <summary>
	/// Points allied AI units within radius at target, if they have no target of their own.
	/// </summary>
	public void NotifyRadius(unit target, float radius = 64f)
	{
		if (target == null)
		{
			return;
		}
		// Only living allied AI units with no target yet are pointed at the target, and their
		// investigation is dropped.
		for (int i = 0; i < manager.numUnits; i++)
		{
			unit u = manager.allUnits[i];
			if (u == null || u == this || u.team != team || u.Dead() || u.currentAI == null || u.aggroTarget != null)
			{
				continue;
			}
			if ((u.truePos - truePos).magnitude <= radius)
			{
				u.aggroTarget = target;
				u.investigationTarget = Vector2.zero;
			}
		}
	}

	public int PowerRanking()
	{
		return fgm.GetJobRank(repMan.jobType);
	}

	public int Defense()
	{
		return repMan.Defense();
	}

	/// <summary>
	/// An empty string clears an existing box. If there is no box, nothing is created for it.
	/// </summary>
	public void Say(string s)
	{
		smallDialogueBox sdb = GetComponentInChildren<smallDialogueBox>();
		if (sdb == null)
		{
			if (string.IsNullOrEmpty(s))
			{
				return;
			}
			sdb = tools.CreateFromResources("smallDialogueBox").GetComponent<smallDialogueBox>();
			sdb.transform.parent = transform;
			// The new box sits 8 units right of and 20 units above the unit's origin.
			sdb.transform.localPosition = new Vector3(8, 20);
		}
		if (string.IsNullOrEmpty(s))
		{
			sdb.Clear();
		}
		else
		{
			sdb.Say(s);
		}
	}

	/// <summary>
	/// stay keeps the drawer on this animation.
	/// </summary>
	public void TrySetAnimation(string name, bool stay = false)
	{
		drawer.currentAnimation = HumanAnimation.GetAnimation(name);
		drawer.stayOnCurrentAnimation = stay;
	}

	public void TryStopAnimation()
	{
		drawer.currentAnimation = null;
		drawer.stayOnCurrentAnimation = false;
	}
	#endregion

	#region vision and concealment
	/// <summary>
	/// Only ActUpdate counts this down, so the smoke conceals for 0.25 scaled acting seconds after
	/// the last call.
	/// </summary>
	public void InSmoke()
	{
		smokeTimer = 0.25f;
	}

	public bool InShroud()
	{
		return smokeTimer > 0f;
	}

	public bool Concealed()
	{
		return stealthed || InShroud();
	}

	public bool Blind()
	{
		return status.dazed;
	}

	public float GetVisionRange()
	{
		if (VisionRules.inst is VisionRules_Standard)
		{
			return ((VisionRules_Standard)VisionRules.inst).sense_range;
		}
		return DEFAULT_VISION_RANGE;
	}

	/// <summary>
	/// A unit is always seen by its own team and, unconcealed, by everyone; a concealed unit only
	/// by a living unit of that team that can sense it.
	/// </summary>
	public bool VisibleToTeam(int t)
	{
		// For a concealed unit, one living, active unit of team t that VisionRules says can sense
		// it is enough. With no VisionRules, a concealed unit is hidden from other teams.
		if (t == team)
		{
			return true;
		}
		if (!Concealed())
		{
			return true;
		}
		if (VisionRules.inst == null)
		{
			return false;
		}
		for (int i = 0; i < manager.numUnits; i++)
		{
			unit u = manager.allUnits[i];
			if (u != null && u.team == t && !u.Dead() && u.gameObject.activeSelf && VisionRules.inst.CanSense(u, this))
			{
				return true;
			}
		}
		return false;
	}

	public bool VisibleToUnit(unit viewer)
	{
		// Team visibility comes first; VisionRules, if present, must also say the viewer can see
		// it.
		return VisibleToTeam(viewer.team) && (VisionRules.inst == null || VisionRules.inst.CanSee(viewer, this));
	}

	public bool EnemyInVisionRange()
	{
		// Uses each enemy's own vision range: true when this unit is within the range of some
		// living enemy.
		for (int i = 0; i < manager.numUnits; i++)
		{
			unit u = manager.allUnits[i];
			if (u != null && u.team != team && !u.Dead() && (u.truePos - truePos).magnitude <= u.GetVisionRange())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ends stealth at once, resets the countdown and tells the equipment. Does nothing when not
	/// stealthed.
	/// </summary>
	void Unstealth()
	{
		if (!stealthed)
		{
			return;
		}
		stealthed = false;
		turnsToUnstealth = 0;
		foreach (battleEquipable be in Equipment())
		{
			be.OnUnstealth();
		}
	}
	#endregion

	#region health, damage and death
	public bool Dead()
	{
		return dead || health <= 0;
	}

	public bool Defeated()
	{
		return Dead() || !gameObject.activeSelf;
	}

	public bool Stunned()
	{
		return stun_turns > 0;
	}

	public bool Immobilized()
	{
		return Stunned() || !status.CanMove();
	}

	public bool Disarmed()
	{
		// True only if there is at least one power and every power is cooling down. A unit with no
		// powers is not disarmed.
		bool any = false;
		for (int i = 0; i < powers.Length; i++)
		{
			if (powers[i] == null)
			{
				continue;
			}
			any = true;
			if (cooldowns[i] <= 0)
			{
				return false;
			}
		}
		return any;
	}

	public DamageReturn Damage(object source, int damage, unit attacker = null, Vector2 direction = default(Vector2), bool unblockable = false, bool noHitFreeze = false)
	{
		// The cast picks the overload that takes a HitActions.Action, with no action.
		return Damage(source, damage, (HitActions.Action)null, attacker, direction, unblockable, noHitFreeze);
	}

	/// <summary>
	/// Unless unblockable, the damage checkers, the ability in use and the behaviour may guard the
	/// hit first; then statuses, equipment and defense change the damage.
	/// </summary>
	public DamageReturn Damage(object source, int damage, HitActions.Action action, unit attacker = null, Vector2 direction = default(Vector2), bool unblockable = false, bool noHitFreeze = false)
	{
		// A dead, inactive or invincible unit takes nothing. Die deactivates the object, so hits
		// after death land here.
		if (Dead() || !gameObject.activeInHierarchy || invincible)
		{
			return DamageReturn.immune;
		}

		if (!unblockable)
		{
			// Walks a copy, so checkers may change the global list during the hit.
			foreach (DamageChecker checker in new List<DamageChecker>(GlobalDamageCheckers))
			{
				DamageReturn r = checker.Damage(damage, this, attacker, source);
				if (r != DamageReturn.damaged)
				{
					return r;
				}
			}
			if (usingPower != null)
			{
				DamageReturn r = usingPower.OnDamageParent(damage, attacker);
				if (r != DamageReturn.damaged)
				{
					// When the ability guards the hit, a pending forced dodge is used up as well.
					overrideToDodge = false;
					return r;
				}
			}
			if (behavior != null)
			{
				// The behaviour gets damage by ref, so it can change the amount even when it lets
				// the hit through.
				DamageReturn r = behavior.OnDamage(ref damage, attacker);
				if (r != DamageReturn.damaged)
				{
					return r;
				}
			}
		}

		// The modifiers run in order: the attacker's outgoing ones, then this unit's statuses,
		// then its equipment.
		if (attacker != null)
		{
			damage = attacker.DealingDamage(damage, this);
		}
		foreach (statusCondition sc in new List<statusCondition>(statuses))
		{
			damage = sc.ReceivingDamage(damage, this, attacker);
		}
		foreach (battleEquipable be in Equipment())
		{
			damage = be.ReceivingDamage(damage, this, attacker);
		}
		// The forced dodge is checked after the modifiers, so they have already run.
		if (overrideToDodge)
		{
			overrideToDodge = false;
			return DamageReturn.dodged;
		}

		// The hit action applies before defense. If it leaves the unit stunned, the unit stops
		// acting at once.
		if (action != null)
		{
			action.Apply(this);
			if (Stunned())
			{
				StopActing();
			}
		}

		// Example: 7 damage against 3 defense deals 4; incremental cuts that to 1. An immortal
		// unit with 3 health takes 2 instead of 4, and at 1 health it takes 0.
		int defense = defenseCleaved ? 0 : Defense();
		defenseCleaved = false;
		int final = Mathf.Max(0, damage - defense);
		if (incremental && final > 1)
		{
			final = 1;
		}
		if ((immortal || unkillable) && final >= health)
		{
			final = health - 1;
		}

		if (final > 0)
		{
			health -= final;
			if (bleeds)
			{
				// Full health drops by half the damage, rounded down, but never below current
				// health. Example: 20/20 hit for 5 leaves 15/18.
				totalHealth = Mathf.Max(health, totalHealth - final / 2);
			}
			if (!noUnstealthOnHit)
			{
				Unstealth();
			}
			Flash(2);
			if (direction != Vector2.zero)
			{
				status.AddKnockBackVelocity(direction.normalized * HIT_KNOCKBACK);
			}
			if (!noHitFreeze)
			{
				// A short hit freeze, unless the caller turned it off.
				manager.Pause(0.05f);
			}
			// Any damage taken by a player-team unit also starts a slow-motion.
			if (PlayerIsAlly())
			{
				manager.DO_SLOWMO(0.2f, true);
			}
		}

		if (health <= 0)
		{
			// Reached only when this hit took health to 0; lethal hits on immortal or unkillable
			// units were cut above.
			Die(attacker);
			return DamageReturn.killed;
		}
		return DamageReturn.damaged;
	}

	/// <summary>
	/// The attacker's statuses, then its equipment, change the outgoing damage, before the
	/// defender's own modifiers run.
	/// </summary>
	int DealingDamage(int damage, unit defender)
	{
		foreach (statusCondition sc in new List<statusCondition>(statuses))
		{
			damage = sc.DealingDamage(damage, this, defender);
		}
		foreach (battleEquipable be in Equipment())
		{
			damage = be.DealingDamage(damage, this, defender);
		}
		return damage;
	}

	public void DelayDamage(float delay, int damage, unit attacker = null, Vector2 direction = default(Vector2), bool noHitFreeze = false)
	{
		StartCoroutine(DelayDamageRtn(delay, damage, attacker, direction, noHitFreeze));
	}

	IEnumerator DelayDamageRtn(float delay, int damage, unit attacker, Vector2 direction, bool noHitFreeze)
	{
		// Takes off the scaled fixed step once per frame, so the wait is counted in frames: 0.1
		// with a 0.02 step and timeScale 1 lasts 5 frames.
		while (delay > 0)
		{
			delay -= fdt();
			yield return null;
		}
		// The unit itself is the source, and the hit is blockable.
		Damage(this, damage, attacker, direction, false, noHitFreeze);
	}

	/// <summary>
	/// Damage over time: the amount builds up, and each full 100 of it is one point of damage.
	/// </summary>
	public bool ApplyDoT(DamageField field, float amount, unit attacker)
	{
		if (Dead())
		{
			return false;
		}
		// Example: 80 built up plus 50 gives 130, which deals 1 damage and keeps 30. These hits
		// never freeze the game.
		dmg_buildup += amount;
		while (dmg_buildup >= 100f && !Dead())
		{
			dmg_buildup -= 100f;
			Damage(field, 1, attacker, Vector2.zero, false, true);
		}
		return true;
	}

	public bool FireResist()
	{
		// Fire resistance comes only from wearing a firecloak accessory.
		return currentAccessory is firecloak;
	}

	public void AttemptBurn()
	{
		if (FireResist())
		{
			return;
		}
		// A unit burns only once at a time: a second burn is ignored.
		foreach (statusCondition sc in statuses)
		{
			if (sc is burning)
			{
				return;
			}
		}
		AddStatus(new burning());
	}

	/// <summary>
	/// Flashes the drawn body white; needs the fgm that runs the flashes.
	/// </summary>
	void Flash(int times)
	{
		// Without a drawer, or without fgm.inst, nothing flashes.
		if (drawer != null && fgm.inst != null)
		{
			drawer.HitFlash(times);
		}
	}

	public void Smack(float power)
	{
		// power is rounded, with at least one flash.
		Flash(Mathf.Max(1, Mathf.RoundToInt(power)));
	}

	public void Heal(int amount)
	{
		if (Dead())
		{
			return;
		}
		// Heals up to totalHealth, which bleeding may have lowered. Dead units are not healed.
		health = Mathf.Min(health + amount, totalHealth);
	}

	public void HealWithEffect(int amount)
	{
		int before = health;
		Heal(amount);
		if (health > before)
		{
			Flash(1);
		}
	}

	/// <summary>
	/// Runs once: a second call returns at the dead check. fell is accepted but not used here.
	/// </summary>
	public void Die(unit killer = null, bool showEffect = true, bool fell = false)
	{
		if (dead)
		{
			return;
		}
		dead = true;
		health = 0;
		moving = false;
		// Aim, running ability and drag are cleared before the object is deactivated.
		CancelAim();
		FinishActAbility(false);
		StopDrag();

		if (showEffect)
		{
			CustomDeathEffect cde = GetComponent<CustomDeathEffect>();
			// A CustomDeathEffect component replaces the default "deathEffect" prefab.
			string effect = cde != null ? cde.effect : "deathEffect";
			tools.CreateFromResources(effect).transform.position = transform.position;
		}

		// Experience, kills and silver are counted only when a player-team unit kills a unit of
		// another team.
		if (killer != null && killer.team == player.Team() && team != player.Team())
		{
			allyExp += Mathf.RoundToInt(CalcExperience(killer, this, false));
			manager.inst.kills++;
			EnemyTypeInfo eti = GetComponent<EnemyTypeInfo>();
			if (eti != null)
			{
				manager.inst.silver += eti.silver;
			}
		}

		if (battleID >= 0)
		{
			// A killer without a battle ID is reported as the unit's own ID.
			manager.ReportDead(battleID, killer != null && killer.battleID >= 0 ? killer.battleID : battleID);
		}
		gameObject.SetActive(false);
	}

	public void DieFromFall()
	{
		Die(null, true, true);
	}

	/// <summary>
	/// Experience the victim is worth: its override, else by its level.
	/// </summary>
	public float CalcExperience(unit killer, unit victim, bool whole)
	{
		if (victim.experienceOverride >= 0)
		{
			return victim.experienceOverride;
		}
		// Example: a level-3 victim is worth 16.
		return 10f + 2f * victim.repMan.level;
	}
	#endregion

	#region statuses and knocks
	public void AddStatus(statusCondition sc)
	{
		// self is set before the condition's Start runs.
		sc.self = this;
		statuses.Add(sc);
		sc.Start();
	}

	public void RemoveStatus(statusCondition sc)
	{
		statuses.Remove(sc);
	}

	public void BuffEffect()
	{
		Flash(3);
	}

	public void AddKnockBackVelocity(Vector2 v)
	{
		status.AddKnockBackVelocity(v);
	}

	public void SetKnockBackVelocity(Vector2 v)
	{
		status.SetKnockBackVelocity(v);
	}

	public void AddKnockUpVelocity(float v)
	{
		status.AddKnockUpVelocity(v);
	}

	public void SetKnockUpVelocity(float v)
	{
		status.SetKnockUpVelocity(v);
	}
	#endregion

	#region equipment
	public battleWeapon currentWeapon
	{
		get { return repMan.currentWeapon; }
	}

	public battleAccessory currentAccessory
	{
		get { return repMan.currentAccessory; }
	}

	public battleConsumable currentConsumable
	{
		get { return repMan.currentConsumable; }
	}

	/// <summary>
	/// Builds a new list each call, in the order weapon, accessory, consumable. Callers may change
	/// the slots while they loop over it.
	/// </summary>
	List<battleEquipable> Equipment()
	{
		List<battleEquipable> l = new List<battleEquipable>();
		if (currentWeapon != null)
		{
			l.Add(currentWeapon);
		}
		if (currentAccessory != null)
		{
			l.Add(currentAccessory);
		}
		if (currentConsumable != null)
		{
			l.Add(currentConsumable);
		}
		return l;
	}

	/// <summary>
	/// Gives the item to the man first, then binds it to this unit and refreshes the drawn gear.
	/// </summary>
	public void Equip(battleEquipable be)
	{
		repMan.GiveItem(be);
		be.self = this;
		be.Initialize(this);
		drawer.EquipCheck();
	}

	public bool HasItem(string name)
	{
		foreach (battleEquipable be in Equipment())
		{
			if (be.name == name)
			{
				return true;
			}
		}
		return false;
	}

	public void StealAllItems(unit thief)
	{
		// The list is built before the slots are cleared, so each item goes to the thief once.
		foreach (battleEquipable be in Equipment())
		{
			thief.Equip(be);
		}
		repMan.currentWeapon = null;
		repMan.currentAccessory = null;
		repMan.currentConsumable = null;
		drawer.EquipCheck();
	}

	public int EquipmentCooldown(battleEquipable be)
	{
		int c;
		equipmentCooldowns.TryGetValue(be, out c);
		return c;
	}

	public void ApplyEquipmentCooldown(battleEquipable be, int turns)
	{
		equipmentCooldowns[be] = turns;
	}
	#endregion

	#region orders and movement planning
	public order LastQueuePoint()
	{
		// With no movement planned this is home, queue[0].
		return queue[queuePoints];
	}

	public float TotalSpending()
	{
		if (overrideTotalSpending >= 0f)
		{
			return overrideTotalSpending;
		}
		// Example: moveSpeed 40 gives a budget of 200.
		return moveSpeed * TURN_SECONDS;
	}

	public int SpendingInTime(float seconds)
	{
		return Mathf.RoundToInt(seconds * moveSpeed);
	}

	public bool MovingNextTurn()
	{
		return manager.GetCurrentState() == 0 && queuePoints > 0;
	}

	public List<ability> AbilitiesPlanned()
	{
		List<ability> l = new List<ability>();
		// Includes home, queue[0], so an ability cast before moving counts.
		for (int i = 0; i <= queuePoints; i++)
		{
			if (queue[i].power != null)
			{
				l.Add(queue[i].power);
			}
		}
		return l;
	}

	public ability FirstAbilityNextTurn()
	{
		List<ability> l = AbilitiesPlanned();
		return l.Count > 0 ? l[0] : null;
	}

	public ability LastPower()
	{
		List<ability> l = AbilitiesPlanned();
		return l.Count > 0 ? l[l.Count - 1] : null;
	}

	int PowerIndex(ability a)
	{
		// Index into powers by reference, or -1 for an ability the unit does not own, such as an
		// interact.
		for (int i = 0; i < powers.Length; i++)
		{
			if (powers[i] == a)
			{
				return i;
			}
		}
		return -1;
	}

	float StaminaCostMultiplier(Vector2 from, Vector2 dir)
	{
		HeightZone hz = ZoneAt(from);
		// 1 outside height zones; otherwise the zone that is highest at the start point decides.
		return hz == null ? 1f : hz.StaminaCostMultiplier(from, dir);
	}

	/// <summary>
	/// Adds one order straight toward pos, cut short where the movement budget runs out. While
	/// planning the unit is shown at the new end of its path.
	/// </summary>
	public void DirectBlipsTo(Vector2 pos, bool storeBlips = true)
	{
		// Example: last (0,0), target (30,40), multiplier 2 costs 100. With 60 left the order is
		// cut to 30 units, at (18,24), and the budget reaches 0. The order's seconds are the
		// walking time, not the cost.
		if (spendingLeft <= 0f)
		{
			return;
		}
		Vector2 last = LastQueuePoint().position;
		Vector2 d = pos - last;
		float dist = d.magnitude;
		float mult = StaminaCostMultiplier(last, d);
		float cost = dist * mult;
		if (cost > spendingLeft)
		{
			dist = spendingLeft / mult;
			pos = last + d.normalized * dist;
			cost = spendingLeft;
		}
		spendingLeft -= cost;
		AddOrder(pos, dist / moveSpeed, storeBlips, true);
		Face(d);
		walkingDirection = d.normalized;
	}

	/// <summary>
	/// Each order keeps a copy of the budget and time at that point; UndoClick restores them from
	/// the previous order.
	/// </summary>
	void AddOrder(Vector2 pos, float seconds, bool storeBlips, bool evaluate)
	{
		timeIntoTurn += seconds;
		abilityBufferTimer = Mathf.Max(0f, abilityBufferTimer - seconds);
		queuePoints++;
		order o = new order(pos, null, timeIntoTurn);
		o.moveSpeed = moveSpeed;
		o.spendingLeft = spendingLeft;
		o.spent = TotalSpending() - spendingLeft;
		queue[queuePoints] = o;
		// While acting, truePos is left alone so the walk is not disturbed.
		if (manager.GetCurrentState() != 1)
		{
			truePos = pos;
		}
		if (storeBlips)
		{
			MakeBlip(queuePoints);
		}
		// Only AI-driven units get a say, only while planning, and only before an ability that
		// ends their actions is queued.
		if (evaluate && currentAI != null && manager.GetCurrentState() == 0 && !usedAbility && !PlayerIsCommander(false))
		{
			currentAI.EvaluateQueuePoint(queuePoints);
		}
	}

	void MakeBlip(int id)
	{
		if (player.noBlips || spriteRef.inst == null || spriteRef.GetBlip() == null)
		{
			return;
		}
		GameObject g = Instantiate(spriteRef.GetBlip());
		// Blips are snapped to whole units at z -20.
		g.transform.position = tools.RoundVector(queue[id].position, -20f);
		orderBlip ob = g.GetComponent<orderBlip>();
		ob.owner = this;
		ob.blipId = id;
		ob.spd = moveSpeed;
		// Blips of units the player does not command start faded.
		ob.startFaded = !PlayerIsCommander(false);
		blips.Add(ob);
	}

	orderBlip BlipAt(int id)
	{
		foreach (orderBlip ob in blips)
		{
			if (ob != null && ob.blipId == id)
			{
				return ob;
			}
		}
		return null;
	}

	/// <summary>
	/// AI units consider their abilities at every new point of their path.
	/// </summary>
	public void SetPointToQueue()
	{
		// Lays an order to where the unit stands, if that differs from the end of the path.
		if ((truePos - LastQueuePoint().position).magnitude > 0f)
		{
			DirectBlipsTo(truePos, true);
		}
	}

	public void StartDrag(Vector3 mouse)
	{
		if (noDrag || player.noDrag)
		{
			return;
		}
		dragging = true;
		draggingUnit = this;
		// Drags are refused when the unit or the player forbids them.
		dragDisplace = (Vector2)mouse - truePos;
	}

	public void StopDrag()
	{
		if (draggingUnit == this)
		{
			draggingUnit = null;
		}
		if (!dragging)
		{
			return;
		}
		dragging = false;
		// Lays the last, shorter stretch of the drag, then snaps to the path's end, which differs
		// only where the budget cut it.
		SetPointToQueue();
		truePos = LastQueuePoint().position;
	}

	/// <summary>
	/// Follows the player's drag: the unit stands where it is dragged, as far as its budget
	/// reaches, and an order is laid every DIST_BETWEEN_ORDERS.
	/// </summary>
	void DragUpdate()
	{
		// The unit follows the pointer, held to what the budget reaches from the last order.
		// Orders are laid only every DIST_BETWEEN_ORDERS; StopDrag lays the rest.
		Vector2 target = player.dragPosition - dragDisplace;
		Vector2 last = LastQueuePoint().position;
		Vector2 d = target - last;
		if (d.magnitude <= 0f)
		{
			return;
		}
		float mult = StaminaCostMultiplier(last, d);
		if (d.magnitude * mult > spendingLeft)
		{
			target = last + d.normalized * (spendingLeft / mult);
		}
		Face(d);
		truePos = target;
		if ((target - last).magnitude >= DIST_BETWEEN_ORDERS)
		{
			DirectBlipsTo(target, true);
		}
	}

	Vector2[] StraightPath(Vector2 target)
	{
		return new Vector2[] { target };
	}

	void LayPath(Vector2[] points, Vector2 target, bool storeBlips, bool exact)
	{
		if (points == null)
		{
			return;
		}
		// Stops laying as soon as the budget runs out.
		for (int i = 0; i < points.Length && spendingLeft > 0f; i++)
		{
			DirectBlipsTo(points[i], storeBlips);
		}
		// exact adds a last order at the target itself when the path ends short of it.
		if (exact && spendingLeft > 0f && (LastQueuePoint().position - target).magnitude > 0f)
		{
			DirectBlipsTo(target, storeBlips);
		}
	}

	bool HasPathfinder()
	{
		return Pathfinder.inst != null && Pathfinder.inst.currentGrid != null;
	}

	/// <summary>
	/// Lays a path to target at once. Without a pathfinder in the scene the way is straight;
	/// where the pathfinder finds none, featureFowardMove still walks straight at the target.
	/// </summary>
	public void PathfindBlipsAllAtOnce(Vector2 target, bool storeBlips = true, bool featureFowardMove = false, Vector2[] waypoints = null)
	{
		Vector2[] points = StraightPath(target);
		if (HasPathfinder())
		{
			// A null result leaves nothing laid, unless featureFowardMove falls back to a straight
			// line.
			points = Pathfinder.inst.GetVectorArray(GetCurrentDragPoint(), target);
			if (points == null && featureFowardMove)
			{
				points = StraightPath(target);
			}
		}
		LayPath(points, target, storeBlips, true);
	}

	/// <summary>
	/// Coroutine form of PathfindBlipsAllAtOnce, running the pathfinder a few rounds a frame.
	/// </summary>
	public IEnumerator PathfindBlipsTo(Vector2 target, bool storeBlips = true, bool featureFowardMove = false, Vector2[] waypoints = null, bool exact = false)
	{
		Vector2[] points = StraightPath(target);
		if (HasPathfinder())
		{
			waitingForPathfind = true;
			// The result is read from Pathfinder.inst.currentJob once the request finishes.
			yield return Pathfinder.inst.GetPathAsync(GetCurrentDragPoint(), target, 0f, battleID + manager.turnNumber);
			waitingForPathfind = false;
			path2D p = Pathfinder.inst.currentJob;
			if (p != null && !p.isNull)
			{
				points = p.points;
			}
			else if (!featureFowardMove)
			{
				points = null;
			}
		}
		LayPath(points, target, storeBlips, exact);
	}

	/// <summary>
	/// Lays the path over several frames; pathed is set once the orders are laid.
	/// </summary>
	public void StartPathJob(Vector2 target, float roam)
	{
		waitingForPathfind = true;
		StartCoroutine(PathJob(target, roam));
	}

	IEnumerator PathJob(Vector2 target, float roam)
	{
		Vector2[] points = StraightPath(target);
		if (HasPathfinder())
		{
			yield return Pathfinder.inst.GetPathAsync(GetCurrentDragPoint(), target, roam, battleID + manager.turnNumber);
			path2D p = Pathfinder.inst.currentJob;
			// A failed search lays nothing; pathed is still set at the end.
			points = (p != null && !p.isNull) ? p.points : null;
		}
		LayPath(points, target, true, false);
		if (interactAfterJob != null)
		{
			// The interaction is queued at the end of the new path.
			AddInteract(interactAfterJob, interactAfterJobDirection);
			interactAfterJob = null;
		}
		waitingForPathfind = false;
		pathed = true;
	}

	public void PathToClosestNode()
	{
		GameObject best = null;
		float bestDist = 0f;
		// Picks the nearest object tagged "aiNode" in a straight line; with none, no job starts.
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("aiNode"))
		{
			float d = ((Vector2)g.transform.position - truePos).magnitude;
			if (best == null || d < bestDist)
			{
				best = g;
				bestDist = d;
			}
		}
		if (best != null)
		{
			StartPathJob(best.transform.position, 0f);
		}
	}

	public void AddInteract(interactable obj, Vector2 direction = default(Vector2))
	{
		interact it = new interact();
		it.StartUp(this);
		it.toInteractWith = obj;
		it.inputVector = direction;
		it.clickPos = obj.transform.position;
		aimingPower = it;
		// The interaction is queued like an aimed ability, at the end of the path.
		it.FinishAiming();
	}

	public void AddInteractAfterJobEnd(interactable obj, Vector2 direction)
	{
		interactAfterJob = obj;
		interactAfterJobDirection = direction;
	}

	public bool CanUndoClick()
	{
		// There is something to undo when any point was laid or an ability waits at home.
		return manager.GetCurrentState() == 0 && (queuePoints > 0 || queue[0].power != null);
	}

	/// <summary>
	/// Takes back the last order: the ability queued at the last point, else the point itself.
	/// </summary>
	public void UndoClick()
	{
		// Works in two stages: a path whose last point holds an ability loses the ability first,
		// and the point itself on the next undo.
		CancelAim();
		order last = LastQueuePoint();
		if (last.power != null)
		{
			Unqueue(last.power);
			last.power = null;
			RecountUsedAbility();
			return;
		}
		queue[queuePoints] = null;
		queuePoints--;
		// Budget and planned time come back from the copies stored in the previous order.
		spendingLeft = queue[queuePoints].spendingLeft;
		timeIntoTurn = queue[queuePoints].estimatedSeconds;
		truePos = LastQueuePoint().position;
	}

	public bool CanWaitClick()
	{
		return manager.GetCurrentState() == 0 && spendingLeft > 0f;
	}

	/// <summary>
	/// Adds a pause where the path ends; it costs the distance the unit would walk meanwhile.
	/// </summary>
	public void WaitClick()
	{
		float seconds = WAIT_SECONDS;
		float cost = moveSpeed * seconds;
		// Example: moveSpeed 40 makes a pause cost 20. With only 10 left, the pause shrinks to
		// 0.25 s.
		if (cost > spendingLeft)
		{
			seconds = spendingLeft / moveSpeed;
			cost = spendingLeft;
		}
		spendingLeft -= cost;
		// An order at the same spot as the one before it; MoveUpdate holds there until its planned
		// time.
		AddOrder(LastQueuePoint().position, seconds, true, false);
	}

	void Unqueue(ability a)
	{
		a.queued = false;
		int idx = PowerIndex(a);
		if (idx >= 0)
		{
			// Gives back the cooldown that FinishAiming put on when the ability was queued.
			cooldowns[idx] = cooldownsAtTurnStart[idx];
		}
	}

	void RecountUsedAbility()
	{
		// Worked out again from the abilities still planned.
		usedAbility = false;
		foreach (ability a in AbilitiesPlanned())
		{
			if (!a.canUseAbilityAfterward)
			{
				usedAbility = true;
			}
		}
	}

	/// <summary>
	/// Takes back every order of this turn: the unit stands at home with its whole budget again.
	/// </summary>
	public void Reset(bool playSound = true)
	{
		// Every order goes, unlike UndoClick. Home is kept, and the cooldowns of unplanned
		// abilities are restored.
		CancelAim();
		if (dragging)
		{
			dragging = false;
			if (draggingUnit == this)
			{
				draggingUnit = null;
			}
		}
		foreach (ability a in AbilitiesPlanned())
		{
			Unqueue(a);
		}
		queue[0].power = null;
		for (int i = 1; i <= queuePoints; i++)
		{
			queue[i] = null;
		}
		queuePoints = 0;
		truePos = GetHome();
		overrideTotalSpending = -1f;
		spendingLeft = TotalSpending();
		queue[0].spendingLeft = spendingLeft;
		timeIntoTurn = 0f;
		usedAbility = false;
		abilityBufferTimer = 0f;
		// For the next two frames the unit's blips and blip lines remove themselves.
		reset = 2;
		blips.Clear();
		if (playSound)
		{
			soundPlayer.PlayFromResources("staminaRelease", 1f, 1f);
		}
	}
	#endregion

	#region aiming and abilities
	public void TryAiming(int index, bool playSound = true)
	{
		// Aiming only happens while planning and when the unit is not stunned; otherwise a deny
		// sound plays.
		if (Stunned() || manager.GetCurrentState() != 0)
		{
			if (playSound)
			{
				soundPlayer.PlayFromResources("sounds/deny", 1f, 1f);
			}
			return;
		}
		powers[index].CheckFiringMode();
		aimingPower = powers[index];
	}

	public void CancelAim()
	{
		// aimingPower is cleared before the ability's CancelAim runs, so a call back into this
		// finds nothing to cancel.
		if (aimingPower == null)
		{
			return;
		}
		ability a = aimingPower;
		aimingPower = null;
		a.CancelAim();
		if (a.reticle != null)
		{
			a.reticle.SetActive(false);
		}
	}

	/// <summary>
	/// Queues the aimed ability at the end of the planned path; an ability that stops movement
	/// ends the path there.
	/// </summary>
	public void FinishAiming(ability a)
	{
		if (dragging)
		{
			// A drag in progress lays its point first, so the ability sits at the dragged spot.
			SetPointToQueue();
		}
		if (a.clickPos == Vector2.zero && PlayerIsCommander(false))
		{
			// A zero click position on a player-commanded unit is filled from the mouse.
			a.clickPos = camScript.GetMousePos();
		}
		if (a.relativeClickPos == Vector2.zero)
		{
			a.relativeClickPos = a.clickPos - GetCurrentDragPoint();
		}
		order o = LastQueuePoint();
		if (o.power != null && o.power != a)
		{
			// An order holds one ability. A second one gets a new order at the same spot, with
			// zero seconds.
			AddOrder(o.position, 0f, true, false);
			o = LastQueuePoint();
		}
		o.power = a;
		o.abilityBufferTimer = a.bufferTilNextAbility;
		a.queued = true;
		a.was_auto = a.fMode == ability.FiringMode.Auto;
		int idx = PowerIndex(a);
		if (idx >= 0)
		{
			// The cooldown starts as soon as the ability is planned; Unqueue takes it back.
			cooldowns[idx] = Mathf.Max(cooldowns[idx], a.totalCooldown);
		}
		if (!a.canUseAbilityAfterward)
		{
			usedAbility = true;
		}
		totalBufferTimer = a.bufferTilNextAbility;
		abilityBufferTimer = a.bufferTilNextAbility;
		if (a.PreventMoveAfter())
		{
			// An ability that prevents moving afterwards uses up the rest of the budget.
			spendingLeft = 0f;
		}
		if (aimingPower == a)
		{
			aimingPower = null;
		}
		// The blip of the last point shows the ability, if that point has a blip.
		orderBlip ob = BlipAt(queuePoints);
		if (ob != null)
		{
			ob.SetAbility(a);
		}
	}

	/// <summary>
	/// Plans power index at pos from the current point, as the AI does; overrideCooldown queues
	/// it even while it cools down.
	/// </summary>
	public void UseAbilityPlan(int index, Vector2 pos, ability.FiringMode mode, bool overrideCooldown = false)
	{
		if (powers[index] == null)
		{
			return;
		}
		ability a = powers[index];
		// A cooling-down power is skipped unless overrideCooldown is set. An empty slot is always
		// skipped.
		if (!overrideCooldown && cooldowns[index] > 0)
		{
			return;
		}
		a.AttemptSetFiringMode(mode);
		a.clickPos = pos;
		a.relativeClickPos = pos - GetCurrentDragPoint();
		aimingPower = a;
		a.FinishAiming();
	}

	public void StayPutWithAutoAbility(int index)
	{
		// Queues the auto ability where the unit stands and uses up its budget, so it stays put.
		UseAbilityPlan(index, truePos, ability.FiringMode.Auto);
		spendingLeft = 0f;
	}

	public void StartAbilityEffect(ability a)
	{
		Flash(1);
	}

	public void StartNewAbility(ability a)
	{
		// Ignored while another ability is running.
		if (usingPower != null)
		{
			return;
		}
		usingPower = a;
		a.active = true;
		a.StartAbilityParent(a.fMode == ability.FiringMode.Auto);
	}

	/// <summary>
	/// A manual ability starts at once; an auto one keeps watch while the unit walks on.
	/// </summary>
	void StartOrWatch(ability a)
	{
		// Only one auto ability is watched at a time; a later one replaces one not yet started.
		if (a.fMode == ability.FiringMode.Auto)
		{
			autoWatch = a;
			return;
		}
		StartNewAbility(a);
	}

	/// <summary>
	/// The watching auto ability starts, tracking the enemy, once one is in its cone.
	/// </summary>
	void AutoWatchUpdate()
	{
		// Waits while another ability runs. The watch is cleared before the ability starts.
		if (autoWatch == null || usingPower != null)
		{
			return;
		}
		unit target = autoWatch.FindForAutoMode();
		if (target == null)
		{
			return;
		}
		ability a = autoWatch;
		autoWatch = null;
		a.tracking = target;
		StartNewAbility(a);
	}

	public void UseAbilityAct(ability a)
	{
		StartNewAbility(a);
	}

	/// <summary>
	/// Ends the ability in use. An ability that forbids moving after it stops the unit for the
	/// rest of the turn.
	/// </summary>
	public void FinishActAbility(bool resetDrawer = true)
	{
		ability a = usingPower;
		if (a == null)
		{
			return;
		}
		usingPower = null;
		a.active = false;
		a.currentlyPreventingMove = false;
		a.FinishActing();
		// Movement stops for the rest of the turn unless the ability sets overrideNoMove.
		if (a.PreventMoveAfter() && !a.overrideNoMove)
		{
			moving = false;
		}
		drawer.crouched = false;
		if (resetDrawer)
		{
			drawer.dontSetWeapon = false;
			if (!mob && drawer.wep != null)
			{
				drawer.ResetWeapon();
			}
		}
	}

	public void CancelAbility()
	{
		// Stops the ability itself, then runs the normal finish.
		if (usingPower != null)
		{
			usingPower.Stop();
			FinishActAbility();
		}
	}

	public void StopActing()
	{
		FinishActAbility(false);
		moving = false;
		// Putting currentPoint past the last order makes MoveUpdate give up the walk.
		currentPoint = queuePoints + 1;
	}
	#endregion

	#region phases
	/// <summary>
	/// A new turn: the unit plans from where it stands, with its whole budget; cooldowns, stuns,
	/// stealth and statuses count down.
	/// </summary>
	public void PlanningPhase()
	{
		// The new home, queue[0], is where the unit stands now, so next turn starts where this one
		// ended.
		if (!started)
		{
			return;
		}
		moving = false;
		currentPoint = 0;
		pathed = false;
		waitingForPathfind = false;
		kill_blips = false;
		kickedThisTurn.Clear();
		overrideToDodge = false;
		CancelAim();
		overrideTotalSpending = -1f;
		ResetMoveSpeed();

		for (int i = 1; i <= queuePoints; i++)
		{
			queue[i] = null;
		}
		queuePoints = 0;
		queue[0] = new order(truePos, null, 0f);
		timeIntoTurn = 0f;
		usedAbility = false;
		abilityBufferTimer = 0f;
		reset = 2;
		blips.Clear();

		for (int i = 0; i < powers.Length; i++)
		{
			// Cooldowns count down first, and the snapshot for Unqueue is taken after.
			if (cooldowns[i] > 0)
			{
				cooldowns[i]--;
			}
			if (powers[i] != null)
			{
				powers[i].queued = false;
				powers[i].NewTurn();
			}
		}
		cooldownsAtTurnStart = (int[])cooldowns.Clone();
		List<battleEquipable> keys = new List<battleEquipable>(equipmentCooldowns.Keys);
		foreach (battleEquipable be in keys)
		{
			equipmentCooldowns[be] = Mathf.Max(0, equipmentCooldowns[be] - 1);
		}

		// See stunTurnUnderway: only a turn that began stunned counts.
		if (stunTurnUnderway && stun_turns > 0)
		{
			stun_turns--;
		}
		stunTurnUnderway = false;
		status.stunned = stun_turns > 0;
		status.NewTurn();
		// Example: 2 turns to unstealth ends stealth at the second planning phase.
		if (turnsToUnstealth > 0)
		{
			turnsToUnstealth--;
			if (turnsToUnstealth == 0)
			{
				Unstealth();
			}
		}

		foreach (statusCondition sc in new List<statusCondition>(statuses))
		{
			sc.StartPlanningPhase();
		}
		foreach (battleEquipable be in Equipment())
		{
			be.PlanningPhase();
		}
		if (behavior != null)
		{
			behavior.StartPlanningPhase();
		}

		// A stunned unit plans with no budget.
		spendingLeft = Stunned() ? 0f : TotalSpending();
		queue[0].spendingLeft = spendingLeft;
	}

	/// <summary>
	/// Start of the acting phase: the unit goes back to where the turn began and sets off along
	/// its orders.
	/// </summary>
	public void Commence()
	{
		if (Dead() || !started)
		{
			return;
		}
		CancelAim();
		StopDrag();
		// During planning truePos showed the path's end; the walk starts from home.
		truePos = GetHome();
		prevPos = truePos;
		currentPoint = 1;
		actTime = 0f;
		foreach (statusCondition sc in new List<statusCondition>(statuses))
		{
			sc.StartActingPhase();
		}
		moving = queuePoints > 0;
		kickedThisTurn.Clear();
		// Marks whether this turn is spent stunned; PlanningPhase counts stun_turns down only for
		// such turns.
		stunTurnUnderway = stun_turns > 0;
		autoWatch = null;
		// An ability queued at home starts at once, or keeps watch if it is auto.
		if (queue[0].power != null)
		{
			StartOrWatch(queue[0].power);
		}
		foreach (battleEquipable be in Equipment())
		{
			be.ActingPhase();
		}
		if (behavior != null)
		{
			behavior.StartActingPhase();
		}
		PlaceTransform();
	}

	/// <summary>
	/// The acting phase is over: the ability still in use ends and what it left behind goes.
	/// </summary>
	public void EndAct()
	{
		if (usingPower != null)
		{
			// The ability still running is told that acting ended, then finished normally.
			usingPower.EndAct();
			FinishActAbility();
		}
		foreach (GameObject g in destroy_on_reset)
		{
			if (g != null)
			{
				Destroy(g);
			}
		}
		destroy_on_reset.Clear();
		moving = false;
		autoWatch = null;
	}

	public bool StillMoving()
	{
		// A dead or inactive unit never holds up the phase.
		if (Dead() || !gameObject.activeSelf)
		{
			return false;
		}
		return moving || usingPower != null || status.BeingMovedByStatus();
	}

	public void DoStillMovingReport(bool forceEnd)
	{
		Debug.Log("UNIT " + name + " still moving: moving " + moving + ", point " + currentPoint + "/" + queuePoints + ", ability " + (usingPower != null ? usingPower.name : "none") + ", knocked " + status.BeingMovedByStatus());
		// forceEnd also ends the walk, the ability and any knockback.
		if (forceEnd)
		{
			StopActing();
			status.StopKnocks();
		}
	}
	#endregion

	#region updates
	void Update()
	{
		// Every frame, whatever the state, so clicks are also seen outside planning.
		mouseClick = !preventMouseClick && FInput.GetMouseButtonDown(0);
		if (reset > 0)
		{
			reset--;
		}
		// Aiming and dragging are handled only while planning and outside cutscenes and menus.
		if (manager.GetCurrentState() != 0 || Dead() || fgm.CutsceneOrMenu())
		{
			return;
		}
		if (aimingPower != null)
		{
			aimingPower.AimUpdateParent();
		}
		if (dragging)
		{
			DragUpdate();
		}
	}

	public void UpdateCallFromManager()
	{
		if (Dead())
		{
			return;
		}
		// State 1 is acting. Any other state, including 2, 3 and 4, runs the planning update.
		if (manager.GetCurrentState() == 1)
		{
			ActUpdate();
		}
		else
		{
			PlanUpdate();
		}
	}

	void PlanUpdate()
	{
		// The status planning update pauses while the unit or its group is dragged.
		if (!dragging && drawer != null && !drawer.groupDragging)
		{
			status.PlanUpdate();
		}
		for (int i = 0; i < powers.Length; i++)
		{
			if (powers[i] != null)
			{
				powers[i].PassivePlanningUpdate();
				powers[i].ReticleUpdate();
			}
		}
		foreach (statusCondition sc in new List<statusCondition>(statuses))
		{
			sc.DoPlanUpdate();
		}
		if (currentAI != null && !currentAI.passive)
		{
			currentAI.PlanUpdate();
		}
	}

	void ActUpdate()
	{
		// The scaled fixed step drives every timer and movement while acting.
		float delta = fdt();
		prevPos = truePos;
		status.stunned = stun_turns > 0;
		actTime += delta;
		if (smokeTimer > 0f)
		{
			smokeTimer -= delta;
		}

		if (drawer != null && drawer.drawBody != null)
		{
			status.StatusUpdate();
		}
		foreach (statusCondition sc in new List<statusCondition>(statuses))
		{
			sc.DoActUpdate();
		}
		if (behavior != null)
		{
			behavior.ActUpdate();
		}
		if (currentAI != null && !currentAI.Prevented())
		{
			currentAI.ActUpdate();
		}

		// Runs before the running ability's update, so an auto ability started here gets its first
		// update in the same step.
		AutoWatchUpdate();
		if (usingPower != null)
		{
			usingPower.ActUpdateParent();
		}
		for (int i = 0; i < powers.Length; i++)
		{
			if (powers[i] != null && powers[i] != usingPower)
			{
				powers[i].PassiveUpdate();
			}
		}

		// Moving comes after the abilities, and kicking after the move, so kicks use this step's
		// position.
		MoveUpdate(delta);
		KickUpdate();

		if (StillMoving())
		{
			someoneMoving = true;
		}
	}

	/// <summary>
	/// Walks toward the current order at moveSpeed. Reaching it starts the ability queued there;
	/// a point at the same spot as the one before is a wait until its planned time.
	/// </summary>
	void MoveUpdate(float delta)
	{
		if (!moving)
		{
			return;
		}
		// The walk ends once every order is reached.
		if (currentPoint > queuePoints)
		{
			moving = false;
			ShowcaseMoveLogger.UnitStopReport(this);
			return;
		}
		// Blocked steps do not advance the orders, and time spent blocked still counts toward
		// waits.
		if (!status.CanMove() || (usingPower != null && !usingPower.CanMoveDuring()))
		{
			return;
		}
		order target = queue[currentPoint];
		Vector2 to = target.position - truePos;
		float step = moveSpeed * delta;
		// Example: moveSpeed 40 with a 0.02 step moves 0.8 per step.
		if (to.magnitude > step)
		{
			truePos += to.normalized * step;
			walkingDirection = to.normalized;
			Face(to);
			return;
		}
		// The unit is already on the spot and the order repeats the previous position, so it waits
		// until actTime reaches the planned time.
		if (to.magnitude <= 0f && queue[currentPoint - 1].position == target.position && actTime < target.estimatedSeconds)
		{
			return;
		}
		// A point with an ability is not passed while another ability runs: the unit holds on it.
		if (target.power != null && usingPower != null)
		{
			truePos = target.position;
			return;
		}
		truePos = target.position;
		if (to.magnitude > 0f)
		{
			walkingDirection = to.normalized;
			Face(to);
		}
		currentPoint++;
		if (target.power != null)
		{
			StartOrWatch(target.power);
		}
		// The walk also ends here unless the running ability lets the unit move during it.
		if (currentPoint > queuePoints && (usingPower == null || !usingPower.CanMoveDuring()))
		{
			moving = false;
			ShowcaseMoveLogger.UnitStopReport(this);
		}
	}

	/// <summary>
	/// A walking unit kicks the enemies it runs into, once each a turn; an ability that overrides
	/// the kick answers instead.
	/// </summary>
	void KickUpdate()
	{
		if (mob)
		{
			return;
		}
		// Walking means moving and having actually changed position this step.
		bool walking = moving && truePos != prevPos;
		// With an ability running, the unit kicks only if that ability allows kicking during it. A
		// running ability counts even when the unit stands still.
		if (usingPower != null && !usingPower.canKickDuring)
		{
			return;
		}
		if (usingPower == null && !walking)
		{
			return;
		}
		float range = KICK_RANGE;
		if (usingPower != null && usingPower.overrideKick && usingPower.overrideKickRange >= 0f)
		{
			range = usingPower.overrideKickRange;
		}
		for (int i = 0; i < manager.numUnits; i++)
		{
			unit u = manager.allUnits[i];
			if (u == null || kickedThisTurn.Contains(u) || !CanAttack(u) || !u.gameObject.activeSelf || !u.VisibleToTeam(team))
			{
				continue;
			}
			// Only enemies that are alive, active, seen by this team, not yet kicked this turn and
			// within range are kicked.
			if ((u.truePos - truePos).magnitude > range)
			{
				continue;
			}
			kickedThisTurn.Add(u);
			// An ability that overrides the kick handles it. Any other running ability marks the
			// enemy as kicked without kicking it.
			if (usingPower != null && usingPower.overrideKick)
			{
				usingPower.DoOverrideKick(u, walkingDirection);
			}
			else if (usingPower == null)
			{
				kick.DoKick(this, u, walkingDirection);
			}
		}
	}

	public void DoLateUpdate()
	{
		// Called by the manager after the updates, so the transform shows the step's final
		// truePos.
		PlaceTransform();
	}
	#endregion

	#region serialization
	public SerializedEntity ToSerializedEntity()
	{
		SerializedUnit se = new SerializedUnit();
		se.position = truePos;
		se.spawn = new UnitToSpawn(this);
		// Only truePos and the spawn description are set here; ReadWrite records the rest.
		ReadWrite(se, true);
		return se;
	}

	public bool ReadFromSerializedEntity(SerializedEntity se)
	{
		// The reader must be a QuickSerializedEntity, or the cast throws.
		ReadWrite((QuickSerializedEntity)se, false);
		prevPos = truePos;
		PlaceTransform();
		return true;
	}

	/// <summary>
	/// The same calls write and read; each value type counts its own slots.
	/// </summary>
	void ReadWrite(QuickSerializedEntity se, bool write)
	{
		// Floats, ints, Vector2s and bools each count their own slots. Adding a value shifts every
		// later slot of its type, so the writer and the reader must change together.
		int f = 0, n = 0, v = 0, b = 0;
		truePos = se.Vector2(v++, write, truePos);
		team = se.Int(n++, write, team);
		health = se.Int(n++, write, health);
		totalHealth = se.Int(n++, write, totalHealth);
		stun_turns = se.Int(n++, write, stun_turns);
		turnsToUnstealth = se.Int(n++, write, turnsToUnstealth);
		elevation = se.Int(n++, write, elevation);
		stealthed = se.Bool(b++, write, stealthed);
		facingUp = se.Bool(b++, write, facingUp);
		facingLeft = se.Bool(b++, write, facingLeft);
		dead = se.Bool(b++, write, dead);
		usedAbility = se.Bool(b++, write, usedAbility);
		spendingLeft = se.Float(f++, write, spendingLeft);
		moveSpeed = se.Float(f++, write, moveSpeed);
		timeIntoTurn = se.Float(f++, write, timeIntoTurn);
		overrideTotalSpending = se.Float(f++, write, overrideTotalSpending);
		status.stunned = stun_turns > 0;
		// The number of cooldown slots comes from powers.Length, so reading needs the same powers
		// the writer had.
		for (int i = 0; i < cooldowns.Length; i++)
		{
			cooldowns[i] = se.Int(n++, write, cooldowns[i]);
		}

		// Read before the loop, which then rebuilds that many orders plus home.
		queuePoints = se.Int(n++, write, queuePoints);
		if (!write)
		{
			// Every power is unmarked first; each one found in the read orders is marked queued
			// again below.
			foreach (ability p in powers)
			{
				if (p != null)
				{
					p.queued = false;
				}
			}
		}
		for (int k = 0; k <= queuePoints; k++)
		{
			order o = write ? queue[k] : new order();
			Vector2 pos = se.Vector2(v++, write, o.position);
			float seconds = se.Float(f++, write, o.estimatedSeconds);
			// -1 means the order has no ability. A power index always takes a slot, so the reader
			// knows whether ability slots follow.
			int pw = se.Int(n++, write, o.power != null ? PowerIndex(o.power) : -1);
			ability a = pw >= 0 ? powers[pw] : null;
			// The ability's click positions, mode and relative flag are stored with each order
			// that holds it.
			if (a != null)
			{
				a.clickPos = se.Vector2(v++, write, a.clickPos);
				a.relativeClickPos = se.Vector2(v++, write, a.relativeClickPos);
				a.fMode = (ability.FiringMode)se.Int(n++, write, (int)a.fMode);
				a.isRelative = se.Bool(b++, write, a.isRelative);
			}
			if (!write)
			{
				if (a != null)
				{
					a.queued = true;
				}
				// A read order is rebuilt from its position, ability and planned time only.
				queue[k] = new order(pos, a, seconds);
			}
		}
	}
	#endregion
}
