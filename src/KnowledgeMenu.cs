/*
 * Runs the knowledge overlay. Update flips an active flag from the k key or the eye button, and
 * one coroutine started in Awake watches that flag to play the fade and eyelid sequence that shows
 * or hides the viewport. The static inst lets other code query Active or call OpenFromInspect. The
 * camera stays enabled while the menu is on or the dark cover is still visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KnowledgeMenu : MonoBehaviour {
	
	private static bool DISABLED = true;

	public static bool AVAILABLE = false;

	public static KnowledgeMenu inst;

	public menuButton eyeButton;

	public menuButton bg;
	private bool active;

	public Camera cam;
	private CamCanRumble camRumble;

	private Vector3 maskScale;

	public KnowledgeViewport viewport;
	public SpriteRenderer darkCover;
	public KnowledgeEyelids[] eyelids;

	public static bool Active() {
		if (inst == null) {
			return false;
		}
		if (inst.gameObject == null) {
			return false;
		}
		return inst.isActiveAndEnabled && inst.active;
	}

	public static bool Available() {
		return AVAILABLE;
	}

	void Update() {
		if (!AVAILABLE) {
			active = false;
			return;
		}
		if (Input.GetKeyDown("k") || eyeButton.ClickOff()) {
			Toggle();
		}
		// The eye button shows only while the menu is open, on the world map, or during
		// preparations.
		if (Active() || worldMapAvatar.inst != null || preparationsMenu.preparing) {
			eyeButton.gameObject.SetActive(true);
		}
		else {
			eyeButton.gameObject.SetActive(false);
		}
		bg.active = Active();
		bg.blocker = Active();

		// While DISABLED is set, availability ends as soon as the menu is closed.
		if (!Active() && DISABLED) {
			AVAILABLE = false;
		}

		cam.enabled = (active || darkCover.color.a > 0);

	}

	public static void OpenFromInspect(string name, bool do_override = false) {
		if (inst == null) {
			return;
		}
		if (!CanOpenTo(name)) {
			return;
		}

		// From a closed menu the page appears at once without the eyelid transition; an already
		// open menu animates to it and restarts history.
		if (!inst.active || !inst.viewport.gameObject.activeSelf) {
			if (do_override) {
				AVAILABLE = true;
			}
			if (!inst.active) {
				soundPlayer.PlayFromResources("sounds/Knowledge_OpenMenu");
			}
			inst.active = true;
			inst.viewport.DisplayInstantly(name);
		}
		else {
			inst.viewport.OpenTo(name);
		}
	}


	private static bool CanOpenTo(string name) {
		if (inst == null) {
			return false;
		}
		if (DISABLED) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each pass handles one opening and then one closing. Opening from a hidden state fades the
	/// cover in at 12 per second, roughly a twelfth of a second, snaps the lids shut, then opens
	/// them onto the viewport. Closing shuts the lids, swaps in the opaque cover and fades it out
	/// at half that rate.
	/// </summary>
	private IEnumerator ToggleActiveRtn() {
		while (true) {

			// Keep this here always lmao
			yield return 1;

			if (active) {

				if (darkCover.color.a < 1 || !viewport.gameObject.activeSelf) {
					foreach (KnowledgeEyelids k in eyelids) {
						k.OpenInstant();
					}
					tools.SetAlpha(darkCover, 0);
					darkCover.enabled = true;
					viewport.gameObject.SetActive(false);
					while (darkCover.color.a < 1) {
						tools.MoveAlphaTo(darkCover, 1, Time.deltaTime * 12);
						yield return 1;
					}
					camRumble.doRumble(2, 0.2f);
					foreach (KnowledgeEyelids k in eyelids) {
						k.CloseInstant();
					}
					yield return 1;
					darkCover.enabled = false;
					viewport.gameObject.SetActive(true);
					yield return StartCoroutine(Transition(false));
				}
				else {
					darkCover.enabled = false;
					foreach (KnowledgeEyelids k in eyelids) {
						k.OpenInstant();
					}
				}


				// Stay on until closed
				while (active) {
					yield return 1;
				}
			}

			if (!active) {

				if (darkCover.color.a > 0 || viewport.gameObject.activeSelf) {
					foreach (KnowledgeEyelids k in eyelids) {
						k.OpenInstant();
					}
					yield return StartCoroutine(Transition());
					yield return 1;
					darkCover.enabled = true;
					tools.SetAlpha(darkCover, 1);
					yield return 1;
					viewport.gameObject.SetActive(false);
					while (darkCover.color.a > 0) {
						tools.MoveAlphaTo(darkCover, 0, Time.deltaTime * 6);
						yield return 1;
					}
				}
				else {
					viewport.gameObject.SetActive(false);
					darkCover.enabled = false;
				}
				// Stay off until opened
				while (!active) {
					yield return 1;
				}
			}
		}
	}

	public void Toggle() {
		active = !active;
		if (active) {
			soundPlayer.PlayFromResources("sounds/Knowledge_OpenMenu");
		}
		else {
			soundPlayer.PlayFromResources("sounds/Knowledge_PageTurn");
		}
	}

	public void Exit() {
		if (active) {
			Toggle();
		}
	}

	void Awake() {
		inst = this;
		camRumble = cam.GetComponent<CamCanRumble>();
		cam.gameObject.SetActive(true);
		StartCoroutine(ToggleActiveRtn());
	}

	/// <summary>
	/// Steps every eyelid coroutine by hand once per frame so all lids move together. It ends when
	/// none has work left or after 10000 frames. With start true it closes the lids and rumbles the
	/// camera at the end; with false it opens them.
	/// </summary>
	public IEnumerator Transition(bool start = true)
	{
		IEnumerator[] rtns = new IEnumerator[eyelids.Length];
		for (int x = 0; x < eyelids.Length; x++) {
			if (start) {
				rtns[x] = eyelids[x].Close();
			}
			else {
				rtns[x] = eyelids[x].Open();
			}
		}
		bool donnn = true;
		int overrideToExit = 0;
		while (donnn) {
			yield return 1;
			overrideToExit++;
			if (overrideToExit > 10000) {
				break;
			}
			donnn = false;
			for (int r = 0; r < rtns.Length; r++) {
				if (rtns[r].MoveNext()) {
					donnn = true;
				}
			}
		}
		if (start)
			camRumble.doRumble(2, 0.2f);
	}
}
