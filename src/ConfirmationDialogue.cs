/*
 * Shows a yes/no dialogue and records the answer in decidedYes. Decide starts DecideRtn, which
 * fills in the texts, places the panel 50 units right of its home position, and then fades it in
 * and slides it home until one button reports ClickOff. Decide returns the coroutine, so a caller
 * can yield on it and then read decidedYes. Once the coroutine has ended, Update slides the panel
 * on past home and fades it out, then deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfirmationDialogue : MonoBehaviour {
	public GameObject mainObject;
	public TextMesh text;
	public menuButton yesButton;
	public menuButton noButton;
	public bool decidedYes;

	Vector3 mainHome;
	Vector3 mainHide;

	public static ConfirmationDialogue inst;

	Coroutine current;

	// Use this for initialization
	void Awake () {
		inst = this;
		mainObject.SetActive(false);
		mainHome = mainObject.transform.localPosition;
		mainHide = mainHome + new Vector3(50, 0, 0);
	}

	void Update () {
		inst = this;
		if(mainObject.activeSelf && current == null){
			// mainHome + (mainHome - mainHide) mirrors the hide point, so the panel leaves 50
			// units to the left of home.
			Vector3 mainGoalPos = mainHome + (mainHome - mainHide);
			mainObject.transform.localPosition = Vector3.Lerp(mainObject.transform.localPosition, mainGoalPos, Time.deltaTime * 12);
			// The alpha is tested before this frame's fade, so the panel is switched off one frame
			// after its alpha reaches 0.
			if(mainObject.GetComponent<SpriteRenderer>().color.a <= 0){
				mainObject.SetActive(false);
			}
			mainObject.GetComponent<SpriteRenderer>().MoveAlphaTo(0, Time.deltaTime * 10);
		}
	}

	public Coroutine Decide(string t, string yes, string no){
		// Only one dialogue at a time: while one is open, the call returns null and leaves the
		// current texts as they are.
		if(current != null){
			return null;
		}
		current = StartCoroutine(DecideRtn(t, yes, no));
		return current;
	}

	IEnumerator DecideRtn(string t, string yes, string no){
		text.text = t;
		yesButton.GetComponentInChildren<TextMesh>().text = yes;
		noButton.GetComponentInChildren<TextMesh>().text = no;
		// GetComponentsInChildren includes mainObject's own renderer, so the main sprite starts
		// hidden as well.
		foreach(SpriteRenderer s in mainObject.GetComponentsInChildren<SpriteRenderer>()){
			s.SetAlpha(0);
		}
		foreach(TextMesh t2 in mainObject.GetComponentsInChildren<TextMesh>()){
			t2.SetAlpha(0);
		}

		mainObject.transform.localPosition = mainHide;
		mainObject.SetActive(true);
		SpriteRenderer msr = mainObject.GetComponent<SpriteRenderer>();
		// Together with the yield at the top of the loop, the buttons are first checked on the
		// second frame after Decide.
		yield return 1;
		while(true){
			yield return 1;
			msr.MoveAlphaTo(1, Time.deltaTime * 9);
			mainObject.transform.localPosition = Vector3.Lerp(mainObject.transform.localPosition, mainHome, Time.deltaTime * 12);
			if(yesButton.ClickOff()){
				decidedYes = true;
				current = null;
				yield break;
			}
			if(noButton.ClickOff()){
				decidedYes = false;
				current = null;
				yield break;
			}
		}
	}
}
