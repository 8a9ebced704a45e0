using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tip box, one page at a time. A click on the box turns to the next page. On the last page it
/// closes the box if the tips allow it: a tip set with canClickOut, or an important tip set with
/// clickToContinue. canClickOut also lets a click outside the box close it at any page. Important
/// tips are the modal ones (errors, notices, the pop-ups under Tooltip_*) and pause the battle.
/// The pop-ups hide mainBox for spriteOnlyBox and close the box by raising EXIT.
/// </summary>
public class Tooltip : MonoBehaviour {
	public static Tooltip inst;
	public static bool EXIT;
	public static bool PauseGame { get { return ShowingImportantTip(); } }

	public Camera cam;
	public GameObject mainBox;
	public GameObject spriteOnlyBox;
	public TextMesh title;
	public TextMesh text;
	public PrefCheckbox checkbox;
	public TextMesh checkboxLabel;

	List<Tip> tips = new List<Tip>();
	int page;
	bool showing, important, canClickOut, clickToContinue;
	int openedFrame = -1;
	Vector3 mainScale, spriteScale;

	void Awake() {
		inst = this;
		mainScale = mainBox.transform.localScale;
		spriteScale = spriteOnlyBox.transform.localScale;
		Close();
	}

	public static bool Active() {
		return inst != null && inst.showing;
	}

	public static bool ShowingImportantTip() {
		return Active() && inst.important;
	}

	public static void Set(string title, string text, bool canClickOut = false) {
		Set(new List<Tip> { new Tip(title, text) }, canClickOut);
	}

	public static void Set(List<Tip> tips, bool canClickOut = false) {
		if (inst != null) {
			inst.Open(tips, false, canClickOut, false);
		}
	}

	/// <summary>
	/// Tips over a menu; shown the same way as Set.
	/// </summary>
	public static void MenuTipSet(List<Tip> tips, bool canClickOut) {
		Set(tips, canClickOut);
	}

	public static void SetImportant(string title, string text, bool canClickOut = false, bool clickToContinue = true) {
		SetImportant(new List<Tip> { new Tip(title, text) }, canClickOut, clickToContinue);
	}

	public static void SetImportant(List<Tip> tips, bool canClickOut = false, bool clickToContinue = true) {
		if (inst != null) {
			inst.Open(tips, true, canClickOut, clickToContinue);
		}
	}

	/// <summary>
	/// Shows what an enemy type's tattle tips tell about it.
	/// </summary>
	public static void Tattle(EnemyTypeInfo info) {
		Set(info.tattle, true);
	}

	public static void Clear() {
		if (inst != null) {
			inst.Close();
		}
	}

	/// <summary>
	/// Stretches the box to n times its height.
	/// </summary>
	public void SetLengthScale(int n) {
		mainBox.transform.localScale = new Vector3(mainScale.x, mainScale.y * n, mainScale.z);
		spriteOnlyBox.transform.localScale = new Vector3(spriteScale.x, spriteScale.y * n, spriteScale.z);
	}

	/// <summary>
	/// Shows a checkbox under the text that sets the PlayerPrefs flag pref.
	/// </summary>
	public void ConfigureCheckbox(string label, string pref, bool defaultOn) {
		checkbox.pref = pref;
		checkbox.defaultOn = defaultOn;
		checkbox.gameObject.SetActive(true);
		checkbox.Refresh();
		checkboxLabel.text = label;
	}

	void Open(List<Tip> newTips, bool isImportant, bool clickOut, bool toContinue) {
		tips = new List<Tip>(newTips);
		page = 0;
		important = isImportant;
		canClickOut = clickOut;
		clickToContinue = toContinue;
		showing = tips.Count > 0;
		openedFrame = Time.frameCount;
		EXIT = false;
		SetLengthScale(1);
		if (checkbox != null) {
			checkbox.gameObject.SetActive(false);
		}
		if (showing) {
			ShowPage();
		} else {
			Close();
		}
	}

	void ShowPage() {
		Tip t = tips[page];
		mainBox.SetActive(true);
		spriteOnlyBox.SetActive(false);
		title.text = t.title;
		text.text = t.text;
		if (t.button != null) {
			TotemMenu.Flash(t.button.gameObject, false, -1f);
		}
	}

	void Close() {
		showing = false;
		important = false;
		tips.Clear();
		mainBox.SetActive(false);
		spriteOnlyBox.SetActive(false);
		if (checkbox != null) {
			checkbox.gameObject.SetActive(false);
		}
		SetLengthScale(1);
	}

	bool OverBox() {
		GameObject box = mainBox.activeSelf ? mainBox : spriteOnlyBox;
		Collider2D col = box.GetComponent<Collider2D>();
		Camera c = cam != null ? cam : Camera.main;
		return col != null && c != null && col.OverlapPoint(c.ScreenToWorldPoint(FInput.mousePosition));
	}

	void Update() {
		if (EXIT) {
			EXIT = false;
			Close();
		}
		if (!showing || openedFrame == Time.frameCount || !FInput.GetMouseButtonDown(0)) {
			return;
		}
		if (!OverBox()) {
			if (canClickOut) {
				Close();
			}
		} else if (page < tips.Count - 1) {
			if (!important || clickToContinue) {
				page++;
				ShowPage();
			}
		} else if (important ? clickToContinue : canClickOut) {
			Close();
		}
	}
}
