/*
 * Runs a one-off tutorial coroutine. After cutscenes and preparation end, it shows a tutorial box
 * with a first message. It then waits until a living player-team unit's truePos lies inside
 * trigger1 while manager.GetCurrentState() returns 1, and shows a second message. Once the match
 * is won or lost, it clears the text and fades the box out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class meadowTutorial : MonoBehaviour {
	public Collider2D trigger1;
	// Use this for initialization
	void Start(){
		StartCoroutine (Tutorial ());
	}
	IEnumerator Tutorial () {
		yield return 1;
		yield return new WaitForSeconds (0.1f);
		while (fgm.cutscene||preparationsMenu.preparing)
			yield return 1;
		yield return 1;
		// The second wait catches a cutscene or preparation that begins one frame after the first
		// wait ends.
		while (fgm.cutscene || preparationsMenu.preparing)
			yield return 1;
		yield return new WaitForSeconds (0.15f);
		yield return 1;
		tutorialBox tutBox = (Instantiate (Resources.Load ("TutorialBox")) as GameObject).GetComponent<tutorialBox> ();
		tutBox.attachTo = uiCam.UICam ();

		yield return 1;
		StartCoroutine (tutBox.ReadText ("Woolbrush obscures vision. Enemies will not spot units who are inside woolbrush.\n\nClick on enemies to view their movement/vision ranges (click again to toggle)."));
		bool x = true;
		while (x) {
			yield return 1;
			if (manager.GetCurrentState () == 1) {
				foreach (unit u in manager.allUnits) {
					if (u == null || u.Dead () || u.team != player.Team ())
						continue;
					if (trigger1.OverlapPoint (u.truePos)) {
						x = false;
						break;
					}
				}
			}
		}
		StartCoroutine (tutBox.ReadText ("This patrol can be evaded by moving between different points of cover."));
		while (!manager.HasWon () && !manager.HasLost ()) {
			yield return 1;
		}
		StartCoroutine (tutBox.ReadText (""));
		StartCoroutine (tutBox.FadeOut (4));




	}
}
