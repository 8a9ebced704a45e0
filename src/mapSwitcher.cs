/*
 * Each child is a map. The child whose name matches case-insensitively is active and the others
 * are off. Setting nextMap starts a switch: Update fades the cover to opaque, waits, calls
 * SwitchMap and then fades the cover away.
 */
using UnityEngine;

public class mapSwitcher : MonoBehaviour {
	public SpriteRenderer cover;
	public string currentMap = string.Empty;
	public string nextMap = string.Empty;

	public static mapSwitcher inst;

	float bufferTimer = 0.5f;

	void Start () {
		tools.SetAlpha (cover, 1);
		SwitchMap (nextMap);
		inst = this;
	}

	void Update () {

		// The cover rises 4 alpha per second, so it is opaque in 0.25 s before the buffer
		// countdown starts.
		if (nextMap.ToLower () != currentMap.ToLower ()) {
			tools.SetAlpha (cover, tools.MoveFloatTowards (cover.color.a, 1, Time.deltaTime * 4));
			if (cover.color.a >= 1) {
				if (bufferTimer > 0) {
					bufferTimer -= Time.deltaTime;
				} else {
					SwitchMap (nextMap);
					// nextMap takes the matched child's exact name. If no child matched, both are
					// empty and the cover stays opaque.
					nextMap = currentMap;
					// The first switch in Start is followed by the initial 0.5 s wait; later
					// switches wait 0.05 s before the fade-out.
					bufferTimer = 0.05f;
				}
			} else {
				bufferTimer = 0.05f;
			}
		} else {
			if (currentMap != string.Empty) {
				if (bufferTimer > 0) {
					bufferTimer -= Time.deltaTime;
				} else {
					tools.SetAlpha (cover, tools.MoveFloatTowards (cover.color.a, 0, Time.deltaTime * 4));
				}
			} else {
				tools.SetAlpha (cover, tools.MoveFloatTowards (cover.color.a, 1, Time.deltaTime * 4));
			}
		}
	}

	public void SwitchMap (string s) {
		bool foundMap = false;
		foreach (Transform child in transform) {
			if (child.parent != transform) {continue;}
			// Every child must carry a mapInfo, and each has skipPreparation set whether or not it
			// is chosen.
			child.gameObject.GetComponent <mapInfo> ().skipPreparation = true;

			if (child.gameObject.name.ToLower().Equals (s.ToLower ())) {
				child.gameObject.SetActive (true);
				foundMap = true;
				currentMap = child.gameObject.name;
				Color c = child.gameObject.GetComponent <mapInfo> ().bgColor;
				Camera.main.backgroundColor = c;
			} else {
				child.gameObject.SetActive (false);
			}
		}
		if (!foundMap) {
			currentMap = string.Empty;
		}
	}

	/// <summary>
	/// Counts the direct children first, then fills their names in hierarchy order.
	/// </summary>
	public string[] GetMapStrings () {
		int i = 0;
		foreach (Transform child in transform) {
			i ++;
		}
		string[] s = new string[i];
		i = 0;
		foreach (Transform child in transform) {
			s [i] = child.name;
			i ++;
		}
		return s;
	}

}
