/*
 * Each frame this picks the custom cursor sprite from the CursorControl flags, blanks or restores
 * it for cutscenes, controller play, shops and open menus, and draws it at the mouse's world
 * position while the hardware cursor stays hidden. The same Update chooses which pause-menu
 * buttons show for the current mode, stacks the visible ones, and flips the static active flag
 * when the Menu input is pressed. While active, the button holder slides in, the cover fades up,
 * and button clicks load scenes, save, forfeit, open other menus or raise multiplayer flags. The
 * CursorControl flags are read and then cleared each frame, so a flag only changes the sprite if
 * it is set again between two Updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// This double-functional script controls the OS-level system menu, and also the cursor itself (because it renders on top of the system menu).
/// </summary>
public class systemMenu : MonoBehaviour {
	// editor-facing variables
	public GameObject buttonHolder;
	public menuButton resume;
	public menuButton restart;
	public menuButton map;
	public menuButton title;
	public menuButton save;
	public menuButton forfeit;
	public menuButton quitChallenge;
	public menuButton options;
	public menuButton feedback;
	public menuButton difficultyHolder;
	public menuButton difficultyBtn;
	public menuButton leaveMatch;
	public menuButton logout;
	public menuButton refreshMatch;
	public TextMesh saveText;
	public SpriteRenderer cover;

	// static things
	public static bool active;
	public Camera cam;
	public SpriteRenderer cursor;
	public Sprite baseCursor;
	public static systemMenu inst;

	// secret variables
	List<menuButton> bbb;
	/// <summary>
	/// Cleared by FlickerSave while its blink runs, which blocks repeat saves and stops Update from
	/// rewriting the save label during that time.
	/// </summary>
	bool canSave = true;
	/// <summary>
	/// Off-screen local position, set in Awake, that the holder drifts toward while the menu is
	/// closed.
	/// </summary>
	Vector3 buttonHide;
	/// <summary>
	/// Written in both Update and LateUpdate and read through GetMousePos.
	/// </summary>
	private static Vector3 mousePos;

	// for multiplayer
	public static bool LEAVE_MATCH_COMMAND;
	/// <summary>
	/// Both flags are only ever set to true in this class, by the leave-match and logout buttons,
	/// for other code to act on.
	/// </summary>
	public static bool LOGOUT_COMMAND;

	/// <summary> the main camera </summary>
	public static Camera Cam () {
		// These accessors read inst, which stays null until some instance's Start runs.
		return inst.cam;
	}

	public static systemMenu Inst() {
		return inst;
	}

	void Awake () {
		cam.enabled = true;
		CursorControl.Initialize();
		buttonHide = new Vector3 (0f, 500f, 0);
	}

	void Start () {
		// The first instance claims inst; a later one takes over only when the current holder's
		// GameObject is inactive in the hierarchy.
		if (inst == null || !inst.gameObject.activeInHierarchy) {
			inst = this;
		}
		cursor.transform.localScale = Vector3.one;
		// load all buttons from the hierarchy
		bbb = new List<menuButton>();
		// The order of additions is the top-to-bottom order used by the reposition loop in Update;
		// save and the two difficulty buttons are left out, so that loop never places them.
		bbb.Add(resume);
		bbb.Add(restart);
		bbb.Add(forfeit);

		bbb.Add(refreshMatch);
		bbb.Add(leaveMatch);
		bbb.Add(logout);

		bbb.Add(map);
		bbb.Add(quitChallenge);
		bbb.Add(title);
		bbb.Add(options);
		bbb.Add(feedback);
	}

	public static bool CursorVisible() {
		// Update hides the cursor by setting a null sprite, so this reports whether it is being
		// drawn.
		return inst.cursor.sprite != null;
	}

	public void SetCursorPosition() {
		// The Vector2 cast drops z, and tools.RoundVector receives the camera's z plus 3 as the
		// depth for the sprite.
		cursor.transform.position = tools.RoundVector( (Vector2)cam.ScreenToWorldPoint(FInput.mousePosition), cam.transform.position.z+3);
	}

	void Update () {
		mousePos = cam.ScreenToWorldPoint(FInput.mousePosition);
		string scene = SceneManager.GetActiveScene().name;
		quitChallenge.gameObject.SetActive(challengeEditor.inst != null || challengePlayer.inst != null);
		// hide actual cursor
		Cursor.visible = false;
		// cursor responds to hovering etc
		if (CursorControl.panning) {
			// The order of priority is panning, then aiming, then hovering, then regular; each one
			// swaps to its dark variant when HideUIElements.DarkCursor() is true.
			cursor.sprite = CursorControl.pan;
			if (HideUIElements.DarkCursor()) {
				cursor.sprite = CursorControl.pan_dark;
			}
		} else if (CursorControl.aiming) {
			cursor.sprite = CursorControl.aim;
			if (HideUIElements.DarkCursor()) {
				cursor.sprite = CursorControl.aim_dark;
			}
		} else if (CursorControl.hovering) {
			cursor.sprite = CursorControl.hover;
			if (HideUIElements.DarkCursor()) {
				cursor.sprite = CursorControl.hover_dark;
			}
		} else {
			cursor.sprite = CursorControl.regular;
			if (HideUIElements.DarkCursor()) {
				cursor.sprite = CursorControl.regular_dark;
			}
		}
		// Aiming is set again just below from the selected unit's aimingPower, so it affects the
		// sprite chosen on the next frame.
		CursorControl.hovering = false;
		CursorControl.panning = false;
		CursorControl.aiming = false;
		if (player.inst != null && player.inst.selected != null) {
			if (player.inst.selected.aimingPower != null) {
				CursorControl.aiming = true;
			}
		}

		// store the old cursor before it gets overriden
		Sprite oldCursor = cursor.sprite;

		// hide cursor in menus and cutscenes
		if (shortScreen.inst != null || introCutscene.inst != null || fgm.cutscene || loadingScreen.isLoading) {
			cursor.sprite = null;
		}
		// hide cursor when using controller
		if (peacefulAvatar.inst != null && JoystickSupport.ACTIVE && !fgm.MenuIsOpen()) {
			cursor.sprite = null;
		}
		if (Showreel.inst != null) {
			cursor.sprite = null;
		}

		// shops should always bring back the vanilla cursor
		if (shop.active) {
			// Later checks win: a shop, an open menu, a dialogue choice or a notifier brings back
			// the sprite chosen above, even if a cutscene, controller or showreel check blanked
			// it.
			cursor.sprite = oldCursor;
		}
		// losing control should too
		if (fgm.MenuIsOpen() || dialogueChoice.MAKING_CHOICE || itemNotifier.CurrentlyActive() || allyGetNotifier.CurrentlyActive()) {
			cursor.sprite = oldCursor; // so you can still see it when using the loser system
		}

		// baseline
		options.SetActive(true);
		feedback.SetActive(true);
		// Options and feedback are always offered, and the three network buttons appear only when
		// a NetGamesClient exists.
		if (NetGamesClient.inst == null) {
			logout.SetActive(false);
			leaveMatch.SetActive(false);
			refreshMatch.SetActive(false);
		}

		// what to disable depending on scenario
		if (NetGamesClient.inst != null) {
			// Only the first matching mode applies: network game, challenge, save screen, battle
			// UI, peaceful avatar, world map, then the default.
			if (fgm.InBattle() ) {
				resume.SetActive(true);
				restart.SetActive(false);
				map.SetActive(false);
				title.SetActive(true);
				save.SetActive(false);
				forfeit.SetActive(false);

				// In a network game, leave and refresh show only during battle, while logout shows
				// both in and out of battle.
				logout.SetActive(true);
				leaveMatch.SetActive(true);
				refreshMatch.SetActive(true);
			} else {
				resume.SetActive(true);
				restart.SetActive(false);
				map.SetActive(false);
				title.SetActive(true);
				save.SetActive(false);
				forfeit.SetActive(false);

				logout.SetActive(true);
				leaveMatch.SetActive(false);
				refreshMatch.SetActive(false);
			}
		} else if (challengePlayer.inst != null) {
			resume.SetActive(true);
			restart.SetActive(false);
			map.SetActive(false);
			title.SetActive(true);
			save.SetActive(false);
			forfeit.SetActive(false);
		} else if (scene == "saveScreen") {
			save.SetActive(false);
			title.SetActive(true);
			resume.SetActive(true);
			restart.SetActive(false);
			map.SetActive(false);
			forfeit.SetActive(false);
		} else if (totalUI.inst != null) {
			save.SetActive(false);
			title.SetActive(true);
			// Once the defeat screen is up, restart and map replace resume; otherwise forfeit
			// shows unless mapInfo sets noForfeit, and it also shows when there is no mapInfo.
			if (defeat.inst != null && defeat.inst.defeatObject.activeInHierarchy) {
				resume.SetActive(false);
				restart.SetActive(true);
				map.SetActive(true);
				forfeit.SetActive(false);
			} else {
				resume.SetActive(true);
				restart.SetActive(false);
				map.SetActive(false);
				forfeit.SetActive(mapInfo.inst == null || !mapInfo.inst.noForfeit);
			}
		} else if (peacefulAvatar.inst != null) {
			save.SetActive(false);
			title.SetActive(true);
			resume.SetActive(true);
			restart.SetActive(false);
			map.SetActive(true);
			if (preventExitToMap.inst != null) {
				map.SetActive( false );
			}
			forfeit.SetActive(false);
		} else if (worldMapAvatar.inst != null) {
			resume.SetActive(true);
			restart.SetActive(false);
			map.SetActive(false);
			title.SetActive(true);
			forfeit.SetActive(false);
			// While FlickerSave runs, neither the button nor its label is touched here, so the
			// blink and the "Game saved!" text stay in control.
			if (canSave) {
				save.SetActive( true );
				gameSave cs = fgm.CurrentSave();
				saveText.text = cs.saveName + "\n" + cs.lastLocName + "\n" + cs.percent + "%";
			}
		} else {
			resume.SetActive(true);
			restart.SetActive(false);
			map.SetActive(false);
			title.SetActive(true);
			save.SetActive(false);
			forfeit.SetActive(false);
		}

		difficultyHolder.gameObject.SetActive(false);
		difficultyBtn.gameObject.SetActive(false);

		// reposition buttons
		Vector3 pos = new Vector3(-4f, 40f, 0);
		int placement = 0;
		// Visible buttons are handed home positions in bbb order, starting at (-4, 40) and
		// stepping down 25 each, so hidden ones leave no gap; four visible buttons land at y 40,
		// 15, -10 and -35.
		for (int i = 0; i < bbb.Count; i++) {
			if (bbb[i].gameObject.activeSelf) {
				bbb[i].SetHome(pos);
				if (placement == 0) {
					pos += new Vector3(0f, -25f, 0f);
					placement = 1;
				} else {
					pos += new Vector3(0f, -25f, 0f);
					placement = 0;
				}
			}
		}

		// truously make sure the cursor and cam work
		cam.enabled = true;
		SetCursorPosition();
		cursor.enabled = true;

		// The toggle is refused during cutscenes, on the title scene, and while a short screen,
		// loading screen or post-battle screen is up, but SystemButton.clicked is cleared either
		// way.
		if (FInput.GetButtonDown("Menu") || SystemButton.clicked) {
			SystemButton.clicked = false;
			if (!fgm.Cutscene()) {
				if (SceneManager.GetActiveScene().name != "newTitle") {
					if (!shortScreen.Active()) {
						if (!loadingScreen.LoadingScreenStillUp()) {
							if (!NewPostBattleScreen.Active()) {
								soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
								active = !active;
								if (active) {
									cursor.enabled = true;
								}
							}
						}
					}
				}
			}
		}

		// turn off if you already won
		if (winner.inst != null) {
			// A finished win forces the menu shut every frame.
			if (winner.inst.alreadyWon) {
				active = false;
			}
		}

		// mutually exclusive menu & preventers
		if (active) {
			// Opening this menu closes the party, totem, options and dream menus, so only one of
			// them is up at a time.
			partyMenu.enabled = false;
			TotemMenu.active = false;
			OptionsMenu.active = false;
			DreamMenu.active = false;
		}
		// Cutscenes and the title scene close the menu even if it was just toggled on above.
		if (fgm.Cutscene() || SceneManager.GetActiveScene().name == "newTitle") {
			active = false;
		}

		// display things depending on state
		if (active) {
			// The holder covers 14*deltaTime of the remaining distance each frame, and the cover
			// gains 4 alpha per second up to a cap of 0.75, which takes about 0.19 s from clear.
			buttonHolder.transform.localPosition = Vector3.Lerp(buttonHolder.transform.localPosition, Vector3.zero, Time.deltaTime * 14f);
			tools.SetAlpha(cover,cover.color.a + Time.deltaTime*4f);
			if (cover.color.a > 0.75f) {
				tools.SetAlpha(cover,0.75f);
			}
			// Every button is polled through ClickOff with no early return, so more than one
			// handler could run in the same frame.
			if (resume.ClickOff()) {
				active = false;
				soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
			}
			if (restart.ClickOff()) {
				// On the defeat screen, restart records the defeat and clears the battle reward
				// before reloading the current level.
				if (defeat.inst != null && defeat.inst.defeatObject.activeInHierarchy) {
					fgm.GetCaravan().Defeat();
					fgm.ClearBattleReward();
				}
				soundPlayer.PlayFromResources("sounds/equipWeapon",1f,1f);
				loadingScreen.LoadLevel (Application.loadedLevel, string.Empty, 0, true);
			}
			if (map.ClickOff()) {
				if (defeat.inst != null && defeat.inst.defeatObject.activeInHierarchy) {
					fgm.GetCaravan().Defeat(); // avoid story end due to leaving map
				}
				soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
				loadingScreen.LoadLevel (-1, "abbolMap", 0, true);
			}
			if (title.ClickOff()) {
				soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
				loadingScreen.LoadLevel (-1, "newTitle", 0, true);
			}
			// A click during the blink does nothing, because canSave is false then.
			if (save.ClickOff() && canSave) {
				soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
				fgm.SaveCurrent();
				soundPlayer.PlayFromResources("sounds/save1",1f,1f);
				StartCoroutine(FlickerSave());
			}
			if (forfeit.ClickOff() ) {
				unit[] TTT = manager.AllUnits();
				foreach (unit T in TTT) {
					// Forfeit kills every living unit on the player's team and only closes the
					// menu; it loads no scene itself.
					if (T != null && !T.Dead() && T.team == player.Team()) {
						T.Die(null, true, false );
					}
				}
				active = false;
			}
			if (quitChallenge.ClickOff()) {
				soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
				// Unlike the title button, this sets TitleMenu.overrideCurrent and passes an extra
				// true to LoadLevel.
				TitleMenu.overrideCurrent = 5;
				loadingScreen.LoadLevel (-1, "newTitle", 0, false, true);
			}
			if (options.ClickOff()) {
				// Clearing active here keeps the block at the top from shutting OptionsMenu again
				// on the next frame.
				OptionsMenu.active = true;
				soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
				active = false;
			}
			if (feedback.ClickOff()) {
				FeedbackMenu.active = true;
				soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
				active = false;
			}

			// multi
			if (leaveMatch.ClickOff()) {
				LEAVE_MATCH_COMMAND = true;
				active = false;
			}
			if (refreshMatch.ClickOff()) {
				// Refresh only raises a request flag on NetSocket and closes the menu.
				NetSocket.req_REFRESH_STATES = true;
				active = false;
			}
			if (logout.ClickOff()) {
				LOGOUT_COMMAND = true;
				active = false;
			}

		} else {
			// Closing slides more slowly (5) but fades faster, at 8 alpha per second, so a cover
			// at 0.75 clears in about 0.09 s.
			buttonHolder.transform.localPosition = Vector3.Lerp(buttonHolder.transform.localPosition, buttonHide, Time.deltaTime * 5f);
			tools.SetAlpha(cover,cover.color.a - Time.deltaTime*8f);
			if (cover.color.a < 0f) {
				tools.SetAlpha(cover,0f);
			}
		}
	}

	void LateUpdate() {
		// LateUpdate runs after every Update, so the cursor matches any camera movement made
		// during the frame.
		mousePos = cam.ScreenToWorldPoint(FInput.mousePosition);
		SetCursorPosition();
	}

	public static UnityEngine.Vector2 GetMousePos() {
		// World-space position as of the latest Update or LateUpdate.
		return mousePos;
	}

	IEnumerator FlickerSave() {
		canSave = false;
		saveText.text = "Game saved!";
		// Five off-on cycles of 0.05 s each make a blink of about 0.5 s, after which saving is
		// allowed again.
		for (int i = 0;i < 5;i ++) {
			save.SetActive( false );
			yield return new WaitForSeconds( 0.05f );
			save.SetActive( true );
			yield return new WaitForSeconds( 0.05f );
		}
		canSave = true;
	}
}
