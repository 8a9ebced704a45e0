using UnityEngine;

/// <summary>
/// Hover text: while the cursor is over this object's collider, defaultText is shown beside the
/// cursor in one shared text box. Works whether or not a menuButton on the object is active.
/// </summary>
public class menuMouseOver : MonoBehaviour {
	public string defaultText = "";
	public Camera overrideCam;

	static menuMouseOver current;
	static TextMesh box;

	Collider2D col;
	menuButton mb;

	void Awake() {
		col = GetComponent<Collider2D>();
		mb = GetComponent<menuButton>();
	}

	public static menuMouseOver GetCurrent() {
		return current;
	}

	public static void ResetCurrent() {
		current = null;
	}

	Camera Cam() {
		if (overrideCam != null) {
			return overrideCam;
		}
		if (mb != null) {
			return mb.Cam();
		}
		return Camera.main;
	}

	bool Hovered() {
		Camera c = Cam();
		if (col == null || !col.enabled || c == null || !c.isActiveAndEnabled) {
			return false;
		}
		return col.OverlapPoint(c.ScreenToWorldPoint(FInput.mousePosition));
	}

	/// <summary>
	/// Claims the shared box while hovered. fgm clears the claim in its Update, so it is made here.
	/// </summary>
	void LateUpdate() {
		if (Hovered() && !string.IsNullOrEmpty(defaultText)) {
			current = this;
		} else if (current == this) {
			current = null;
		}
		if (current == null && box != null) {
			box.gameObject.SetActive(false);
		}
		if (current != this) {
			return;
		}
		if (box == null) {
			box = new GameObject("menuMouseOver text").AddComponent<TextMesh>();
			box.anchor = TextAnchor.LowerLeft;
		}
		Camera c = Cam();
		Vector3 p = c.ScreenToWorldPoint(FInput.mousePosition);
		p.y += c.orthographicSize * 0.06f;
		p.z = c.transform.position.z + c.nearClipPlane + 1f;
		box.gameObject.SetActive(true);
		box.transform.position = p;
		box.text = defaultText;
	}

	void OnDisable() {
		if (current == this) {
			current = null;
			if (box != null) {
				box.gameObject.SetActive(false);
			}
		}
	}
}
