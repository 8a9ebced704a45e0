/*
 * Builds and animates a layered sprite figure for a unit: a drawBody transform holds legs, body
 * (with skin as its child), head, hair, weapon and an accessory holder, and a shadow sits beside
 * it. Awake finds the unit and creates the empty parts through GenerateParts. Generate later fills
 * them from the unit's visual man, or swaps in a mob drawer prefab when the man has a mob name.
 * Each FixedUpdate either steps a scripted HumanAnimation or picks a standing or moving state,
 * refreshes sprites, offsets head, hair and weapon, and sets opacity from concealment and team
 * visibility. LateUpdate then places the legs and drawBody, and Fire overrides the torso and bow
 * sprites for a short window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class unitDrawer : MonoBehaviour
{

	/// <summary>
	/// True when the figure is drawn through a mobDrawer; DoStart copies it from the unit, and
	/// Generate forces it on when the man's mob name is longer than one character.
	/// </summary>
	public bool mob;
	/// <summary>
	/// Owning unit, looked up on this object first and then on the parent.
	/// </summary>
	public unit self;
	public int team;
	public GameObject skin;
	public GameObject body;
	public GameObject hair;
	public GameObject head;
	public GameObject wep;
	public GameObject shield;
	public GameObject shadow;
	/// <summary>
	/// Parent for objects spawned by EquipCheck; created in GenerateParts and toggled by
	/// SetOpacity, so SetOpacity needs GenerateParts to have run first.
	/// </summary>
	private GameObject accessory_holder;
	/// <summary>
	/// Assigned only inside GenerateFadedSprites, which returns at once while DISABLE_FADED_SPRITES
	/// is true; in that case it stays null and SetDisplacement's null check skips it.
	/// </summary>
	private SpriteRenderer headFadedSprite;

	public SpriteRenderer bodySprite;
	public SpriteRenderer skinSprite;
	public SpriteRenderer legs;

	public static readonly float IDLE_ANIMTIMER_DOWN = 0.6f;
	/// <summary>
	/// Period that FixedUpdate adds back to idleTimer whenever it runs out, keeping it within 0 to
	/// 1.2 seconds.
	/// </summary>
	public static readonly float IDLE_ANIMTIMER_TOTAL = 1.2f;

	/// <summary>
	/// Largest distance the drifted body position may lag behind the unit's true position, enforced
	/// in DriftUpdate.
	/// </summary>
	private static readonly float MAX_BODY_DRIFT = 3f;
	/// <summary>
	/// Rate per second at which DriftUpdate pulls the drifted body back toward the true position.
	/// </summary>
	private static readonly float BODY_DRIFT_CORRECT = 6f;
	private static readonly bool ANGLE_LEGS = true;
	/// <summary>
	/// Has no initializer, so it is false; SetDisplacement then leaves head_x at 0.
	/// </summary>
	private static readonly bool ANGLE_HEAD;
	private static bool DISABLE_FADED_SPRITES = true;
	public static readonly bool OUTLINE_SPRITES = false;

	/// <summary>
	/// Shadow offset from the drawer's origin; GenerateParts places the shadow at this offset plus
	/// (0, -1, 0.1).
	/// </summary>
	private Vector2 displace = new Vector2 (0, 7);
	public float animScale = 1f;
	public Transform drawBody;
	public float drawBodyHeight = 7;
	bool generated;

	/// <summary>
	/// 0 and 1 are standing facing down and up, 2 and 3 are moving facing down and up; set by
	/// GetState.
	/// </summary>
	public int currentState;
	int currentFrame;
	public float runFrameTime = 0.3f;
	float timer;
	float hitFlash = 0.2f;
	int fireFrame = -1;
	float flickerTimer;

	/// <summary>
	/// True position stored at the end of each LateUpdate; GetState compares against it to tell
	/// whether the unit moved.
	/// </summary>
	Vector2 prevPos = Vector2.zero;
	Vector2 bodyTruePos = Vector2.zero;
	Vector2 bodyVelocity = Vector2.zero;

	float arrowHitTimer;

	public mobDrawer mobDraw;

	public float baseRunFrameTime;

	/// <summary>
	/// Current opacity, stepped toward each requested target by SetOpacity.
	/// </summary>
	float op = 1;
	bool stealthed;
	public static float idleAnimTimer;
	/// <summary>
	/// Has no initializer, so it is false; BodyDisplace then returns zero, DriftUpdate returns at
	/// once and LateUpdate zeroes the body offset.
	/// </summary>
	public static readonly bool BODY_DRIFT;
	private static readonly float BODY_DRIFT_ACC;

	float idleTimer;
	float idleMaxTimer;
	float kidm;
	int flashes;
	int prevState;
	public bool beingKnocked;
	public bool stopDisplacing;
	public bool crouched;

	int fireDirection;
	float fireTimer;
	public bool dontSetWeapon;

	public HumanAnimation currentAnimation;
	public float currentAnimationTimer;
	HumanAnimation prevAnimation;
	man prevMan;
	public bool stayOnCurrentAnimation;

	public string shadowString = "shadow";

	Transform HideOnInvisible;
	public bool groupDragging;

	float prevStretch;
	float head_x;
	float leg_x;
	/// <summary>
	/// Visible decrements this before acting, so with a start of 100 only the first 99 calls change
	/// the scale.
	/// </summary>
	int jjj = 100;

	/// <summary>
	/// Objects spawned by the last EquipCheck; each call destroys them before making new ones.
	/// </summary>
	List<GameObject> equipment = new List<GameObject>();

	public man selfMan {
		get {
			return self.VisualMan ();
		}
	}

	/// <summary>
	/// OUTLINE_SPRITES is false, so the result follows OutlineUnitDrawers.Active().
	/// </summary>
	public static bool MustOutlineSprites ()
	{
		return OUTLINE_SPRITES || OutlineUnitDrawers.Active ();
	}

	/// <summary>
	/// Finds the unit before GenerateParts because GenerateParts hands self to any outline
	/// components it adds.
	/// </summary>
	public void Awake ()
	{
		HideOnInvisible = new GameObject ("HideOnInvisible").transform;
		HideOnInvisible.transform.parent = transform;
		HideOnInvisible.transform.localPosition = Vector3.zero;


		self = GetComponent<unit> ();
		if (self == null && transform.parent != null) {
			self = transform.parent.GetComponent<unit> ();
		}
		GenerateParts ();
	}

	/// <summary>
	/// Resets the per-spawn state and snaps opacity to 0 with instant set; SetOpacity relies on
	/// HideOnInvisible and accessory_holder, so Awake must have run before this.
	/// </summary>
	public void DoStart ()
	{
		flashes = -2;
		self = GetComponent<unit> ();
		if (self == null && transform.parent != null) {
			self = transform.parent.GetComponent<unit> ();
		}
		stopDisplacing = false;
		animScale = 1f;
		prevPos = transform.position;
		if (self != null) {
			team = self.team;
		}
		mob = self.mob;
		idleMaxTimer = 0.5f;
		arrowHitTimer = 0f;
		flickerTimer = 0;
		op = 1;
		SetOpacity (0, true);
		idleTimer = idleMaxTimer;
		if (self != null) {
			bodyTruePos = self.truePos;
		}
	}

	/// <summary>
	/// Coroutine that waits a frame and then steps opacity toward 1, repeating until op reaches 1;
	/// each SetOpacity(1) call raises op by at most twice manager.vdt().
	/// </summary>
	public IEnumerator FadeIn ()
	{
		while (op < 1f) {
			yield return true;
			SetOpacity (1);
			SetOpacity (1);
		}
	}

	/// <summary>
	/// Passes the flash request to fgm.inst for the whole drawBody with a 0.07 argument and the
	/// given count; nothing happens without a drawBody or while this object is inactive in the
	/// hierarchy.
	/// </summary>
	public void HitFlash (int num)
	{
		if (drawBody==null) {
			return;
		}
		if (gameObject.activeInHierarchy) {
			fgm.inst.FlashActive (drawBody.gameObject, 0.07f, num);
		}
	}

	public void StopFlashing ()
	{
		flashes = 0;
	}

	void FlashUpdate ()
	{

	}

	/// <summary>
	/// Non-mob units always get visible legs. Mobs with a visual man get their legs disabled and
	/// made fully transparent.
	/// </summary>
	void FixMobStuff ()
	{
		if (self != null && !self.mob) {
			legs.enabled = true;
			return;
		}

		if (selfMan == null) {
			return;
		}
		if (legs != null) {
			legs.enabled = false;
			tools.SetAlpha (legs, 0);
		}
	}

	bool IdleCrouch ()
	{
		return false;
	}

	/// <summary>
	/// Offset of the drifted body from the true position, rounded to whole units; zero when drift
	/// is off or there is no unit.
	/// </summary>
	Vector3 BodyDisplace ()
	{
		if (!BODY_DRIFT || self == null) {
			return Vector2.zero;
		}
		return tools.RoundVector (bodyTruePos - self.truePos, 0);
	}

	bool UsingPower ()
	{
		if (self == null) {
			return false;
		}
		return self.usingPower != null;
	}

	/// <summary>
	/// Plays a scripted animation by elapsed fixed time, restarting the timer whenever a different
	/// animation is assigned.
	/// </summary>
	void DoAnimationUpdate ()
	{
		if (currentAnimation != prevAnimation) {
			prevAnimation = currentAnimation;
			currentAnimationTimer = 0;
		}

		int frame = currentAnimation.GetFrameIndex (currentAnimationTimer);
		// A -1 index ends the animation unless stay_indefinitely, stayOnCurrentAnimation or an
		// active power keeps it; while kept, no frame is applied, so the last pose remains and the
		// timer keeps running.
		if (frame == -1) {
			if (!currentAnimation.data.stay_indefinitely && !stayOnCurrentAnimation && !UsingPower ()) {
				currentAnimation = null;
				return;
			}
		} else {
			HumanAnimation.Frame data = currentAnimation.data.frames [frame];
			SetToAnimFrame (data);
		}

		currentAnimationTimer += Time.fixedDeltaTime;
	}

	/// <summary>
	/// Copies a frame's local positions and rotations onto the six parts; the legs sprite is
	/// replaced only when the frame supplies one.
	/// </summary>
	void SetToAnimFrame (HumanAnimation.Frame frame)
	{
		body.transform.localPosition = frame.body_pos;
		skin.transform.localPosition = frame.skin_pos;
		head.transform.localPosition = frame.head_pos;
		hair.transform.localPosition = frame.hair_pos;
		wep.transform.localPosition = frame.wep_pos;
		legs.transform.localPosition = frame.legs_pos;
		if (frame.legs_sprite != null) {
			legs.sprite = frame.legs_sprite;
		}

		body.transform.localRotation = frame.body_rot;
		skin.transform.localRotation = frame.skin_rot;
		head.transform.localRotation = frame.head_rot;
		hair.transform.localRotation = frame.hair_rot;
		wep.transform.localRotation = frame.wep_rot;
		legs.transform.localRotation = frame.legs_rot;
	}

	/// <summary>
	/// Restores the base layout from frame 0 of the "regular" animation after a scripted animation
	/// ends.
	/// </summary>
	void ResetToRegularAnim ()
	{
		HumanAnimation anim = HumanAnimation.GetAnimation ("regular");
		SetToAnimFrame (anim.data.frames [0]);
	}

	/// <summary>
	/// Recomputed every tick from the unit's speed; with a floating-point moveSpeed of 10 this
	/// gives 4 / 20 = 0.2 seconds per run frame, and 6 gives 0.25.
	/// </summary>
	private void RefreshRunFrameTime ()
	{
		if (self == null) {
			return;
		}
		runFrameTime = 4 / (10 + self.moveSpeed);
	}

	void FixedUpdate ()
	{
		RefreshRunFrameTime ();
		// A scripted animation takes the whole tick, skipping state, opacity and fire handling.
		if (currentAnimation != null) {
			DoAnimationUpdate ();
			return;
		} else {
			// The first tick after an animation ends snaps every part back to the regular pose.
			if (prevAnimation != null) {
				prevAnimation = null;
				ResetToRegularAnim ();
			}
		}

		stayOnCurrentAnimation = false;


		idleTimer -= Time.fixedDeltaTime;
		if (idleTimer <= 0) {
			idleTimer += IDLE_ANIMTIMER_TOTAL;
		}


		FixMobStuff ();


		if (self == null) {
			self = GetComponent<unit> ();
		}

		// Nothing below can be drawn without a visual man.
		if (self == null || self.VisualMan () == null) {
			return;
		}
		// A static unit's shadow sits one unit below drawBody. Otherwise it is hidden when the
		// unit asks for no shadow, or placed at the base offset plus body drift and ground height
		// with z 2 to keep it behind.
		if (self!=null && self.status!=null && shadow!=null) {
			if (self.status.keepStatic) {
				shadow.transform.localPosition = drawBody.transform.localPosition + new Vector3 (0, -1, 0.001f);
			} else {
				if (self.DontDrawShadow ()) {
					this.shadow.gameObject.SetActive (false);
				} else {
					this.shadow.SetActive(true);
					shadow.transform.localPosition = (Vector3)displace + BodyDisplace ()+new Vector3(0,self.GroundHeight(),2);
				}
			}
		}
		// For mobs, and for units whose visibleOverride is false, the state and sprite work below
		// is skipped; the drawer only makes sure parts exist and moves opacity toward 0.
		if (mob || !self.visibleOverride) {
			if (!generated && self != null) {
				Generate ();
			}
			SetOpacity (0);
			FlashUpdate ();
			return;
		}

		GetState ();

		// When the unit's visual man changes, the cached torsos are dropped and Generate runs
		// again so job, hair and skin follow the new man.
		man currentMan = self.VisualMan ();
		if (prevMan != null && prevMan != currentMan) {
			generated = false;
			torsos = null;
			Generate ();
		}
		prevMan = currentMan;




		// fireFrame starts at -1; Fire sets it to 0, and this whole block is skipped while the
		// fire frame shows, until fireTimer runs out.
		if (fireFrame == -1) {
			if (!generated && self != null) {
				Generate ();
			}
			if (legs == null) {
				return;
			}

			// Counts down the one second set by ArrowHit, restarting flickerTimer at 0.14 each
			// time it runs out.
			if (arrowHitTimer > 0) {
				arrowHitTimer -= unit.fdt ();
				flickerTimer -= unit.fdt ();
				if (flickerTimer <= 0) {
					flickerTimer = 0.14f;
				}
			} else if (self != null && self.recovering) {
			} else if (self != null && self.willRecover) {
			}
			IdleUpdate ();

			// bodySprite is set only by Generate's human path; without it no per-state sprites can
			// be chosen.
			if (bodySprite == null) {
				return;
			}

			// Standing states reset currentFrame to 0. Moving states advance it through 0, 1, 2,
			// 3, 0 each time the timer runs out; with runFrameTime 0.2 and animScale 1 the frame
			// changes every 0.2 seconds.
			switch (currentState) {
			case 0:
				{
					bodySprite.sprite = FetchArmorSprite (0);
					skinSprite.sprite = FetchSkinSprite (0);
					currentFrame = 0;
					break;
				}
			case 1:
				{
					bodySprite.sprite = FetchArmorSprite (1);
					skinSprite.sprite = FetchSkinSprite (1);
					currentFrame = 0;
					break;
				}
			case 2:
				{
					// animScale speeds the cycle; at 2 each frame lasts half of runFrameTime.
					timer -= unit.fdt () * animScale;
					if (timer < 0) {
						currentFrame++;
						if (currentFrame > 3) {
							currentFrame = 0;
						}
						bodySprite.sprite = FetchArmorSprite (2 + currentFrame);
						skinSprite.sprite = FetchSkinSprite (2 + currentFrame);
						timer = runFrameTime;
					}
					// On entering a moving state the sprites are refreshed at once instead of
					// waiting for the timer.
					if (prevState != currentState) {
						bodySprite.sprite = FetchArmorSprite (2 + currentFrame);
						skinSprite.sprite = FetchSkinSprite (2 + currentFrame);
					}


					break;
				}
			case 3:
				{

					timer -= unit.fdt () * animScale;
					if (timer < 0) {
						currentFrame++;
						if (currentFrame > 3) {
							currentFrame = 0;
						}
						bodySprite.sprite = FetchArmorSprite (6 + currentFrame);
						skinSprite.sprite = FetchSkinSprite (6 + currentFrame);
						timer = runFrameTime;
					}
					if (prevState != currentState) {
						bodySprite.sprite = FetchArmorSprite (2 + currentFrame);
						skinSprite.sprite = FetchSkinSprite (2 + currentFrame);
					}
					break;
				}
			}
			prevState = currentState;
			// stopDisplacing lets other code hold the head, hair and weapon offsets where they
			// are.
			if (!stopDisplacing) {
				SetDisplacement ();	
			}

			// The unit counts as seen by the player's side when it is an ally or visible to the
			// player's team.
			bool friendVisible = self.PlayerIsAlly(false) || self.VisibleToTeam(player.Team());
			stealthed = self.Concealed();
			// A concealed unit on the player's team shows fully when the other team (1 minus the
			// player's team) can see it, and otherwise pulses around 0.25 alpha by ±0.1. A
			// concealed enemy pulses when seen by the player's side and is hidden with its tag off
			// otherwise.
			if (stealthed) {
				if (self.team == player.Team ()) {
					if (self.VisibleToTeam (1-player.Team())) {
						SetOpacity (1);
					} else {
						SetOpacity (0.25f + Mathf.Sin (Time.time * 5) * 0.1f);
					}
					if (self.hTag != null) {
						self.hTag.gameObject.SetActive (true);
					}
				} else {
					if (friendVisible) {
						SetOpacity (0.25f + Mathf.Sin (Time.time * 5) * 0.1f);
						if (self.hTag != null) {
							self.hTag.gameObject.SetActive (true);
						}
					} else {
						SetOpacity (0);
						if (self.hTag != null) {
							self.hTag.gameObject.SetActive (false);
						}
					}
				}
			} else  {
				if (groupDragging) {
					SetOpacity (0.25f);
				} else {
					SetOpacity (1f);
					if (self.hTag != null) {
						self.hTag.gameObject.SetActive (true);
					}
				}
			}
			// These run after the branch above, so an unconcealed unit ends with a target of 1,
			// and a unit the player's side cannot see ends with a target of 0 and a hidden tag.
			if (!stealthed) {
				SetOpacity (1);
				if (self != null && self.hTag != null) {
					self.hTag.gameObject.SetActive (true);
				}
			}
			if (!friendVisible) {
				SetOpacity (0);
				if (self.hTag != null) {
					self.hTag.gameObject.SetActive (false);
				}
			}
		}

		// Fire sets fireFrame to 0 and fireTimer to 0.2; the pose is redrawn every tick with
		// unit.dt() subtracted until the timer drops below zero.
		if (fireFrame != -1) {
			fireTimer -= unit.dt ();
			FireFrameUpdate (fireFrame);
			if (fireTimer < 0)
				fireFrame = -1;
		}

		FlashUpdate ();
	}

	void IdleUpdate ()
	{
	}

	/// <summary>
	/// Shows or hides HideOnInvisible and the accessories from the requested value before
	/// MAKE_NOT_VISIBLE can zero it. op then moves by at most twice manager.vdt() per call, or
	/// jumps when instant is set: from 1 toward 0 with vdt 0.02 it becomes 0.96.
	/// </summary>
	public void SetOpacity (float a, bool instant = false)
	{
		HideOnInvisible.gameObject.SetActive (a>0);
		accessory_holder.gameObject.SetActive (a > 0);
		if (self.MAKE_NOT_VISIBLE) {
			a = 0;
		}
		// Once op matches the target, the walk over every child renderer and particle system is
		// skipped.
		if (a == op) {
			return;
		}
		op = tools.FloatMoveTo (op, a, manager.vdt () * 2);
		if (instant) {
			op = a;
		}
		// Renderers named "nofade" or containing "faded" keep their alpha, and those on layer 25
		// get only a fifth of op.
		foreach (SpriteRenderer s in drawBody.GetComponentsInChildren<SpriteRenderer>()) {
			if (s.name == "nofade") {
				continue;
			}
			if (s.name.Contains ("faded")) {
				continue;
			}
			Color c = s.color;
			s.color = new Color (c.r, c.g, c.b, op);
			if (s.gameObject.layer == 25) {
				s.color = new Color (c.r, c.g, c.b, op * 0.2f);
			}
		}
		// The shadow keeps a 0.4 ratio of the body's opacity.
		tools.SetAlpha (shadow.GetComponent<SpriteRenderer> (), 0.4f * op);

		// Particles pause at zero opacity and resume once the figure becomes visible again.
		foreach (ParticleSystem p in drawBody.GetComponentsInChildren<ParticleSystem>()) {
			if (op == 0) {
				p.Pause ();
			} else {
				if (!p.isPlaying) {
					p.Play ();
				}
			}
		}
	}

	/// <summary>
	/// Standing needs no movement, no dragging, no timeline preview for a unit the player commands,
	/// and either no change since the last LateUpdate or a knock-up, so a knocked-up unit still
	/// sliding is drawn standing. Facing up selects the odd state.
	/// </summary>
	public void GetState ()
	{
		if (self == null || self.status == null || player.inst == null) {
			return;
		}
		if (!self.moving && !self.dragging && !(uiTimeline.PREVIEW_TIME >= 0 && self.PlayerIsCommander (false)) && (prevPos == self.truePos || self.status.knockedUp)) {
			if (self.facingUp) {
				currentState = 1;
			} else {
				currentState = 0;
			}
		} else {
			if (self.facingUp) {
				currentState = 3;
			} else {
				currentState = 2;
			}
		}
	}

	/// <summary>
	/// Runs after the tick has moved the unit, so prevPos holds the position GetState compares
	/// against in the next FixedUpdate.
	/// </summary>
	void LateUpdate ()
	{
		if (self == null || self.status == null) {
			return;
		}
		if (currentAnimation == null) {
			DriftUpdate ();
			prevPos = self.truePos;
			Vector2 calculatedBodyPos = bodyTruePos - self.truePos;
			if (!BODY_DRIFT) {
				calculatedBodyPos = Vector2.zero;
			}
			// Crouching raises the legs by one and lowers drawBody by one unit.
			if (crouched || IdleCrouch ()) {
				legs.transform.localPosition = new Vector3 (0, 1, 0.005f);
				drawBody.transform.localPosition = tools.RoundVector (new Vector2 (calculatedBodyPos.x, calculatedBodyPos.y + drawBodyHeight), 0) + new Vector3 (0, -1, 0);
			} else {
				float ax = 0;

				// Moving states shift the legs one unit: +1 when facing left, -1 otherwise.
				if (ANGLE_LEGS && currentState > 1) {
					if (self.facingLeft) {
						ax = 1;
					} else {
						ax = -1;
					}
				}
				leg_x = ax;
				legs.transform.localPosition = new Vector3 (leg_x, 0, 0.005f);
				drawBody.transform.localPosition = tools.RoundVector (new Vector2 (calculatedBodyPos.x, calculatedBodyPos.y + drawBodyHeight) + new Vector2 (head_x, 0), 0);
			}
		} else {
			// During a scripted animation the body stays at its base height and the frames
			// position the parts.
			drawBody.transform.localPosition = tools.RoundVector (new Vector2 (0, drawBodyHeight), 0);
		}
	}

	/// <summary>
	/// Eases a trailing body position: its velocity moves toward the unit's real velocity, it is
	/// pulled back at BODY_DRIFT_CORRECT per second, then clamped so a 5-unit gap becomes 3 in the
	/// same direction.
	/// </summary>
	void DriftUpdate ()
	{
		if (!BODY_DRIFT) {
			return;
		}

		// A zero frame time would divide by zero when deriving velocity.
		if (manager.vdt () <= 0) {
			return;
		}

		Vector2 targetBodyVelocity = (self.truePos - prevPos) / manager.vdt ();
		bodyVelocity = Vector2.MoveTowards (bodyVelocity, targetBodyVelocity, manager.vdt () * BODY_DRIFT_ACC);
		bodyTruePos += bodyVelocity * manager.vdt ();

		bodyTruePos = Vector2.Lerp (bodyTruePos, self.truePos, manager.vdt () * BODY_DRIFT_CORRECT);
		Vector2 between = bodyTruePos - self.truePos;
		if (between.magnitude > MAX_BODY_DRIFT) {
			between = between.normalized * MAX_BODY_DRIFT;
			bodyTruePos = self.truePos + between;
		}
	}

	/// <summary>
	/// Fire directions 0 and 1 (set facing up by Fire) use archer torso frame 6 + i, directions 2
	/// and 3 use 1 + i, and all use bow frame 2 + i; mobs are skipped.
	/// </summary>
	void FireFrameUpdate (int i)
	{
		if (mob) {
			return;
		}
		SetDisplacement ();
		switch (fireDirection) {
		case 0:
			{

				bodySprite.sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 6 + i);
				wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetArcherBow (2 + i);
				break;
			}
		case 1:
			{
				bodySprite.sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 6 + i);
				wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetArcherBow ( 2 + i);
				break;
			}
		case 2:
			{
				bodySprite.sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 1 + i);
				wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetArcherBow ( 2 + i);
				break;
			}
		case 3:
			{
				bodySprite.sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 1 + i);
				wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetArcherBow ( 2 + i);
				break;
			}
		}
	}

	/// <summary>
	/// Mob path: only the weapon moves. Its z is -0.003 facing down and +0.003 facing up, and
	/// moving frames 0 and 2 lift it by one.
	/// </summary>
	public void SetJustWeapon ()
	{
		GetState ();

		switch (currentState) {
		case 0:
			{
				wep.transform.localPosition = new Vector3 (0, 0, -0.003f);
				break;
			}
		case 1:
			{
				wep.transform.localPosition = new Vector3 (0, 0, 0.003f);
				break;
			}
		case 2:
			{
				if (currentFrame == 0 || currentFrame == 2) {
					wep.transform.localPosition = new Vector3 (0, 1, -0.003f);
				} else {
					wep.transform.localPosition = new Vector3 (0, 0, -0.003f);
				}
				break;
			}
		case 3:
			{
				if (currentFrame == 0 || currentFrame == 2) {
					wep.transform.localPosition = new Vector3 (0, 1, 0.003f);
				} else {
					wep.transform.localPosition = new Vector3 (0, 0, 0.003f);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Offsets derive from the man's extraHeight: with extraHeight 2, head and body "down"
	/// positions are 1 and L2 is 0. Moving frames 0 and 2 put the body at 0 and the head at 1,
	/// frames 1 and 3 put the body at -1 and the head at 0, giving a bob.
	/// </summary>
	public void SetDisplacement ()
	{
		int normalHeadPosition = -1;
		int downHeadPosition = normalHeadPosition + selfMan.extraHeight;
		int BodyNormalPosition = -1;
		int BodyDownPosition = BodyNormalPosition + selfMan.extraHeight;
		int L1 = -2;
		int L2 = L1 + selfMan.extraHeight;
		// Mobs stop after the weapon, but extraHeight is read above, so selfMan must exist.
		if (mob) {
			SetJustWeapon ();
			return;
		}

		float val = 0;
		if (ANGLE_HEAD && currentState > 1) {
			if (self.facingLeft) {
				val = -1;
			} else {
				val = 1;
			}
		}

		float add_val = 0;
		head_x = val;
		if (head_x != 0) {
			add_val = -1;
		}

		// The z signs flip between facing down and up, so head and weapon swap between in front of
		// and behind the hair and body.
		switch (currentState) {
		case 0:
			{
				hair.transform.localPosition = new Vector3 (head_x, (float)downHeadPosition, 0.002f);
				head.transform.localPosition = new Vector3 (head_x, (float)downHeadPosition, -0.001f);
				wep.transform.localPosition = new Vector3 (0, normalHeadPosition + 1, -0.003f);
				break;
			}
		case 1:
			{
				hair.transform.localPosition = new Vector3 (head_x, (float)downHeadPosition, -0.002f);
				head.transform.localPosition = new Vector3 (head_x, (float)downHeadPosition, 0.001f);
				wep.transform.localPosition = new Vector3 (0, normalHeadPosition + 1, 0.003f);
				break;
			}
		case 2:
			{
				idleTimer = kidm;
				if (currentFrame == 0 || currentFrame == 2) {
					hair.transform.localPosition = new Vector3 (head_x, (float)BodyDownPosition, 0.002f);
					head.transform.localPosition = new Vector3 (head_x, (float)BodyDownPosition, -0.001f);
					wep.transform.localPosition = new Vector3 (0, BodyNormalPosition + 1, -0.003f);
				} else {
					hair.transform.localPosition = new Vector3 (head_x, (float)L2, 0.002f);
					head.transform.localPosition = new Vector3 (head_x, (float)L2, -0.001f);
					wep.transform.localPosition = new Vector3 (0, L1 + 1, -0.003f);
				}
				break;
			}
		case 3:
			{
				idleTimer = kidm;
				if (currentFrame == 0 || currentFrame == 2) {
					hair.transform.localPosition = new Vector3 (head_x, (float)BodyDownPosition, -0.002f);
					head.transform.localPosition = new Vector3 (head_x, (float)BodyDownPosition, 0.001f);
					wep.transform.localPosition = new Vector3 (0, BodyNormalPosition + 1, 0.003f);
				} else {
					hair.transform.localPosition = new Vector3 (head_x, (float)L2, -0.002f);
					head.transform.localPosition = new Vector3 (head_x, (float)L2, 0.001f);
					wep.transform.localPosition = new Vector3 (0, L1 + 1, 0.003f);
				}
				break;
			}
		}
		// Moving frames 0 and 2 raise the body by one; standing keeps it raised and uses the
		// standing leg sprite.
		if (currentState == 2 || currentState == 3) {
			if (currentFrame == 0 || currentFrame == 2) {
				body.transform.localPosition = new Vector3 (0, (float)BodyNormalPosition + 1, 0);
			} else {
				body.transform.localPosition = new Vector3 (0, (float)BodyNormalPosition, 0);
			}
			legs.sprite = FetchLegs (currentFrame, self.facingUp);
		} else {
			body.transform.localPosition = new Vector3 (0, (float)BodyNormalPosition+1, 0);
			legs.sprite = FetchLegs (-1, self.facingUp);
		}

		if (self != null && headFadedSprite != null) {
			if (self.facingUp) {
				headFadedSprite.enabled = false;
			} else {
				headFadedSprite.enabled = true;
			}
		}

		// The body is mirrored when facing left differs from facing up, so down-left and up-right
		// are flipped while down-right and up-left are not.
		if (self.facingLeft != self.facingUp) {
			body.transform.localScale = new Vector3 (-1, body.transform.localScale.y, body.transform.localScale.z);
		} else {
			body.transform.localScale = new Vector3 (1, body.transform.localScale.y, body.transform.localScale.z);
		}
		// The accessory holder copies the body's mirroring and height; a -1 z scale when facing up
		// flips its children's z offsets, so equipment at -0.002 ends up behind.
		Vector3 toAccessoryLocalScale = body.transform.localScale;
		Vector3 toAccessoryLocalPosition = accessory_holder.transform.localPosition;
		toAccessoryLocalPosition.y = body.transform.localPosition.y;

		if (self.facingUp) {
			toAccessoryLocalScale.z = -1;
		} else {
			toAccessoryLocalScale.z = 1;
		}

		accessory_holder.transform.localScale = toAccessoryLocalScale;
		accessory_holder.transform.localPosition = toAccessoryLocalPosition;

		// Hair mirrors with left facing only, independent of up or down.
		if (self.facingLeft) {
			hair.transform.localScale = new Vector3 (-1, hair.transform.localScale.y, hair.transform.localScale.z);
		} else {
			hair.transform.localScale = new Vector3 (1, hair.transform.localScale.y, hair.transform.localScale.z);
		}

		// dontSetWeapon leaves the weapon's scale to other code.
		if (!dontSetWeapon) {
			if (self.facingUp) {
				wep.transform.localScale = new Vector3 (-1, 1, 1);
			} else {
				wep.transform.localScale = new Vector3 (1, 1, 1);
			}
		}
	}

	/// <summary>
	/// Sprite caches; torsos is cleared by Refresh and when the visual man changes.
	/// </summary>
	Sprite[] torsos;
	Sprite[] skins;
	Sprite[] legSprites;

	/// <summary>
	/// A man's custom front or back sprite wins for the matching facing. Otherwise the job's torso
	/// set is loaded once, and the result depends only on facing, not on index.
	/// </summary>
	Sprite FetchArmorSprite (int index)
	{
		if (self == null || selfMan == null) {
			return null;
		}

		if (!self.facingUp && selfMan.customFront != null) {
			return selfMan.customFront;
		}
		if (self.facingUp && selfMan.customBack != null) {
			return selfMan.customBack;
		}

		if (torsos == null) {
			torsos = spriteRef.GetTorsos (selfMan.jobType, 0);
		}
		return spriteRef.GetTorsoFrom (torsos, self.facingUp, 0);
	}

	/// <summary>
	/// Returns null for mobs and jobs that hide skin; otherwise it always gives the front frame 0
	/// from the cached skin set.
	/// </summary>
	Sprite FetchSkinSprite (int index)
	{
		if (selfMan == null || selfMan.IsMob () || !fgm.GetSkinShowing (selfMan.jobType)) {
			return null;
		}

		if (skins == null) {
			skins = spriteRef.GetSkins ();
		}
		return spriteRef.GetTorsoFrom (skins, false, 0);
	}

	/// <summary>
	/// Leg sprites load once from Resources. Index -1 means standing: 1 when crouched, 0 otherwise.
	/// Running frame i maps to 2 + i facing down and 6 + i facing up, so frame 3 facing up reads
	/// index 9.
	/// </summary>
	Sprite FetchLegs (int index, bool facingUp)
	{
		if (legSprites == null) {
			legSprites = Resources.LoadAll<Sprite> ("bodySets/legs");
		}
		if (index == -1) {
			if (crouched || IdleCrouch ()) {
				return legSprites [1];
			}
			return legSprites [0];
		}
		if (facingUp) {
			return legSprites [6 + index];
		} else {
			return legSprites [2 + index];
		}
	}

	/// <summary>
	/// Creates the part hierarchy under this transform, reusing parts already assigned in the
	/// inspector. Skin and the accessory holder are always created new.
	/// </summary>
	public void GenerateParts ()
	{
		if (drawBody == null) {
			drawBody = new GameObject ("drawBody").transform;
		}
		drawBody.parent = transform;
		drawBody.transform.localPosition = new Vector3 (0, drawBodyHeight, 0);
		if (this.shadow == null) {
			this.shadow = new GameObject ("shadow");
		}
		this.shadow.AddComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (shadowString);
		this.shadow.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 0.4f);
		this.shadow.transform.parent = transform;
		this.shadow.transform.localPosition = (Vector3)displace + new Vector3 (0, -1, 0.1f);


		if (legs == null) {
			legs = new GameObject ("legs").AddComponent<SpriteRenderer> ();
		}
		legs.color = new Color (0.1f, 0.1f, 0.1f);
		legs.transform.parent = drawBody;
		legs.transform.localPosition = new Vector3 (0, 0, 0.0011f);

		if (body == null) {
			body = new GameObject ("body");
		}
		body.AddComponent<SpriteRenderer> ();
		body.transform.parent = drawBody;
		body.transform.localPosition = new Vector3 (0, 0, 0);
		body.name = "body";

		accessory_holder = new GameObject ("Accessory Holder");
		accessory_holder.transform.parent = drawBody;
		accessory_holder.transform.localPosition = new Vector3 (0, 0, -0.002f);

		skin = new GameObject ("skin");
		skinSprite = skin.AddComponent<SpriteRenderer> ();
		skin.transform.parent = body.transform;
		skin.transform.localPosition = new Vector3 (0, 0, 0.001f);

		if (hair == null) {
			hair = new GameObject ("hair").AddComponent<SpriteRenderer> ().gameObject;
		}

		if (head == null) {
			head = new GameObject ("head").AddComponent<SpriteRenderer> ().gameObject;
		}
		head.transform.parent = drawBody;
		hair.transform.parent = drawBody;
		head.transform.localPosition = new Vector3 (0, 0, -0.001f);
		head.name = "head";
		GenerateFadedSprites ();

		// Outline components are added only when outlining is on, each pointed at the owning unit.
		if (MustOutlineSprites ()) {
			hair.AddComponent<DrawOutline> ().parent = self;
			head.AddComponent<DrawOutline> ().parent = self;

			body.AddComponent<DrawOutline> ().parent = self;
			legs.gameObject.AddComponent<DrawOutline> ().parent = self;
		}
	}

	/// <summary>
	/// Reloads the weapon sprite from the man; mobs have none.
	/// </summary>
	public void ResetWeapon ()
	{
		if (mob)
			return;
		wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetWeapon (selfMan);
	}

	/// <summary>
	/// Clears the torso cache and the generated flag so Generate rebuilds, then respawns equipment.
	/// </summary>
	public void Refresh ()
	{
		torsos = null;
		generated = false;
		Generate ();
		EquipCheck ();
	}

	/// <summary>
	/// Runs once per generated flag and needs a visual man. A man with a mob name longer than one
	/// character gets a mobDrawer prefab as its body, wired to the unit and shadow with a faded
	/// copy, and an empty weapon, then returns before any human setup.
	/// </summary>
	public void Generate ()
	{
		if (generated) {
			return;
		}
		if (selfMan == null) {
			return;
		}
		if (selfMan.mobName.Length > 1) {
			mob = true;
			if (mob) {
				body = (GameObject)Instantiate (abilityPrefabs.inst.mobDrawer);
				body.transform.parent = drawBody;
				body.transform.localPosition = Vector3.zero;
				body.name = "mobBody";
				body.GetComponent<mobDrawer> ().parent = self;
				body.GetComponent<mobDrawer> ().shad = this.shadow;

				mobDraw = body.GetComponent<mobDrawer> ();

				if (selfMan.mobName.Length > 1) {
					body.GetComponent<mobDrawer> ().name = selfMan.mobName;
				}

				GameObject obg = new GameObject (body.gameObject.name + " faded");
				obg.layer = 13;
				obg.AddComponent<SpriteRenderer> ();
				obg.AddComponent<fadedUnitSprite> ();
				obg.transform.parent = body.transform;
				obg.transform.localPosition = Vector2.zero;
				obg.GetComponent<fadedUnitSprite> ().parent = body.GetComponent<SpriteRenderer> ();

				generated = true;

				if (wep == null) {
					wep = spriteRef.GetSpriteObject ("spriteObject");
				}
				if (mob) {
					wep.GetComponent<SpriteRenderer> ().sprite = null;
				} else {
					wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetWeapon (selfMan);
				}
				return;
			}
		}
		// The health bar moves under drawBody so it follows the body's offsets.
		if (GetComponentInChildren<healthBar> () != null) {
			GetComponentInChildren<healthBar> ().transform.parent = drawBody;
		}
		this.shadow.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (shadowString);
		// A level's shadow sprite and color replace the default when provided.
		if (levelShadows.inst != null && levelShadows.inst.manShadow != null) {
			this.shadow.GetComponent<SpriteRenderer> ().sprite = levelShadows.inst.manShadow;
			this.shadow.GetComponent<SpriteRenderer> ().color = levelShadows.inst.shadowColor;
		}

		if (wep == null) {
			wep = spriteRef.GetSpriteObject ("spriteObject");
		}
		if (mob) {
			wep.GetComponent<SpriteRenderer> ().sprite = null;
		} else {
			wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetWeapon (selfMan);
		}
		wep.transform.parent = drawBody;
		wep.transform.localPosition = Vector3.zero;

		// When weapons are not allowed the weapon object is deactivated, which also keeps outlines
		// off it.
		if (NoWeaponsAllowed.NoWeapons()) {
			wep.gameObject.SetActive (false);
		}
		if (wep != null && wep.activeSelf && MustOutlineSprites ()) {
			wep.AddComponent<DrawOutline> ();
		}
		bodySprite = body.GetComponent<SpriteRenderer> ();
		bodySprite.sprite = FetchArmorSprite (0);
		skinSprite.color = selfMan.skinColor;

		// Jobs that show skin get the skin-colored nude sprite; otherwise the skin part is scaled
		// to zero instead of removed.
		if (spriteRef.GetSkinShowing ((int)selfMan.jobType)) {
			skinSprite.color = selfMan.skinColor;
			skinSprite.sprite = spriteRef.GetNude (0);
		} else {
			skin.transform.localScale = Vector3.zero;
		}
		skin.name = "skin";
		legs.sprite = spriteRef.GetLegs(-1,false,(int)selfMan.jobType);

		hair.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetHairStyle (selfMan.hairType);
		hair.GetComponent<SpriteRenderer> ().color = selfMan.hairColor;
		hair.transform.parent = drawBody;
		hair.transform.localPosition = new Vector3 (0, 0, 0.002f);
		hair.name = "hair";

		head.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetHeadSprite ();
		head.GetComponent<SpriteRenderer> ().color = selfMan.skinColor;

		generated = true;
	}

	/// <summary>
	/// Alternate builder that creates drawBody and the shadow itself and picks the weapon by
	/// priority: an override sprite from "Weapons/", a torch prefab when the unit has "Torch", then
	/// the default.
	/// </summary>
	public void GenerateOld ()
	{
		Debug.Log ("echOLDDDDD");
		if (generated) {
			return;
		}
		if (selfMan.mobName.Length > 1) {
			mob = true;
		}
		drawBody = new GameObject ("drawBody").transform;
		drawBody.parent = transform;
		drawBody.transform.localPosition = tools.RoundVector (new Vector2 (0, drawBodyHeight), 0);

		if (GetComponentInChildren<healthBar> () != null) {
			GetComponentInChildren<healthBar> ().transform.parent = drawBody;
		}
		if (this.shadow == null) {
			this.shadow = spriteRef.GetSpriteObject ("spriteObject");
		}
		this.shadow.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetShadowSprite ();
		this.shadow.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 0.4f);
		if (levelShadows.inst != null && levelShadows.inst.manShadow != null) {
			this.shadow.GetComponent<SpriteRenderer> ().sprite = levelShadows.inst.manShadow;
			this.shadow.GetComponent<SpriteRenderer> ().color = levelShadows.inst.shadowColor;
		}
		this.shadow.transform.parent = transform;
		this.shadow.transform.localPosition = (Vector3)displace + new Vector3 (0, -1, 0.1f);
		this.shadow.name = "shadow";


		if (selfMan.overrideWeapon != null && selfMan.overrideWeapon!= string.Empty) {
			wep.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Weapons/" + selfMan.overrideWeapon);
		} else if (self.HasItem ("Torch")) {
			wep = (GameObject)Instantiate (Resources.Load ("unitTorch") as GameObject);
		} else {
			
			if (wep == null) {
				wep = spriteRef.GetSpriteObject ("spriteObject");
			}
			if (mob) {
				wep.GetComponent<SpriteRenderer> ().sprite = null;
			} else {
				wep.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetWeapon (selfMan);
			}
		}


		wep.transform.parent = drawBody;
		wep.transform.localPosition = Vector3.zero;

		if (mob) {
			body = (GameObject)Instantiate (abilityPrefabs.inst.mobDrawer);
			body.transform.parent = drawBody;
			body.transform.localPosition = Vector3.zero;
			body.name = "mobBody";
			body.GetComponent<mobDrawer> ().parent = self;
			if (selfMan.mobName.Length > 1) {
				body.GetComponent<mobDrawer> ().name = selfMan.mobName;
			}

			generated = true;
			return;
		}


		if (body == null) {
			body = spriteRef.GetSpriteObject ("spriteObject");
		}
		bodySprite = body.GetComponent<SpriteRenderer> ();
		bodySprite.sprite = FetchArmorSprite (0);
		body.transform.parent = drawBody;
		body.transform.localPosition = new Vector3 (0, 0, 0);
		body.name = "body";

		if (skin == null) {
			skin = spriteRef.GetSpriteObject ("spriteObject");
		}


		skinSprite = skin.GetComponent<SpriteRenderer> ();
		skinSprite.color = selfMan.skinColor;
		skin.transform.parent = body.transform;
		skin.transform.localPosition = new Vector3 (0, 0, 0.001f);
		if (spriteRef.GetSkinShowing ((int)selfMan.jobType)) {
			skinSprite.color = selfMan.skinColor;
			skinSprite.sprite = spriteRef.GetNude (0);
		} else {
			skin.transform.localScale = Vector3.zero;
		}
		skin.name = "skin";



		if (hair == null) {
			hair = spriteRef.GetSpriteObject ("spriteObject");
		}

		hair.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetHairStyle (selfMan.hairType);
		hair.GetComponent<SpriteRenderer> ().color = selfMan.hairColor;
		hair.transform.parent = drawBody;
		hair.transform.localPosition = new Vector3 (0, selfMan.extraHeight, 0.002f);
		hair.name = "hair";


		if (head == null) {
			head = spriteRef.GetSpriteObject ("spriteObject");
		}
		head.GetComponent<SpriteRenderer> ().sprite = spriteRef.GetHeadSprite ();
		head.GetComponent<SpriteRenderer> ().color = selfMan.skinColor;
		head.transform.parent = drawBody;
		head.transform.localPosition = new Vector3 (0, selfMan.extraHeight, -0.001f);
		head.name = "head";

		generated = true;


		//layer
		foreach ( Transform t in drawBody) {
			if (t.gameObject.layer == 0) {
				t.gameObject.layer = base.gameObject.layer;
			}
		}
		if (spriteRef.inst.fadedSpriteObject != null)
			GenerateFadedSprites ();
	}

	/// <summary>
	/// Adds a "faded" child on layer 13 for each renderer except "nofade" objects, the skin and
	/// layer 16, each tracking its source through fadedUnitSprite. The child array is fetched
	/// before the loop, so new faded objects are not visited.
	/// </summary>
	public void GenerateFadedSprites ()
	{
		if (DISABLE_FADED_SPRITES) {
			return;
		}
		foreach (SpriteRenderer unitBit in drawBody.GetComponentsInChildren<SpriteRenderer>()) {
			if (unitBit.gameObject.name == "nofade") {
				continue;
			}
			if (unitBit == skinSprite) {
				continue;
			}
			if (unitBit.gameObject.layer == 16) {
				continue;
			}

			GameObject obg = new GameObject (unitBit.gameObject.name + " faded");
			obg.layer = 13;
			obg.AddComponent<SpriteRenderer> ();
			obg.AddComponent<fadedUnitSprite> ();
			obg.transform.parent = unitBit.transform;
			obg.transform.localPosition = Vector2.zero;
			obg.GetComponent<fadedUnitSprite> ().parent = unitBit;

			if (unitBit.gameObject == head) {
				headFadedSprite = obg.GetComponent<SpriteRenderer> ();
			}
		}
	}

	/// <summary>
	/// Starts one second of flicker timing, counted down in FixedUpdate.
	/// </summary>
	public void ArrowHit ()
	{
		arrowHitTimer = 1f;
	}

	/// <summary>
	/// Hides by scaling drawBody to zero rather than deactivating it, so components keep running.
	/// </summary>
	public void Visible (bool b)
	{
		jjj--;
		if (jjj > 0) {
			if (!b) {
				drawBody.localScale = Vector3.zero;
			} else {
				drawBody.localScale = new Vector3 (1, 1, 1);
			}
		}
	}

	/// <summary>
	/// Directions 0 and 1 face up and others face down; the fire pose then lasts 0.2 seconds.
	/// </summary>
	public void Fire (int direction)
	{
		if (direction == 0 || direction == 1) {
			self.facingUp = true;
		} else {
			self.facingUp = false;
		}
		fireDirection = direction;
		fireFrame = 0;
		fireTimer = 0.2f;
	}

	/// <summary>
	/// A slightly negative timer makes the next moving tick advance the frame at once.
	/// </summary>
	public void SetRunInstant ()
	{
		timer = -0.0001f;
	}

	/// <summary>
	/// Destroys the previous equipment, then spawns in-battle objects for weapon, accessory and
	/// consumable under the accessory holder at z -0.002; null results are not added.
	/// </summary>
	public void EquipCheck ()
	{
		while (equipment.Count > 0) {
			if (equipment [0] != null) {
				Destroy (equipment [0]);
			}
			equipment.RemoveAt (0);
		}
		if (selfMan == null) {
			return;
		}
		if (selfMan.currentWeapon != null) {
			GameObject o = selfMan.currentWeapon.Make_InBattleEquipment ();
			if (o != null) {
				o.transform.parent = accessory_holder.transform;
				o.transform.localPosition = new Vector3 (0, 0, -0.002f);
				equipment.Add (o);
			}
		}
		if (selfMan.currentAccessory != null) {
			GameObject o = selfMan.currentAccessory.Make_InBattleEquipment ();
			if (o != null) {
				o.transform.parent = accessory_holder.transform;
				o.transform.localPosition = new Vector3 (0, 0, -0.002f);
				equipment.Add (o);
			}
		}
		if (selfMan.currentConsumable != null) {
			GameObject o = selfMan.currentConsumable.Make_InBattleEquipment ();
			if (o != null) {
				o.transform.parent = accessory_holder.transform;
				o.transform.localPosition = new Vector3 (0, 0, -0.002f);
				equipment.Add (o);
			}
		}
	}
}
