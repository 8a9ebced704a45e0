using System.Collections;
using UnityEngine;

/// <summary>
/// Tutorial text box. Hung on a camera (attachTo) it keeps its place on that camera's screen; under
/// totalUI it stays where totalUI puts it. Its routines are waited on by cutscenes and tutorials.
/// </summary>
public class tutorialBox : MonoBehaviour {
	public Camera attachTo;
	public bool isAttachedToTotalUI;
	public readOut text;

	void LateUpdate() {
		if (attachTo != null && !isAttachedToTotalUI && transform.parent != attachTo.transform) {
			transform.SetParent(attachTo.transform, false);
		}
	}

	public IEnumerator FadeIn(float speed) {
		yield return Fade(1f, speed);
	}

	public IEnumerator FadeOut(float speed) {
		yield return Fade(0f, speed);
	}

	/// <summary>
	/// Moves every sprite and text of the box to alpha a, at speed per second.
	/// </summary>
	IEnumerator Fade(float a, float speed) {
		SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>(true);
		TextMesh[] tms = GetComponentsInChildren<TextMesh>(true);
		bool done = false;
		while (!done) {
			done = true;
			foreach (SpriteRenderer sr in srs) {
				tools.MoveAlphaTo(sr, a, Time.deltaTime * speed);
				done &= sr.color.a == a;
			}
			foreach (TextMesh tm in tms) {
				tools.MoveAlphaTo(tm, a, Time.deltaTime * speed);
				done &= tm.color.a == a;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Types s into the box and waits until it is all shown.
	/// </summary>
	public IEnumerator ReadText(string s) {
		text.SetText(s);
		yield return null;
		while (!text.done) {
			yield return null;
		}
	}

	/// <summary>
	/// Waits for a click or the cutscene key, from the next frame on.
	/// </summary>
	public IEnumerator WaitForClick() {
		yield return null;
		while (!fgm.CutsceneKeyDown() && !FInput.GetMouseButtonDown(0)) {
			yield return null;
		}
	}
}
