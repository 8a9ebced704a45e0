/*
 * Drives the title screen. Rtn slides between the panels in menus whenever current changes, moves
 * this object so the current panel sits on the camera, and handles input for panel 0 (splash),
 * panel 1 (main) and the back buttons. Other scripts change current through inst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleMenu : MonoBehaviour {
	public int current = 0;
	int prevcurrent;

	public static TitleMenu inst;


	/// <summary>
	/// When above 0, Rtn opens on this panel and resets it to -1.
	/// </summary>
	public static int overrideCurrent = -1;
	public GameObject[] menus;
	public menuButton[] backButtons;

	[Header("Main")]
	public menuButton main_campaignBtn;
	public menuButton main_multiplayerBtn;
	public menuButton main_challengeBtn;
	public menuButton main_settingsBtn;
	public menuButton main_quitBtn;

	public SpriteRenderer mainBG;
	public SpriteRenderer eyeBG;

	void Awake() {
		inst = this;
	}

	public static bool OnTitleScreen() {
        return SceneManager.GetActiveScene().name.ToLower().Equals("newtitle");
	}

	public static bool Active() {
		return inst != null && inst.gameObject.activeInHierarchy;
	}

    void Start () {
		StartCoroutine(Rtn());
    }
	
	void Update() {
		BgUpdate();

	}

	void BgUpdate() {
		if (current == 0) {
			tools.MoveAlphaTo(eyeBG, 0, Time.deltaTime * 5);
			mainBG.color = Color.Lerp(mainBG.color, Color.white, Time.deltaTime * 4);
		} else { 
			tools.MoveAlphaTo(eyeBG, 1, Time.deltaTime * 5);
			mainBG.color = Color.Lerp(mainBG.color, Color.black, Time.deltaTime * 4);
		}
	}

	public bool BackPressed() {
		for (int i = 0; i < backButtons.Length; i++) {
			if (backButtons[i].ClickOff()) {
				return true;
			}
		}

		return false;
	}

	IEnumerator Rtn() {
		if (overrideCurrent > 0) {
			current = overrideCurrent;
			overrideCurrent = -1;
		}
		Vector3 tp = transform.position;

		// Input is ignored for the first 2.2 s, while the panel movement still runs.
		float ttt = 2.2f;

		while (true) {
			yield return 1;
			// Only the old and new panels stay active. The new one is placed 800 units right of
			// the old one, or left when moving to a lower index, so it slides in as the object
			// recentres.
			if (prevcurrent != current) {
				for (int i = 0; i < menus.Length; i++) {
					if (i == prevcurrent || i == current) {
						menus[i].SetActive(true);
					} else {
						menus[i].SetActive(false);
					}
				}
				
				float rx = 800;
				if (prevcurrent > current) {
					rx = -800;
				}
				menus[current].transform.position = menus[prevcurrent].transform.position + new Vector3(rx, 0, 0);
				Shaker sk = menus[current].GetComponent<Shaker>();
				if (sk != null) {
					sk.SetHome(menus[current].transform.localPosition);
				}

				prevcurrent = current;
			}

			GameObject g = menus[current];
			Vector3 cp = Camera.main.transform.position;
			cp.z = 0;
			// The camera position minus the panel's local position puts the panel on the camera.
			Vector3 v = cp - g.transform.localPosition;
			tp = Vector3.Lerp(tp, v, Time.deltaTime * 10);
			transform.position = tools.RoundVector(tp, 0);

			if (ttt > 0) {
				ttt -= Time.deltaTime;
				continue;
			}

			if (current == 0) {
				if (Input.anyKeyDown || FInput.GetMouseButtonDown(0)) {
					Camera.main.GetComponent<camSnapper>().doRumble(1, .45f);

					TitleMenu_LogoAnimation.inst.LittleFlicker();
					soundPlayer.PlayFromResources("sounds/goToBattle", 1f);
					StartCoroutine(tools.FlickerObject(menus[0], false));
					yield return new WaitForSeconds(.55f);
					soundPlayer.PlayFromResources("sounds/spotted_friendly", 1f);
					current = 1;

					// Showcase mode skips the main panel and opens panel 3.
					if (fgm.GetPref("ShowcaseMode")) {
						current = 3;
					}
				}

			}
			if (current == 1) {
				if (main_campaignBtn.ClickOff()) {
					current = 2;
				} else if (main_multiplayerBtn.ClickOff()) {
					current = 7;
				} else if (main_challengeBtn.ClickOff()) {
					current = 5;
				} else if (main_settingsBtn.ClickOff()) {
					OptionsMenu.active = true;
				} else if (main_quitBtn.ClickOff()) {
					soundPlayer.PlayFromResources("opendoor", 1);
					yield return new WaitForSeconds(.4f);
					Application.Quit();
				}

			}
			if (BackPressed()) {
				// Back goes from 1 to 0, from 2, 5 and 7 to 1, and from 3, 4 and 6 to 2.
				switch (current) {
				case 1:
					current = 0;
					break;
				case 2:
				case 5:
				case 7:
					current = 1;
					break;
				case 3:
				case 4:
				case 6:
					current = 2;
					break;
				}
			}
		}
	}

}
