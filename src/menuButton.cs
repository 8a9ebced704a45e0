using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clickable menu button. The cursor (FInput.mousePosition) is read through the button's camera
/// against its Collider2D. Only the front-most hovered button counts as under the mouse: the one
/// seen by the camera of highest depth, then nearest to that camera, then drawn last. A blocker is
/// a backdrop button (a menu's shadow) that takes the mouse from everything behind it.
/// Click states last from one Update of the button to its next, so each reader sees a click once.
/// </summary>
public class menuButton : MonoBehaviour {
	public bool active = true;
	public bool blocker;
	public Camera overrideCam;

	// Colours of sprites[i] when idle, hovered and held down.
	public SpriteRenderer[] sprites;
	public Color[] regulars;
	public Color[] highlights;
	public Color[] clicks;
	public TextMesh[] texts;

	// Parts that the owning menu fills in (labels, icons, sub-buttons).
	public TextMesh[] config_texts;
	public SpriteRenderer[] config_sprites;
	public Component[] config_others;

	// Sways the button about its home.
	public bool wobble;
	public bool wobbleOnMouseOver;
	public float wobbleAmt = 1f;
	public float wobbleSpeed = 2f;

	// Raised while tools.FlickerButton is flickering it.
	public bool flickering;

	static readonly List<menuButton> live = new List<menuButton>();
	static menuButton mouseOver;
	static int mouseOverFrame = -1;

	bool clickOn, clickOff, toggled, doubleClickUsed;
	Vector3 home;
	bool homed;
	Collider2D col;

	void Awake() {
		if (!homed) {
			home = transform.localPosition;
		}
		col = GetComponent<Collider2D>();
	}

	void OnEnable() {
		live.Add(this);
	}

	void OnDisable() {
		live.Remove(this);
		ResetClicks();
		ResetState();
	}

	public Camera Cam() {
		if (overrideCam != null) {
			return overrideCam;
		}
		return Camera.main;
	}

	public void SetCamera(Camera c) {
		overrideCam = c;
	}

	public Collider2D Collider() {
		if (col == null) {
			col = GetComponent<Collider2D>();
		}
		return col;
	}

	/// <summary>
	/// Under the cursor as its camera sees it, whether or not another button is in front.
	/// </summary>
	bool UnderCursor() {
		if (!active || !isActiveAndEnabled) {
			return false;
		}
		Camera c = Cam();
		Collider2D cl = Collider();
		if (c == null || !c.isActiveAndEnabled || cl == null || !cl.enabled) {
			return false;
		}
		return cl.OverlapPoint(c.ScreenToWorldPoint(FInput.mousePosition));
	}

	static bool InFront(menuButton a, menuButton b) {
		float da = a.Cam().depth, db = b.Cam().depth;
		if (da != db) {
			return da > db;
		}
		float za = a.transform.position.z, zb = b.transform.position.z;
		if (za != zb) {
			return za < zb;
		}
		SpriteRenderer sa = a.GetComponent<SpriteRenderer>(), sb = b.GetComponent<SpriteRenderer>();
		return (sa != null ? sa.sortingOrder : 0) > (sb != null ? sb.sortingOrder : 0);
	}

	/// <summary>
	/// The front-most button under the cursor this frame, or null.
	/// </summary>
	public static menuButton CurrentMouseOver() {
		if (mouseOverFrame != Time.frameCount) {
			mouseOverFrame = Time.frameCount;
			mouseOver = null;
			foreach (menuButton b in live) {
				if (b != null && b.UnderCursor() && (mouseOver == null || InFront(b, mouseOver))) {
					mouseOver = b;
				}
			}
		}
		if (mouseOver != null && !mouseOver.isActiveAndEnabled) {
			return null;
		}
		return mouseOver;
	}

	public static bool Hovering() {
		return CurrentMouseOver() != null;
	}

	/// <summary>
	/// The clickable button nearest to screenPos on screen; dist is in pixels.
	/// </summary>
	public static menuButton ClosestButton(Vector3 screenPos, out float dist) {
		menuButton best = null;
		dist = float.MaxValue;
		foreach (menuButton b in live) {
			if (b == null || !b.active || b.blocker || !b.isActiveAndEnabled || b.Collider() == null || !b.Collider().enabled) {
				continue;
			}
			Camera c = b.Cam();
			if (c == null || !c.isActiveAndEnabled) {
				continue;
			}
			Vector2 p = b.ScreenPosition();
			if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) {
				continue;
			}
			float d = Vector2.Distance(p, (Vector2)screenPos);
			if (d < dist) {
				dist = d;
				best = b;
			}
		}
		return best;
	}

	public Vector2 ScreenPosition() {
		Vector3 centre = Collider() != null ? Collider().bounds.center : transform.position;
		return Cam().WorldToScreenPoint(centre);
	}

	public bool MouseOver() {
		return CurrentMouseOver() == this;
	}

	/// <summary>
	/// The frame the left button went down over this button.
	/// </summary>
	public bool ClickOn() {
		return clickOn;
	}

	/// <summary>
	/// Held down since it was pressed on this button, wherever the cursor is now.
	/// </summary>
	public bool Click() {
		return FInput.clicked_down_on == this && FInput.GetMouseButton(0);
	}

	/// <summary>
	/// The frame the left button was released over this button after being pressed on it.
	/// </summary>
	public bool ClickOff() {
		return clickOff;
	}

	public bool DoubleClickOn() {
		return !doubleClickUsed && FInput.DoubleClick(true) && MouseOver();
	}

	public void ResetDoubleClick() {
		doubleClickUsed = true;
	}

	/// <summary>
	/// Flips on every click.
	/// </summary>
	public bool ToggledOn() {
		return toggled;
	}

	public void SetClickOn(bool b) {
		clickOn = b;
	}

	public void SetClickOff(bool b) {
		clickOff = b;
	}

	public void ResetClicks() {
		clickOn = false;
		clickOff = false;
		if (FInput.clicked_down_on == this) {
			FInput.clicked_down_on = null;
		}
	}

	/// <summary>
	/// Back to the idle look.
	/// </summary>
	public void ResetState() {
		Paint(regulars);
	}

	public unit BelongsToUnit() {
		return GetComponentInParent<unit>();
	}

	public Vector3 GetHome() {
		return home;
	}

	/// <summary>
	/// The local position the button eases to.
	/// </summary>
	public void SetHome(Vector3 v) {
		home = v;
		homed = true;
	}

	public void SetActive(bool b) {
		gameObject.SetActive(b);
	}

	void Paint(Color[] colors) {
		if (sprites == null || colors == null) {
			return;
		}
		for (int i = 0; i < sprites.Length && i < colors.Length; i++) {
			if (sprites[i] != null) {
				sprites[i].color = colors[i];
			}
		}
	}

	void Update() {
		clickOn = false;
		clickOff = false;
		if (!FInput.DoubleClick()) {
			doubleClickUsed = false;
		}

		bool over = MouseOver();
		if (over) {
			CursorControl.hovering = true;
			if (FInput.GetMouseButtonDown(0)) {
				clickOn = true;
				FInput.clicked_down_on = this;
			}
		}
		if (FInput.GetMouseButtonUp(0) && FInput.clicked_down_on == this && over) {
			clickOff = true;
			toggled = !toggled;
		}

		if (Click()) {
			Paint(clicks);
		} else if (over) {
			Paint(highlights);
		} else {
			Paint(regulars);
		}

		bool swaying = wobble || (wobbleOnMouseOver && over);
		if (homed || wobble || wobbleOnMouseOver) {
			Vector3 goal = home;
			if (swaying) {
				goal += new Vector3(0f, Mathf.Sin(Time.time * wobbleSpeed) * wobbleAmt, 0f);
			}
			transform.localPosition = Vector3.Lerp(transform.localPosition, goal, Time.deltaTime * 12f);
		}
	}
}
