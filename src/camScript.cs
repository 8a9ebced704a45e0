/*
 * Runs a pixel-snapped orthographic game camera. Panning, edge scrolling, keys, the stick,
 * zoom-to-mouse and Focus all write the inherited logical position truePos, and LateUpdate turns
 * truePos plus a shake offset into the transform position. FindOrths builds the table of
 * orthographic sizes as Screen.height divided by even integers. currentZoom indexes that table,
 * and Update eases the camera's size toward the target orthToGo. The instance stores itself in the
 * static inst, which the static zoom and query helpers read, so Awake must run before any of them.
 * A change of manager state from 0 to 1, or setting DO_PULSE_EFFECT, starts a chromatic-aberration
 * pulse with a shake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.PostProcessing;

public class camScript : camSnapper
{
	public bool screenMultiple;

	public int desiredZoom = 100;

	public int mobileDesiredZoom = 50;

	public int desiredAnchor;

	/// <summary>
	/// Awake sets this to the rounded value of Screen.height / 155, for example 1080 / 155 = 6.97,
	/// which gives 7. ZoomScale reads it.
	/// </summary>
	public int desiredScale = 1;

	/// <summary>
	/// When this is positive, FindOrths starts at the first size below this value. At zero or
	/// below, it starts at the smallest size above 100.
	/// </summary>
	public int overrideDesiredZoom = -1;

	private float prevScreenHeight;

	public int buttonScale;

	private UnityEngine.ScreenOrientation so;

	public Vector2 desiredPosition;

	public float orthZoomedIn;

	public float orthZoomMid;

	public float orthZoomedOut;

	public float orthZoomedFarOut;

	public float dialogueZoom;

	/// <summary>
	/// Holds 20 slots, filled from index 0 in decreasing size. Only the first numZooms entries are
	/// computed; a higher index means a closer view.
	/// </summary>
	public float[] zooms;

	public int numZooms;

	public int currentZoom;

	private Vector3 mousePosition;

	private Vector3 touchPosition;

	/// <summary>
	/// Holds the transform position from the previous LateUpdate; it is used to detect when the
	/// camera has stopped moving.
	/// </summary>
	private Vector3 ppp;

	public static bool DO_PULSE_EFFECT = false;

	public static camScript inst;

	private SpriteRenderer action_dark_overlay;

	/// <summary>
	/// FindOrths moves currentZoom mainZoom - 1 steps closer than the base zoom, for example base 4
	/// and mainZoom 3 give 6.
	/// </summary>
	public int mainZoom;

	private float camZ = -900f;

	private UnityEngine.Camera cam;

	/// <summary>
	/// This is the target orthographic size that Update eases the camera toward. currentZoom and
	/// the camera size can lag behind it.
	/// </summary>
	public float orthToGo = 5f;

	private PostProcessingBehaviour post;

	/// <summary>
	/// While this is set, Update shifts truePos so that the world point zoom_mousepos stays under
	/// the screen point zoom_mouse_screenpos as the size changes.
	/// </summary>
	private bool zoom_account_for_mouse;

	private Vector2 zoom_mousepos = Vector2.zero;

	private Vector2 zoom_mouse_screenpos = Vector2.zero;

	/// <summary>
	/// Holds the drag in screen pixels from panAnchor to the cursor. After release, Update eases
	/// toward this drag.
	/// </summary>
	private Vector3 panMouse;

	public static bool forcePan;

	private Vector3 panAnchor;

	private Vector3 prevPos;

	/// <summary>
	/// Counts down the seconds until the next edge-pan sound.
	/// </summary>
	private float masT;

	private Vector2 prevPanMouse = Vector2.zero;

	private int prev_phase = -1;

	private Coroutine rumbleRtn;

	private Vector2 rumbleVec = Vector2.zero;

	/// <summary>
	/// Holds the decaying magnitude of the running Rumble. StartRumble ignores requests that are
	/// not stronger than this value.
	/// </summary>
	private float currentRumbleMag;

	public static UnityEngine.Camera Cam()
	{
		if (inst == null)
		{
			return null;
		}
		return inst.cam;
	}

	/// <summary>
	/// Returns pan and zoom-to-mouse state to idle and snaps the camera size to orthToGo. Setting
	/// prevPos to truePos makes later drags start from the current position.
	/// </summary>
	public void Reset()
	{
		panning = false;
		zoom_mousepos = Vector2.zero;
		zoom_mouse_screenpos = Vector2.zero;
		cam.orthographicSize = orthToGo;
		panMouse = Vector3.zero;
		ppp = Vector3.zero;
		zoom_account_for_mouse = false;
		prevPanMouse = Vector3.zero;
		prevPos = truePos;
	}

	/// <summary>
	/// Adds a PostProcessingBehaviour with the "Pulse Post" profile if none exists, because
	/// DoPostPulse edits that profile.
	/// </summary>
	private void Awake()
	{
		post = GetComponent<PostProcessingBehaviour>();
		if (post == null)
		{
			post = base.gameObject.AddComponent<PostProcessingBehaviour>();
			post.profile = Resources.Load<PostProcessingProfile>("Pulse Post");
		}
		so = Screen.orientation;
		inst = this;
		prevScreenHeight = Screen.height;
		cam = GetComponent<UnityEngine.Camera>();
		// Creates a black sprite scaled 1000 times, parented 10 units in front of the camera. It
		// starts transparent, and Update fades it in and tints it.
		action_dark_overlay = new GameObject("action dark overlay").AddComponent<SpriteRenderer>();
		action_dark_overlay.transform.parent = base.transform;
		action_dark_overlay.transform.localPosition = new Vector3(0f, 0f, 10f);
		action_dark_overlay.sprite = Resources.Load<Sprite>("2blip");
		action_dark_overlay.color = new Color(0f, 0f, 0f, 0f);
		action_dark_overlay.transform.localScale = new Vector3(1000f, 1000f, 1f);
		desiredScale = Mathf.RoundToInt(Screen.height / 155f);
		truePos = base.transform.position;
		// The x and y values stay in truePos, and only the z of the transform is forced to camZ.
		Vector3 position = base.transform.position;
		position.z = camZ;
		base.transform.position = position;
		GetComponent<UnityEngine.Camera>().farClipPlane = 2000f;
		UnityEngine.Camera[] componentsInChildren = GetComponentsInChildren<UnityEngine.Camera>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].farClipPlane = 2000f;
		}
		FindOrths();
		Resize();
	}

	public void SmoothMove(Vector2 dest, float time)
	{
		StartCoroutine(cutsceneActionReader.moveCamWithParamsStatic(dest, time, 0f, null));
	}

	/// <summary>
	/// Starts a 2-unit shake, sets aberration intensity to 1 and lerps it toward 0 at deltaTime * 4
	/// each frame, writing it back to the profile. At 60 fps each frame keeps about 93% of the
	/// intensity, and the loop ends once it falls to 0.05 or below.
	/// </summary>
	private IEnumerator DoPostPulse()
	{
		StartRumble(2f, 0.5f, 20f);
		ChromaticAberrationModel c = post.profile.chromaticAberration;
		ChromaticAberrationModel.Settings cv = c.settings;
		cv.intensity = 1f;
		while (true)
		{
			yield return 1;
			cv.intensity = Mathf.Lerp(cv.intensity, 0f, Time.deltaTime * 4f);
			if (!(cv.intensity <= 0.05f))
			{
				c.settings = cv;
				post.profile.chromaticAberration = c;
				if (cv.intensity == 0f)
				{
					break;
				}
				continue;
			}
			cv.intensity = 0f;
			break;
		}
	}

	private void Start()
	{
		if (mapInfo.inst != null)
		{
			string text = mapInfo.inst.name;
		}
	}

	/// <summary>
	/// Writes to inst, not necessarily this object. Index 0 is the farthest zoom. Without instant,
	/// Update eases to the new size.
	/// </summary>
	public void SetZoom(int fromFarthest, bool instant = false)
	{
		inst.currentZoom = fromFarthest;
		inst.orthToGo = inst.zooms[inst.currentZoom];
		if (instant)
		{
			cam.orthographicSize = inst.orthToGo;
		}
	}

	/// <summary>
	/// Example with Screen.height 1080: sizes 540, 270, 180, 135, 108, 90 and 77.1 are stored
	/// (numZooms 7). farOut is 270, zoomedOut 180, mid 108 (index 4, the default currentZoom) and
	/// zoomedIn 90.
	/// </summary>
	private void FindOrths()
	{
		zooms = new float[20];
		numZooms = 0;
		float farOut = Screen.height / 2;
		float zoomedOut = Screen.height / 2;
		float mid = Screen.height / 2;
		float zoomedIn = Screen.height / 2;
		currentZoom = 0;
		bool overrideFound = false;
		// Sizes shrink as i grows. The loop ends at the first size of 85 or less, and that size is
		// still stored if it is above 55.
		for (int i = 2; i < 500; i += 2)
		{
			float size = (float)Screen.height / (float)i;
			if (size > 55f)
			{
				zooms[numZooms] = size;
				numZooms++;
			}
			if (size > 200f)
			{
				farOut = size;
			}
			if (size > 150f)
			{
				zoomedOut = size;
			}
			if (size > 100f)
			{
				mid = size;
				if (overrideDesiredZoom <= 0)
				{
					currentZoom = numZooms - 1;
				}
			}
			if (size > 85f)
			{
				zoomedIn = size;
			}
			else
			{
				break;
			}
			// This check runs after the break, so only sizes above 85 can satisfy the override.
			if (overrideDesiredZoom > 0 && !overrideFound && size < (float)overrideDesiredZoom)
			{
				currentZoom = numZooms - 1;
				overrideFound = true;
			}
		}
		// Each pass sets currentZoom to baseZoom + j, so the final index is baseZoom + mainZoom -
		// 1. A mainZoom of 0 leaves the base zoom.
		int baseZoom = currentZoom;
		orthToGo = zooms[currentZoom];
		for (int j = 0; j < mainZoom; j++)
		{
			if (zooms.Length > baseZoom + j)
			{
				currentZoom = baseZoom + j;
				continue;
			}
			break;
		}
		base.GetComponent<UnityEngine.Camera>().orthographicSize = zooms[currentZoom];
		orthToGo = zooms[currentZoom];
		orthZoomedFarOut = farOut;
		orthZoomMid = mid;
		orthZoomedOut = zoomedOut;
		orthZoomedIn = zoomedIn;
	}

	private void Resize()
	{
		phaseButton.RepositionButton();
	}

	/// <summary>
	/// Integer division happens before the float conversion, for example 1080 / 7 gives 154, not
	/// 154.28.
	/// </summary>
	private void ScaleTo(int i)
	{
		base.GetComponent<UnityEngine.Camera>().orthographicSize = Screen.height / i;
	}

	public static bool CanZoomOut()
	{
		if (inst == null)
		{
			return false;
		}
		if (PreventGameActions.PreventZoom())
		{
			return false;
		}
		return inst.currentZoom > 0;
	}

	public static bool CanZoomIn()
	{
		if (inst == null)
		{
			return false;
		}
		if (PreventGameActions.PreventZoom())
		{
			return false;
		}
		return inst.currentZoom < inst.numZooms - 1;
	}

	/// <summary>
	/// Steps the index one place closer or farther and clamps it to 0 through numZooms - 1. It
	/// returns true when the result is the farthest zoom.
	/// </summary>
	public static bool Zoom(bool closer, bool toMouse = false)
	{
		if (PreventGameActions.PreventZoom())
		{
			return false;
		}
		// Records the cursor's world and screen points so that Update can keep that world point
		// under the cursor during the size change.
		if (toMouse)
		{
			inst.zoom_mousepos = inst.cam.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
			inst.zoom_account_for_mouse = true;
			inst.zoom_mouse_screenpos = UnityEngine.Input.mousePosition;
		}
		int previousZoom = inst.currentZoom;
		if (closer)
		{
			inst.currentZoom++;
			if (inst.currentZoom >= inst.numZooms)
			{
				inst.currentZoom = inst.numZooms - 1;
			}
		}
		else
		{
			inst.currentZoom--;
			if (inst.currentZoom < 0)
			{
				inst.currentZoom = 0;
			}
		}
		// Unless the "Enable-All-Zooms" preference is set, a step onto a size above 260 or below
		// 50 is undone. With 1080 pixels, stepping from 180 out to 270 reverts to 180.
		float size = inst.zooms[inst.currentZoom];
		if (PlayerPrefs.GetInt("Enable-All-Zooms") == 0)
		{
			if (size > 260f)
			{
				inst.currentZoom = previousZoom;
				size = inst.zooms[inst.currentZoom];
			}
			if (size < 50f)
			{
				inst.currentZoom = previousZoom;
				size = inst.zooms[inst.currentZoom];
			}
		}
		inst.orthToGo = size;
		return inst.currentZoom == 0;
	}

	/// <summary>
	/// Returns the world position cached by Update, unless recalculate asks for a fresh conversion.
	/// </summary>
	public static Vector3 GetMousePos(bool recalculate = false)
	{
		if (inst == null)
		{
			return Vector3.zero;
		}
		if (recalculate)
		{
			inst.mousePosition = inst.GetComponent<UnityEngine.Camera>().ScreenToWorldPoint(FInput.mousePosition);
		}
		return inst.mousePosition;
	}

	/// <summary>
	/// The anchor is in screen pixels, or at the two-touch midpoint. Drags are measured from
	/// prevPos, which keeps the old truePos, while truePos takes the current transform position.
	/// </summary>
	public void StartPan()
	{
		if (PreventGameActions.PreventPan())
		{
			panning = false;
			return;
		}
		panning = true;
		panAnchor = FInput.mousePosition;
		panMouse = Vector3.zero;
		if (toucher.TwoDown())
		{
			panAnchor = toucher.TouchMidPoint();
		}
		prevPos = truePos;
		truePos = base.transform.position;
	}

	private void Update()
	{
		if (panning)
		{
			CursorControl.panning = true;
			zoom_account_for_mouse = false;
		}
		// In slow motion the overlay fades to alpha 0.3 at rate 4, and otherwise it fades back to
		// 0 at rate 2. The next branch changes only the red channel and keeps this alpha.
		if (manager.IS_SLOWMO())
		{
			tools.MoveAlphaTo(action_dark_overlay, 0.3f, Time.deltaTime * 4f);
		}
		else
		{
			tools.MoveAlphaTo(action_dark_overlay, 0f, Time.deltaTime * 2f);
		}
		if (manager.FRIENDLY_WAS_HIT)
		{
			action_dark_overlay.color = Color.Lerp(action_dark_overlay.color, new Color(0.3f, 0f, 0f, action_dark_overlay.color.a), Time.deltaTime * 5f);
		}
		else
		{
			action_dark_overlay.color = Color.Lerp(action_dark_overlay.color, new Color(0f, 0f, 0f, action_dark_overlay.color.a), Time.deltaTime * 5f);
		}
		if (fgm.CutsceneOrMenu())
		{
			zoom_account_for_mouse = false;
		}
		// Applies a Lerp at 18 × deltaTime, then a fixed step of 3 × deltaTime from the lerped
		// value. The fixed step makes the size reach the target exactly instead of only
		// approaching it.
		if (GetComponent<UnityEngine.Camera>().orthographicSize != orthToGo)
		{
			GetComponent<UnityEngine.Camera>().orthographicSize = Mathf.Lerp(GetComponent<UnityEngine.Camera>().orthographicSize, orthToGo, Time.deltaTime * 18f);
			GetComponent<UnityEngine.Camera>().orthographicSize = tools.MoveFloatTowards(cam.orthographicSize, orthToGo, Time.deltaTime * 3f);
			// Adds the gap between the saved world point and where the saved screen point now maps
			// to the transform position. Correction stops once the gap is under 0.1 units.
			if (zoom_account_for_mouse)
			{
				Vector2 zoomWorldPos = cam.ScreenToWorldPoint(zoom_mouse_screenpos);
				Vector2 zoomOffset = zoom_mousepos - zoomWorldPos;
				if (zoomOffset.magnitude < 0.1f)
				{
					zoom_account_for_mouse = false;
				}
				else
				{
					truePos = (Vector2)base.transform.position + zoomOffset;
				}
			}
		}
		else if (zoom_account_for_mouse)
		{
			// Continues the cursor correction after the size has reached its target, until the gap
			// closes.
			Vector2 zoomWorldPos = cam.ScreenToWorldPoint(zoom_mouse_screenpos);
			Vector2 zoomOffset = zoom_mousepos - zoomWorldPos;
			if (zoomOffset.magnitude < 0.1f)
			{
				zoom_account_for_mouse = false;
			}
			else
			{
				truePos = (Vector2)base.transform.position + zoomOffset;
			}
		}
		// If the target is above 260 and the preference is 0, this picks the first index whose
		// size is below 260, following one that is at least 260 or at index 0.
		if (inst.orthToGo > 260f && PlayerPrefs.GetInt("Enable-All-Zooms") == 0)
		{
			for (int i = 0; i < inst.zooms.Length; i++)
			{
				if (!(inst.zooms[i] < 260f))
				{
					continue;
				}
				if (i == 0 || inst.zooms[i - 1] >= 260f)
				{
					inst.currentZoom = i;
					orthToGo = zooms[i];
					break;
				}
			}
		}
		// Picks the last index whose size is at least 50, just before the first one below 50.
		if (inst.orthToGo < 50f && PlayerPrefs.GetInt("Enable-All-Zooms") == 0)
		{
			for (int num = 0; num < inst.zooms.Length; num++)
			{
				if (!(inst.zooms[num] >= 50f) || !(inst.zooms[num + 1] < 50f))
				{
					continue;
				}
				inst.currentZoom = num;
				orthToGo = zooms[num];
				break;
			}
		}
		if (Screen.orientation != so)
		{
			so = Screen.orientation;
		}
		if (prevScreenHeight != (float)Screen.height)
		{
			prevScreenHeight = Screen.height;
		}
		// Caches the cursor world position that GetMousePos returns.
		mousePosition = GetComponent<UnityEngine.Camera>().ScreenToWorldPoint(FInput.mousePosition);
		touchPosition = toucher.TouchMidPoint();
		// Any cutscene or menu cancels panning and clears drag offsets, so no leftover drag
		// applies afterwards.
		if (fgm.CutsceneOrMenu())
		{
			panning = false;
			prevPos = truePos;
			panMouse = Vector3.zero;
			prevPanMouse = Vector3.zero;
		}
		// Input is read only when no pause, cutscene or menu is active. Starting a pan takes
		// priority over edge scrolling, which takes priority over keys and the stick.
		if (!actionPauser.paused && !manager.cutscene && !manager.MenuOrCutscene() && !fgm.CutsceneOrMenu())
		{
			if (!PreventGameActions.PreventPan() && !fgm.CutsceneOrMenu() && (FInput.GetButtonDown("MousePan") || (toucher.TwoDown() && !dialogueScreen.doingCutscene && !fgm.cutscene)))
			{
				StartPan();
			}
			else if (!PreventGameActions.PreventPan() && MouseAtSidePan() != Vector2.zero)
			{
				prevPos = base.transform.position;
				// The edge vector is already scaled by the orthographic size, so scroll speed
				// stays the same relative to the visible area.
				truePos += MouseAtSidePan() * unit.dt();
				// Plays a sound every 5 × size / 150 seconds while edge scrolling, for example
				// every 9 seconds at size 270.
				masT -= Time.deltaTime;
				if (masT < 0f)
				{
					masT += 5f * cam.orthographicSize / 150f;
					soundPlayer.PlayFromResources("staminaRelease", 0.5f, 1f);
				}
			}
			else if ((!PreventGameActions.PreventPan() && UnityEngine.Input.GetAxis("ArrowHorizontal") != 0f) || UnityEngine.Input.GetAxis("ArrowVertical") != 0f || JoystickSupport.RightStick(0.4f).magnitude > 0f || (player.inst.selected == null && (UnityEngine.Input.GetAxis("PeaceHorizontal") != 0f || UnityEngine.Input.GetAxis("PeaceVertical") != 0f)))
			{
				// Moves by 1.5 times the orthographic size per unit.dt on the arrow axes and again
				// for the right stick.
				prevPos = base.transform.position;
				truePos += new Vector2(UnityEngine.Input.GetAxis("ArrowHorizontal"), UnityEngine.Input.GetAxis("ArrowVertical")) * cam.orthographicSize * 1.5f * unit.dt();
				truePos += JoystickSupport.RightStick(0.4f) * cam.orthographicSize * 1.5f * unit.dt();
			}
			if (!PreventGameActions.PreventZoom())
			{
				// The Zoom axis must pass ±5 before a zoom step happens, and each step zooms
				// toward the cursor.
				if (UnityEngine.Input.GetAxis("Zoom") > 5f)
				{
					Zoom(closer: true, toMouse: true);
				}
				else if (UnityEngine.Input.GetAxis("Zoom") < -5f)
				{
					Zoom(closer: false, toMouse: true);
				}
			}
		}
		// This branch runs after release, when no mouse pan, two-finger touch, edge pan or pan
		// button is active.
		if (!FInput.GetButton("MousePan") && toucher.NumTouches() != 2 && MouseAtSidePan() == Vector2.zero && !PanButton.Panning())
		{
			if (panning)
			{
				// Converts pixels to world units with size × 2 / Screen.height, for example 0.5
				// units per pixel at size 270 and height 1080. Panning ends within 2 units of the
				// target.
				Vector2 panTarget = prevPos + panMouse * (GetComponent<UnityEngine.Camera>().orthographicSize * 2f / (float)Screen.height);
				truePos = Vector2.Lerp(truePos, panTarget, Time.deltaTime * 20f);
				if ((truePos - panTarget).magnitude < 2f)
				{
					panning = false;
				}
			}
		}
		else if (panning && (FInput.GetButton("MousePan") || PanButton.Panning()))
		{
			// Clears any Focus target so the drag is not pulled elsewhere.
			desiredPosition = Vector2.zero;
			panMouse = panAnchor - FInput.mousePosition;
			// Plays a sound whenever the drag has moved more than 38400 / size pixels since the
			// last sound, for example about 142 pixels at size 270.
			if (Vector2.Distance(panMouse, prevPanMouse) > 38400f / cam.orthographicSize)
			{
				prevPanMouse = panMouse;
				soundPlayer.PlayFromResources("staminaRelease", 0.5f, 1f);
			}
			if (toucher.NumTouches() == 2)
			{
				// A two-finger drag sets truePos directly at 0.2 world units per pixel.
				truePos = prevPos + (panAnchor - touchPosition) * 0.2f;
			}
			else
			{
				Vector2 dragTarget = prevPos + (panAnchor - FInput.mousePosition) * (GetComponent<UnityEngine.Camera>().orthographicSize * 2f / (float)Screen.height);
				truePos = Vector2.Lerp(truePos, dragTarget, Time.deltaTime * 20f);
			}
		}
		// Eases toward a Focus target. LateUpdate clears the target once the camera position stops
		// changing.
		if (desiredPosition != Vector2.zero)
		{
			truePos = Vector2.Lerp(truePos, desiredPosition, unit.dt() * 1f);
		}
	}

	/// <summary>
	/// Returns zero when the "Edge Pan" preference is 0 or a pan is active. Otherwise the edge
	/// bands are 2% of the width and 3% of the height, and each axis component has a magnitude
	/// equal to the orthographic size.
	/// </summary>
	public Vector2 MouseAtSidePan()
	{
		if (PlayerPrefs.GetInt("Edge Pan", 0) == 0)
		{
			return Vector2.zero;
		}
		if (FInput.GetButton("MousePan") || panning)
		{
			return Vector2.zero;
		}
		float speed = 1f;
		float xDir = 0f;
		float yDir = 0f;
		if (FInput.mousePosition.x >= (float)Screen.width * 0.98f)
		{
			xDir = 1f;
		}
		else if (FInput.mousePosition.x <= (float)Screen.width * 0.02f)
		{
			xDir = -1f;
		}
		if (FInput.mousePosition.y >= (float)Screen.height * 0.97f)
		{
			yDir = 1f;
		}
		else if (FInput.mousePosition.y <= (float)Screen.height * 0.03f)
		{
			yDir = -1f;
		}
		return new Vector2(xDir * cam.orthographicSize * speed, yDir * cam.orthographicSize * speed);
	}

	private void LateUpdate()
	{
		// With snap on, the position is rounded by tools.RoundVector and offset by -0.01 on x and
		// y.
		Vector3 pos = truePos + rumbleVec;
		pos.z = camZ;
		if (snap)
		{
			base.transform.localPosition = tools.RoundVector(pos, camZ) + new Vector3(-0.01f, -0.01f, 0f);
		}
		else
		{
			base.transform.localPosition = pos;
		}
		if (rumbleVec.magnitude > 0f)
		{
			// During a shake only truePos is rounded, and the rumble offset is added unrounded.
			if (snap)
			{
				base.transform.localPosition = tools.RoundVector(truePos, camZ) + (Vector3)rumbleVec;
			}
			else
			{
				base.transform.localPosition = pos;
			}
		}
		// An unchanged position since the last frame means a Focus move has settled or stalled, so
		// the target is dropped.
		if (ppp == base.transform.position)
		{
			desiredPosition = Vector2.zero;
		}
		ppp = base.transform.position;
		if (GetComponent<camInBounds>() != null)
		{
			GetComponent<camInBounds>().Adjust();
		}
		// Fires once on the frame the manager state goes from 0 to 1, or when DO_PULSE_EFFECT is
		// set. The flag is cleared so it triggers one pulse.
		if ((prev_phase == 0 && manager.GetCurrentState() == 1) || DO_PULSE_EFFECT)
		{
			DO_PULSE_EFFECT = false;
			StartCoroutine(DoPostPulse());
		}
		prev_phase = manager.GetCurrentState();
	}

	/// <summary>
	/// Restarts the shake only if it is stronger than the current one. Half the magnitude goes to
	/// uiCam when that instance exists.
	/// </summary>
	public void StartRumble(float maxMagnitude, float duration = 0.5f, float frequency = 30f)
	{
		if (!(currentRumbleMag >= maxMagnitude))
		{
			if (rumbleRtn != null)
			{
				StopCoroutine(rumbleRtn);
			}
			if ((bool)uiCam.inst)
			{
				uiCam.inst.StartRumble(maxMagnitude / 2f, duration, frequency);
			}
			rumbleVec = Vector2.zero;
			rumbleRtn = StartCoroutine(Rumble(maxMagnitude, duration, frequency));
		}
	}

	public void StopRumble()
	{
		if (rumbleRtn != null)
		{
			StopCoroutine(rumbleRtn);
			rumbleRtn = null;
		}
		rumbleVec = Vector2.zero;
	}

	public Vector2 GetRumbleVector()
	{
		return rumbleVec;
	}

	/// <summary>
	/// Sets a random offset within radius r, and the offset stays until another write changes it.
	/// </summary>
	public void SetRumbleVectorRand(float r)
	{
		rumbleVec = UnityEngine.Random.insideUnitCircle * r;
	}

	/// <summary>
	/// Decays linearly by maxMagnitude / duration per second, for example 2 over 0.5 seconds loses
	/// 4 per second. It picks a new random offset every 1 / frequency seconds, which is 0.05
	/// seconds at 20 Hz.
	/// </summary>
	public IEnumerator Rumble(float maxMagnitude, float duration, float frequency)
	{
		rumbleVec = UnityEngine.Random.insideUnitCircle * maxMagnitude;
		float minus = maxMagnitude / duration;
		float mag = maxMagnitude;
		float timer = duration;
		float fTimer = 1f / frequency;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			fTimer -= Time.deltaTime;
			mag -= minus * Time.deltaTime;
			currentRumbleMag = mag;
			if (mag < 0f)
			{
				mag = 0f;
			}
			if (fTimer <= 0f)
			{
				fTimer = 1f / frequency;
				rumbleVec = UnityEngine.Random.insideUnitCircle * mag;
			}
			yield return true;
		}
		rumbleVec = Vector2.zero;
	}

	/// <summary>
	/// Vector2.zero means no target, so focusing on the origin does nothing.
	/// </summary>
	public static void Focus(Vector2 v)
	{
		inst.desiredPosition = v;
	}

	public static int ZoomScale()
	{
		return inst.desiredScale;
	}

	/// <summary>
	/// Uses the smaller of height / 100 and width / 100 with integer division, for example
	/// 1920×1080 gives 10. It falls back to 1 when that is 0.
	/// </summary>
	public static float ButtonScale()
	{
		inst.buttonScale = Screen.height / 100;
		if (inst.buttonScale > Screen.width / 100)
		{
			inst.buttonScale = Screen.width / 100;
		}
		if (inst.buttonScale > 0)
		{
			return inst.buttonScale;
		}
		return 1f;
	}

	/// <summary>
	/// Divides a float by an int, for example 10 / 7 gives about 1.43. It returns 1 when the
	/// quotient is not positive.
	/// </summary>
	public static float ButtonZoomDivision()
	{
		if (ButtonScale() / ZoomScale() > 0f)
		{
			return ButtonScale() / ZoomScale();
		}
		return 1f;
	}

	/// <summary>
	/// Finds the first size below desired, because sizes descend. atLeast steps back one entry to
	/// keep the view at least that large, for example desired 150 gives index 3 (135), and atLeast
	/// gives index 2 (180).
	/// </summary>
	public void SetOrth(float desired, bool atLeast, bool instant = false)
	{
		for (int i = 0; i < zooms.Length; i++)
		{
			if (!(zooms[i] < desired))
			{
				continue;
			}
			int index = i;
			if (atLeast)
			{
				index--;
				if (index <= 0)
				{
					index = 0;
				}
			}
			SetZoom(index, instant);
			break;
		}
	}
}
