using UnityEngine;

/// <summary>
/// The totem menu. active opens and closes it: its camera shows the power tree. Clicking a power
/// of the tree that is not owned and that the caravan can afford buys it: its costs are taken and
/// the fact totemUnlocked_<name> added. equipped holds the equipped totem power slots, filled in
/// the tree's order from its unlocked powers, each named after its power (an inactive slot is empty).
/// </summary>
public class TotemMenu : MonoBehaviour {
	public static bool active;
	public static TotemMenu inst;

	public Camera cam;
	public TotemPowerButtons tree;
	public menuButton[] equipped;

	void Awake() {
		inst = this;
	}

	void Update() {
		cam.enabled = active;
		int n = 0;
		foreach (Transform t in tree.transform) {
			menuButton b = t.GetComponent<menuButton>();
			if (b == null) {
				continue;
			}
			if (b.ClickOn() && !TotemPowerButtons.Obtained(t.name) && TotemPowerButtons.CanAfford(t.name)) {
				Buy(t.name);
			}
			if (TotemPowerButtons.Obtained(t.name) && n < equipped.Length) {
				equipped[n].gameObject.name = t.name;
				equipped[n].gameObject.SetActive(true);
				n++;
			}
		}
		for (; n < equipped.Length; n++) {
			equipped[n].gameObject.SetActive(false);
		}
	}

	void Buy(string name) {
		TotemPower power = TotemPower.GetTotemPower(name);
		caravan c = fgm.GetCaravan();
		c.blood -= power.redCost;
		c.shadow -= power.blueCost;
		c.light -= power.goldCost;
		fgm.CurrentSave().AddFact("totemUnlocked_" + name);
		tree.Refresh();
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
