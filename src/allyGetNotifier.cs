/*
 * Shows a notice that a party member has joined. AllyJoin spawns the prefab and sets pm before
 * Unity calls Start. Start hides the window and prompt, centres the object on the first available
 * camera and starts Notify. Notify slides the character display in, pauses the game and lowers the
 * music, then waits in WaitForClick until the window is clicked. It then slides the display out,
 * restores pause and music, and destroys the object; meanwhile CurrentlyActive reports the
 * sequence through the static inst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class allyGetNotifier : MonoBehaviour {

	public Color regC;
	public Color hlC;
	public Color flashC;

	public SpriteRenderer window;
	public SpriteRenderer clickToContinue;

	public partyMenuMainCharDisplay display;
	public readOut text;

	public partyMember pm;

	public SpriteRenderer cover;
	public ParticleSystem particles;

	public static allyGetNotifier inst;
	public bool active = true;

	// Use this for initialization
	void Start () {
		
		tools.SetAlpha(window, 0f);
		tools.SetAlpha(clickToContinue, 0f);
		text.SetText(string.Empty, 1f, false);

		cover.sprite = null;

		inst = this;
		active = true;

		if(partyMenu.inst != null) {
			// Camera priority is party menu camera, then UI camera, then main camera. Parenting to
			// the chosen camera keeps the notice centred when it moves.
			transform.position = tools.RoundVector(partyMenu.inst.cam.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f)), 0f);
			transform.position = new Vector3(transform.position.x, transform.position.y, partyMenu.inst.cam.transform.position.z + 50f);
			transform.parent = partyMenu.inst.cam.transform;
		} else if (uiCam.UICam() != null) {
			transform.position = tools.RoundVector(uiCam.UICam().ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f)), 0f);
			transform.parent = uiCam.UICam().transform;

		} else {
			transform.position = tools.RoundVector(Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f)), 0f);
			transform.parent = Camera.main.transform;
		}

		StartCoroutine(Notify());
		
	}
	/// <summary>
	/// Unity treats a destroyed instance as null, so this is false once the notifier is gone.
	/// </summary>
	public static bool CurrentlyActive() {
		return inst != null && inst.active;
	}

	public IEnumerator Notify() {
		inst = this;

		display.SetPartyMember(pm);

		display.transform.localPosition = new Vector3(0f, -500f, 0f);

		StartCoroutine(tools.FadeSprite(window, true, 12f, 1f, 0f));

		yield return true;

		manager.totalPause = true;
		musicPlayer.quieter = true;

		float alpha = 0f;

		fgm.cutscene = true;

		soundPlayer.PlayFromResources("Music/Player Get!", 1f, 1f);

		particles.Play();

		// Lerp covers 5·deltaTime of the remaining gap and MoveTowards adds a small fixed step. At
		// 60 fps the first frame moves about 41.7 of the 500 units, and the loop stops within 1
		// unit of centre.
		while (display.transform.localPosition != Vector3.zero) {
			tools.SetAlpha(cover, alpha);
			alpha += Time.deltaTime;
			if (alpha > 0.7f) alpha = 0.7f;
			yield return true;
			display.transform.localPosition = Vector3.Lerp(display.transform.localPosition, Vector3.zero, Time.deltaTime * 5f);
			display.transform.localPosition = Vector3.MoveTowards(display.transform.localPosition, Vector3.zero, Time.deltaTime);

			if((display.transform.localPosition - Vector3.zero).magnitude < 1f) {
				break;
			}
		}
		// Finishes raising the cover to 0.7 if the display arrived first.
		while(alpha < 0.7f) {
			alpha += Time.deltaTime;
			tools.SetAlpha(cover, alpha);
			if (alpha > 0.7f) alpha = 0.7f;
			yield return true;
		}

		text.SetText(pm.character + " has joined the party!", 1f, false);


		yield return StartCoroutine(WaitForClick());

		particles.Stop();

		// Stops at y 500, halfway to the Lerp target of 1000, so the exit never slows to a crawl.
		while (display.transform.localPosition.y < 500f) {
			tools.SetAlpha(cover, alpha);
			alpha -= Time.deltaTime;
			if (alpha < 0f) alpha = 0f;
			yield return true;
			display.transform.localPosition = Vector3.Lerp(display.transform.localPosition, new Vector3(0f, 1000f, 0f), Time.deltaTime * 1f);
			display.transform.localPosition = Vector3.MoveTowards(display.transform.localPosition, new Vector3(0f, 1000f, 0f), Time.deltaTime);
		}
		while(alpha > 0f) {
			alpha -= Time.deltaTime;
			tools.SetAlpha(cover, alpha);
			yield return true;
		}

		// active drops before the particles die out, so CurrentlyActive is already false while the
		// object lingers.
		fgm.cutscene = false;
		active = false;
		while(particles.particleCount > 0) {
			yield return true;
		}

		text.SetText(string.Empty, 1f, false);
		manager.totalPause = false;
		musicPlayer.quieter = false;
		window.GetComponent<BoxCollider2D>().enabled = false;

		yield return new WaitForSeconds(.7f);

		Destroy(gameObject);
	}

	public IEnumerator WaitForClick() {
		tools.SetAlpha(clickToContinue, 1f);
		Camera cam = Camera.main;

		if (partyMenu.inst != null) {
			cam = partyMenu.inst.cam;

		} else if (uiCam.UICam() != null) {
			cam = uiCam.UICam();
		}

		while (true) {
			StartCoroutine(tools.FadeSprite(clickToContinue, true, 8f, 1f, 0f));

			yield return true;

			// Hover and click are tested against the window collider, using the same camera order
			// as Start.
			if(window.GetComponent<Collider2D>().OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition))) {
				CursorControl.hovering = true;
				window.color = hlC;
				if (FInput.GetMouseButtonDown(0)) {
					StartCoroutine(FlickerWindow());

					soundPlayer.PlayFromResources("sounds/tutSucceed", 1f, 1f);

					break;
				}
			} else {
				window.color = regC;
			}
			
		}

		tools.SetAlpha(clickToContinue, 0f);
		window.color = regC;
		yield break;
	}

	/// <summary>
	/// Each 0.1 s cycle shows flashC for its last 0.05 s. tempI counts down from 3, giving three
	/// flashes before the colour returns to regC.
	/// </summary>
	public IEnumerator FlickerWindow() {
		float tempTimer = 0.1f;
		int tempI = 3;

		while (true) {
			tempTimer -= Time.deltaTime;
			if (tempTimer < 0.05f) {
				window.color = flashC;
			} else {
				window.color = regC;
				if (tempI == 0) {
					break;
				}
			}
			if (tempTimer < 0f) {
				tempTimer = 0.1f;
				tempI--;
			}
			yield return true;
		}
	}


	/// <summary>
	/// Loads the prefab from Resources. pm must be set here because Start runs later and reads it
	/// through Notify.
	/// </summary>
	public static allyGetNotifier AllyJoin(partyMember pm) {
		GameObject g = Instantiate(Resources.Load("allyGetNotifier")) as GameObject;
		allyGetNotifier notifier = g.GetComponent<allyGetNotifier>();
		notifier.pm = pm;

		return notifier;
	}
}
