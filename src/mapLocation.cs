/*
 * Each instance is one selectable node on the world map. Awake adds it to static registries and a
 * fog-clearing eraser. Start reads its unlock state from the save through SetToSave, which hides
 * the node or spawns signpost, flag or question-mark markers. Hovering is decided across all
 * instances: Update sets newUpdate, the first LateUpdate of a frame clears the shared winner, and
 * every LateUpdate then bids by distance to the mouse. The winner or the avatar's current node
 * fades its title and highlight in, and a click on the hovered node starts pathfinding to it.
 */
using UnityEngine;
using System.Collections;

public class mapLocation : worldMapNode {
	public bool small;
	public Color titleColor = Color.white;
	public TextMesh title;
	public Sprite highlight;
	public Sprite regular;
	SpriteRenderer hl;
	/// <summary>
	/// Fade level for the title and highlight, kept between 0 and 1. It changes by 8 per second, so
	/// a full fade takes 0.125 s.
	/// </summary>
	float a = 0;

	/// <summary>
	/// Set by every Update and cleared by the first LateUpdate that runs, so the hover contest
	/// resets once per frame.
	/// </summary>
	static bool newUpdate = true;
	public static mapLocation[] allLocations;
	public static int numLocations = 0;

	public SpriteRenderer revealSprite;
	public string mapCallString;
	public string nameOnMap;

	public saveCondition[] curiosities;
	public static mapLocation inst;
	public bool noReturn = false;
	/// <summary>
	/// The inspector value captured in Awake, before SetToSave overwrites mapCallString from the
	/// save; SetDefaultAndSave puts it back.
	/// </summary>
	string defaultMapCallString;
	public static int numTotal = 0;
	public static int numComplete = 0;
	bool active = false;
	bool blocked = false;

	/// <summary>
	/// Returns the current mapCallString, which equals the inspector value only until SetToSave
	/// replaces it.
	/// </summary>
	public string GetDefaultCallString () {
		return mapCallString;
	}

	/// <summary>
	/// Returns false when the array is empty or no condition holds.
	/// </summary>
	public bool HasCuriosity () {
		for (int i = 0 ; i < curiosities.Length ; i ++) {
			if (curiosities[i].IsTrue()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Inactive locations are the ones SetToSave hid because the save had no call string, so only
	/// those get their default written and shown.
	/// </summary>
	public static void UnlockEverything () {
		for (int i = 0; i < numLocations; i ++) {
			if (!allLocations [i].gameObject.activeSelf) {
				allLocations [i].SetDefaultAndSave ();
			}
		}
	}

	public float GetAlpha () {
		return a;
	}

	public float cloudEraserRadius = 55;
	GameObject cloudEraser;

	/// <summary>
	/// Matches by GameObject name. FindGameObjectsWithTag returns only active objects, so a hidden
	/// location gives null.
	/// </summary>
	public static mapLocation GetLocation (string name)  {
		foreach (GameObject o in GameObject.FindGameObjectsWithTag ("mapLocation")){
			if (o.name == name) {
				return o.GetComponent <mapLocation> ();
			}
		}
		return null;
	}

	void Awake () {

		// A destroyed instance compares equal to null in Unity, so the first location to wake in a
		// new scene also restarts the registry count.
		if (inst == null){
			inst = this;
			numLocations = 0;
		}

		numTotal = 0;
		numComplete = 0;

		if (revealSprite != null){
			tools.SetAlpha (revealSprite, 0);
		}

		// The shared node array is created with room for 1000 entries whenever the count is zero.
		if (numNodes == 0) {
			allNodes = new worldMapNode[1000];
		}

		allNodes [numNodes] = this;
		numNodes ++;

		// Room for 250 locations; this array is reallocated whenever numLocations is zero.
		if (numLocations == 0) {
			allLocations = new mapLocation[250];
		}

		allLocations [numLocations] = this;
		numLocations ++;

		defaultMapCallString = mapCallString;

		// Create a hole in the fog of war around this location
		cloudEraser = Instantiate (Resources.Load ("mapCloudEraser")) as GameObject;
		cloudEraser.transform.position = transform.position;
		cloudEraser.GetComponent <CircleCollider2D> ().radius = cloudEraserRadius;
		cloudEraser.transform.parent = transform;

		//Give the title an editor-safe z value
		title.transform.position = new Vector3 (title.transform.position.x, title.transform.position.y, -400);
	}

	void Start () {

		GetComponent <CircleCollider2D> ().radius = 24;
		numTotal ++;
		GetAdjacents (true);

		// Loaded once and shared: index 0 is the base circle and index 1 is the highlight drawn
		// over it.
		if (mapCircles == null) {
			mapCircles = Resources.LoadAll<Sprite> ("mapCircle");
		}

		hl = new GameObject ("hl").AddComponent<SpriteRenderer> ();
		hl.transform.parent = transform;
		hl.transform.localPosition = new Vector3 (0, 0, -0.06f);
		hl.sprite = mapCircles [1];
		GetComponent <SpriteRenderer> ().sprite = mapCircles [0];
		GetComponent <SpriteRenderer> ().color = new Color (1, 1, 1, 1);

		title.text = nameOnMap;
		title.color = titleColor;

		// Check if this is blocked
		if (LocationBlocker.Blocked (this)){
			blocked = true;
			GameObject o = tools.CreateFromResources ("worldMap/mapBlock");
			o.transform.position = transform.position + new Vector3 (0, 0, -0.2f);
		}

		SetToSave ();
	}

	/// <summary>
	/// A null call string hides the node. Any other value shows it and counts it, and a location
	/// with an available shop gets a signpost.
	/// </summary>
	public void SetToSave () {

		mapCallString = gameSave.GetLevelCallString (name);
		if (mapCallString == null) {
			gameObject.SetActive (false);
		} else {
			// This is unlocked
			numComplete ++;
			gameObject.SetActive (true);

			shop.shopState state = shopLocation.ShopAt (this);
			if (state != null){
				if (state.Available ()){
					GameObject sign = Instantiate (Resources.Load ("map_signpost")) as GameObject;
					sign.transform.position = transform.position + new Vector3 (0, 7, -0.2f);
				}
			}
		}

		// Used only to decide whether a peaceful level gets its flag.
		string objective = fgm.CurrentSave ().variables.Get ("overrideObjective");
		if (mapCallString != null && mapCallString != "noVisit") {
			// This is a level
			numComplete --;
			// Contains("eaceful") matches both "peaceful" and "Peaceful". A peaceful level is
			// flagged only while it is the current override objective; otherwise it falls through
			// to the curiosity check below.
			if (mapCallString.Contains ("eaceful") && objective == mapCallString) {
				GameObject o = Instantiate (Resources.Load ("worldmap/mapFlagPeaceful")) as GameObject;
				o.transform.position = transform.position + new Vector3 (0, 0, -0.2f);
			} else if (!mapCallString.Contains ("eaceful")) {
				GameObject o;
				if (bossLevelsList.IsBossLevel(mapCallString)) {
					o = Instantiate (Resources.Load ("worldmap/bossflag")) as GameObject;
				} else {
					o = Instantiate (Resources.Load ("worldmap/mapFlag")) as GameObject;
				}
				o.transform.position = transform.position + new Vector3 (0, 0, -0.2f);
			} else {
				if (mapCallString != null && mapCallString.Length >= 1 && mapCallString != "novisit" && HasCuriosity ()) {
					GameObject o = Instantiate (Resources.Load ("mapQuestionMark")) as GameObject;
					o.transform.position = transform.position + new Vector3 (0, 0, -0.2f);
				}
			}
		} else {
			// When mapCallString is null, every test below fails and no marker appears. For
			// "noVisit", the case-sensitive test against "novisit" passes, so a question mark
			// appears if HasCuriosity is true.
			if (objective == null || objective == string.Empty){
				if (mapCallString != null && mapCallString.Length >= 1 && !mapCallString.Contains ("eaceful") && mapCallString != "noVisit") {
					GameObject o = Instantiate (Resources.Load ("worldmap/mapFlag")) as GameObject;
					o.transform.position = transform.position + new Vector3 (0, 0, -0.2f);
				} else {
					if (mapCallString != null && mapCallString.Length >= 1 && mapCallString != "novisit" && HasCuriosity ()) {
						GameObject o = Instantiate (Resources.Load ("mapQuestionMark")) as GameObject;
						o.transform.position = transform.position + new Vector3 (0, 0, -0.2f);
					}
				}
			} else {
				if (mapCallString != null && mapCallString.Length >= 1 && mapCallString != "novisit" && HasCuriosity ()) {
					GameObject o = Instantiate (Resources.Load ("mapQuestionMark")) as GameObject;
					o.transform.position = transform.position + new Vector3 (0, 0, -0.2f);
				}
			}
		}
	}

	/// <summary>
	/// The save is keyed by the GameObject name, the same key SetToSave reads, so the restored
	/// value shows at once.
	/// </summary>
	public void SetDefaultAndSave () {
		Debug.Log ("location setting to default and saving");
		mapCallString = defaultMapCallString;
		gameSave.SetLevelCallString (gameObject.name, mapCallString);
		SetToSave ();
	}

	static Sprite[] mapCircles;
	static mapLocation mousingOver;
	public bool GetMouseOver () {
		if (fgm.cutscene) {
			return false;
		}
		return GetComponent <Collider2D> ().OverlapPoint (Camera.main.ScreenToWorldPoint (FInput.mousePosition));

	}

	/// <summary>
	/// The current best hover distance, shared by all locations. LateUpdate resets it to 20 each
	/// frame, which sets the hover radius.
	/// </summary>
	static float mouseOverDist = 24;

	void Update () {
		if (!Application.isPlaying) {return;}
		if (fgm.cutscene) {return;}
		// While a UI element or menu has focus, every location except the avatar's host snaps its
		// fade to zero and skips the rest. During loading the inner test fails, so the update goes
		// on as normal.
		if (loadingScreen.isLoading || fgm.cutscene || skitButton.overlapping || goButton.overlapping || shopButton.overlapping || systemMenu.active || shop.active || partyMenu.enabled || worldMap_menuButtons.overlapping) {
			if (worldMapAvatar.inst.host != this) {
				if (!fgm.cutscene && !loadingScreen.isLoading) {
					a = 0;
					title.color = new Color (titleColor.r, titleColor.g, titleColor.b, a);
					hl.color = new Color (1, 1, 1, a * 1);
					return;
				}
			}
		}

		bool MOUSED = mousingOver == this;
		active = MOUSED || worldMapAvatar.inst.host == this;
		if (systemMenu.active) {active = false;}
		// The colors use the fade value from before this frame's change, so what is shown trails a
		// by one frame.
		title.color = new Color (titleColor.r, titleColor.g, titleColor.b, a);
		hl.color = new Color (1, 1, 1, a * 1);
		if (active) {
			a += Time.deltaTime * 8;
			if (a > 1) {a = 1;}
			if (MOUSED && FInput.GetMouseButtonDown (0)) {
				// A click counts only when no menu button is under the mouse, or when the button
				// under it belongs to this location.
				if (menuButton.CurrentMouseOver () == null || menuButton.CurrentMouseOver () == GetComponent <menuButton> ()) {
					tools.CreateFromResources ("WorldMapClick").transform.position = transform.position;
					StartCoroutine (SetPath (worldMapAvatar.inst, this));
				}
			}
		} else {
			a -= Time.deltaTime * 8;
			if (a < 0) {
				a = 0;
			}
		}

		if (revealSprite != null){
			if (worldMapAvatar.inst.host == this) {
				// The reveal sprite gains or loses 3 alpha per second, so it fades in about a
				// third of a second.
				tools.SetAlpha (revealSprite, revealSprite.color.a + Time.deltaTime * 3);
			} else {
				tools.SetAlpha (revealSprite, revealSprite.color.a - Time.deltaTime * 3);
			}
		}

		newUpdate = true;
	}

	/// <summary>
	/// Because each location claims mousingOver only when closer than the best so far, the nearest
	/// one within 20 units wins, whatever order they run in. For example, with locations 15 and 8
	/// units from the mouse, the 8-unit one ends as mousingOver.
	/// </summary>
	void LateUpdate () {
		if (newUpdate) {
			mousingOver = null;
			mouseOverDist = 20;
			newUpdate = false;
		}
		if (!blocked && !partyMenu.enabled && !TotemMenu.active && !systemMenu.active) {
			Vector2 mpp = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
			bool overlapping = GetComponent <Collider2D> ().OverlapPoint (mpp);
		
			if (Vector2.Distance (transform.position, mpp) < mouseOverDist) {
				mouseOverDist = Vector2.Distance (transform.position, mpp);
				CursorControl.hovering = true;
				mousingOver = this;
			}
		}
	}

	/// <summary>
	/// The static pathing flag lets only one path search run at a time. When the pathfinder
	/// coroutine finishes, its outPath goes to the avatar.
	/// </summary>
	public IEnumerator SetPath (worldMapAvatar mapAvatar, mapLocation ml) {
		if (pathing) {
			yield break;
		}
		pathing = true;
		yield return StartCoroutine (worldMapPathfinder.GetPath (worldMapAvatar.inst.host, ml));
		worldMapAvatar.inst.SetPath (worldMapPathfinder.outPath);
		pathing = false;
	}

	public static bool pathing = false;
}
