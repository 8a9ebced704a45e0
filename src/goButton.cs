/*
 * Shows a Go or Visit button on the world map while the avatar stands on a visitable location, and
 * loads that location's level when pressed. Update hides it by setting the target alpha a to 0
 * during loading, cutscenes, menus or an open confirmation, and LateUpdate fades the sprite toward
 * a. Clicks, PressButton and the speed-debug flag all reach TryGo, which asks for confirmation
 * first on no-return locations.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class goButton : MonoBehaviour {
	Sprite[] frames;
	Collider2D col;
	SpriteRenderer sr;
	Sprite[] goFrames;
	Sprite[] visitFrames;
	public static goButton inst;
	public static bool overlapping;
	float a;
	public TextMesh text;
	bool justPressed;
	Coroutine currentConfirmRtn;

	void Awake () {
		inst = this;
		goFrames = Resources.LoadAll<Sprite>("goButton");
		visitFrames = Resources.LoadAll<Sprite>("visitButton");
		frames = goFrames;
		col = GetComponent<Collider2D>();
		sr = GetComponent<SpriteRenderer>();
		sr.enabled = true;
	}

	void Update () {
		overlapping = false;
		sr.enabled = true;

		if(loadingScreen.isLoading || fgm.cutscene || systemMenu.active || shop.active || partyMenu.enabled || TotemMenu.active) {
			a = 0;
			return;
		}

		worldMapNode cur = worldMapAvatar.inst.host;
	

		if(cur == null || !(cur is mapLocation)) {
			a = 0;
			return;
		}

	
		if(currentConfirmRtn != null) {
			a = 0;
			return;
		}

		string mapString = ((mapLocation)cur).mapCallString;


		if(mapString == "noVisit") {
			a = 0;
			return;
		}
		// Any map string containing this substring gets the Visit label; null and other strings
		// get Go.
		if(mapString != null && mapString.Contains("eaceful")) {
			frames = goFrames; 
			text.text = "Visit";
		}
		else {
			text.text = "Go";
			frames = goFrames;
		}

	
		a = 1;

		Vector2 dot = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		// Because && binds tighter than ||, the debug flag with a matching location triggers even
		// without a mouse overlap.
		if(col.OverlapPoint(dot) && !partyMenu.enabled && !shop.active || (debugSpeedPlayer.HITTINGBUTTONS && debugSpeedPlayer.desiredLocation == (mapLocation)cur)) {
			sr.sprite = frames[1];
			overlapping = true;

			if(FInput.GetMouseButtonDown(0) || justPressed || (debugSpeedPlayer.HITTINGBUTTONS && debugSpeedPlayer.desiredLocation == (mapLocation)cur)) {
				StartCoroutine(tools.FlickerSprite(sr, false));
				soundPlayer.PlayFromResources("sounds/goToBattle", 1, 1f);
				TryGo(cur);
			}
			
		}
		else {
			sr.sprite = frames[0];	
		}
		// justPressed is cleared only here, so a PressButton call made while an early return hides
		// the button waits for the next frame that gets this far.
		justPressed = false;
	}

	public void PressButton () {
		justPressed = true;
	}

	public void TryGo (worldMapNode w) {
		
		mapLocation m = (mapLocation)w;
		if(m.noReturn) {
			// Keeping the coroutine handle hides the button and blocks new presses until the
			// dialogue ends.
			currentConfirmRtn = StartCoroutine(DoConfirmForNoReturn(w));
		}
		else {
			Go(w);
		}
	}

	IEnumerator DoConfirmForNoReturn (worldMapNode w) {
		Coroutine c = ConfirmationDialogue.inst.Decide("You may not return to here for\nsome time. Are you sure?", "Yes", "No");
		if(c != null) {
			yield return c;
			if(ConfirmationDialogue.inst.decidedYes) {
				soundPlayer.PlayFromResources("sounds/goToBattle", 1, 1f);
				Go(w);
			}
		}
		else {
			// With no dialogue, waits a frame and clears the handle without going.
			yield return null;
			currentConfirmRtn = null;
			yield break;
		}
		currentConfirmRtn = null;
	}

	public void Go (worldMapNode w) {
		loadingScreen.LoadLevel(-1, ((mapLocation)w).mapCallString, 0, true, false);
		fgm.currentlyVisiting = w.name;
	}

	void LateUpdate () {
		float t = tools.FloatMoveTo(sr.color.a, a, Time.deltaTime*5);
		tools.SetAlpha(sr, t);
	}

}
