/*
 * Waits for a controller combo of Back, Start, Back, Back, Back, then loads the Showreel scene.
 */
using UnityEngine;
using System.Collections;

public class GoToShowreel : MonoBehaviour {

	IEnumerator Start () {
		string[] inputs = {"Joy Back", "Joy Start", "Joy Back", "Joy Back", "Joy Back"};
		yield return StartCoroutine(tools.ButtonComboRtn(inputs));
		loadingScreen.LoadLevel(-1, "Showreel", 0, true, false);
	}
}
