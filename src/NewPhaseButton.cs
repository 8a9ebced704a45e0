/*
 * Shows the phase button for the current manager state. Refresh runs when the state changes or
 * when custom text is set or cleared; it slides the colour tag at the state's index out to x = -90
 * and writes that state's text, while Update eases every tag back toward x = 1 each frame. Custom
 * text longer than two characters takes over slot 4 of texts and colors. Update also hides the
 * graphics during cutscenes, open menus, aiming and some preparation, and passes clicks to
 * manager.PressPhaseButton.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewPhaseButton : MonoBehaviour {
	
	private menuButton mb;
	/// <summary>
	/// Starts at -1, so the first valid state always counts as a change.
	/// </summary>
	private int PREVPHASE = -1;
	public List<SpriteRenderer> colors;
	public readOut tm;
	public TextMesh darkText;
	public string[] texts;

	public GameObject graphicsHolder;

	public Color darkColor;
	public Color darkHighlight;
	public SpriteRenderer mainTag;

	public string custom_text = string.Empty;
	public Color custom_color = Color.white;

	public static NewPhaseButton inst;

	private Vector3 localHome;

	/// <summary>
	/// A one-shot override: Update moves the button there for a single frame and then clears the
	/// flag, so callers must set it every frame to keep it there.
	/// </summary>
	public static Vector3 OVERRIDE_WORLDPOS = Vector3.zero;
	public static bool OVERRIDING_TO_WORLDPOS = false;

	public void SetCustom(string text, Color col) {
		// The same text returns early, so a new colour with unchanged text is ignored.
		if (custom_text.Equals(text)) return;
		custom_text = text;
		texts[4] = custom_text;
		custom_color = col;
		Refresh();
	}

	public void ClearCustom() {
		if (custom_text.Equals(string.Empty)) return;
		custom_text = string.Empty;
		Refresh();
	}

	void Awake() {
		graphicsHolder.SetActive(false);
		inst = this;
	}

	public menuButton Button() {
		return mb;
	}

	void Start () {
		localHome = transform.localPosition;
		mb = GetComponent<menuButton>();
		graphicsHolder.SetActive(false);

		if (HideUIElements.MakePhaseButtonDark()) {
			darkText.GetComponent<MeshRenderer>().enabled = true;
			tm.GetComponent<MeshRenderer>().enabled = false;
			for (int i=0; i<colors.Count; ++i) {
				colors[i].color = darkColor;
			}
			SpriteRenderer[] subtags = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer sr in subtags)
				sr.color = darkColor;
			mainTag.color = darkColor;
			GetComponent<menuButton>().highlights[0] = darkHighlight;
			GetComponent<menuButton>().clicks[0] = darkHighlight;
		} else {
			darkText.GetComponent<MeshRenderer>().enabled = false;
			tm.GetComponent<MeshRenderer>().enabled = true;
		}
	}
	void OnEnable() {
		graphicsHolder.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
		mb.wobble = !OVERRIDING_TO_WORLDPOS;
		if (OVERRIDING_TO_WORLDPOS) {
			transform.position = OVERRIDE_WORLDPOS;
			OVERRIDING_TO_WORLDPOS = false;
		} else {
			transform.localPosition = localHome;
		}
		if (fgm.cutscene || manager.cannotExecute || fgm.MenuIsOpen() || player.Aiming() || HideUIElements.HidePhaseButton()) {
			graphicsHolder.SetActive(false);
		} else {
			graphicsHolder.SetActive(true);
		}
		if (partyMenu.Preparing() && partyMenu.inst.GetDraft().Length == 0 && !mapInfo.inst.skipPreparation) {
			graphicsHolder.SetActive(false);
		}

		for (int i=0; i<colors.Count; ++i) {
			Vector3 lp = colors[i].transform.localPosition;
			// Example: at a deltaTime of 0.016, a tag at x = -90 moves 16% of the way, to about
			// -75.4, and then keeps closing on 1; z is left unchanged.
			colors[i].transform.localPosition = Vector3.Lerp(lp, new Vector3(1f, 0f, lp.z), Time.deltaTime*10f);
		}
		if (PREVPHASE != manager.GetCurrentState())
			Refresh();
		// Custom text "wait", in any letter case, leaves the button shown but unclickable.
		mb.active = graphicsHolder.activeInHierarchy && !custom_text.ToLower().Equals("wait");
		if (mb.ClickOff() && graphicsHolder.activeInHierarchy) {
			manager.PressPhaseButton();
			fgm.inst.StartCoroutine(tools.FlickerButton(mb));
		}
		// Writes the per-frame text only when no custom text of two or more characters is set.
		if (manager.GetCurrentState() >= 0 && texts.Length > manager.GetCurrentState() && custom_text.Length < 2) {
			tm.SetText(texts[manager.GetCurrentState()]);
		}

	}

	private void Refresh() {
		int state = manager.GetCurrentState();
		if (custom_text.Length > 2) {
			state = 4;
			colors[4].color = custom_color;
			texts[4] = custom_text;
		}
		if (state < 0) return;
		if (state != PREVPHASE) {
			for (int i=0; i<colors.Count; ++i) {
				if (i == state) {
					colors[i].transform.localPosition = new Vector3(-90f, 0f, -0.5f);
				} else {
					if (i == PREVPHASE) {
						colors[i].transform.localPosition = new Vector3(1f, 0f, -0.3f);
					} else {
						colors[i].transform.localPosition = new Vector3(1f, 0f, -0.2f);
					}
				}
			}
		}
		if (texts.Length > state) {
			tm.SetText(texts[state]);
		}
		PREVPHASE = state;
	}
}
