using UnityEngine;

/// <summary>
/// The totem menu. active opens and closes it; equipped holds the equipped totem power slots,
/// each named after its power (an inactive slot is empty).
/// </summary>
public class TotemMenu : MonoBehaviour {
	public static bool active;
	public static TotemMenu inst;

	public menuButton[] equipped;

	void Awake() {
		inst = this;
	}

	/// <summary>
	/// How many totem powers the current save has unlocked.
	/// </summary>
	public static int NumTotemsAvailable() {
		int n = 0;
		foreach (string f in fgm.CurrentSave().facts) {
			if (f.StartsWith("totemunlocked_")) {
				n++;
			}
		}
		return n;
	}

	/// <summary>
	/// A short white flash over g, made from g's sprite and gone after a fifth of a second. With
	/// attach it sits on g and moves with it; a width above 0 stretches it to that many units wide.
	/// Callers may move and scale the returned flash.
	/// </summary>
	public static GameObject Flash(GameObject g, bool attach, float width) {
		GameObject f = new GameObject("Flash");
		SpriteRenderer sr = f.AddComponent<SpriteRenderer>();
		SpriteRenderer gsr = g.GetComponent<SpriteRenderer>();
		if (gsr != null) {
			sr.sprite = gsr.sprite;
			sr.sortingLayerName = gsr.sortingLayerName;
			sr.sortingOrder = gsr.sortingOrder + 1;
		}
		sr.color = Color.white;
		f.layer = g.layer;
		f.transform.position = g.transform.position + new Vector3(0f, 0f, -1f);
		f.transform.localScale = g.transform.lossyScale;
		if (width > 0f) {
			float w = sr.sprite != null ? sr.sprite.rect.width / sr.sprite.pixelsPerUnit : 1f;
			Vector3 s = f.transform.localScale;
			s.x = width / w;
			f.transform.localScale = s;
		}
		if (attach) {
			f.transform.SetParent(g.transform, true);
		}
		Destroy(f, 0.2f);
		return f;
	}
}
