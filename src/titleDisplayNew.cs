/*
 * Plays the timed intro. The sword and a clash sound appear at 2 s, hit sounds repeat every 0.15 s
 * shortly after, the title appears at 2.7 s and the music at 3 s. After 3 s, any key fades the
 * dark overlays, moves the sword and background, starts the music player and resets timer. The b
 * flags make each step fire once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class titleDisplayNew : MonoBehaviour {
	public GameObject sword;
	public GameObject title;
	public GameObject music;

	public GameObject swordSilhouette;

	public GameObject bg;

	public fadeOnCommand darkSprite;
	public fadeOnCommand darkMouse;

	float timer = 0;

	float swordDelay = 2;
	float titleDelay = 2.7f;
	float musicDelay = 3;

	bool[] b;
	float stimer;

	/// <summary>
	/// At 1 it stays idle; SwitchMenus sets it to 0.9, which starts the countdown that hides the
	/// sword.
	/// </summary>
	float fTimer = 1;

	public GameObject musicPlayer;

	public static bool showing = false;

	// Use this for initialization
	void Start () {
		showing = true;
		timer = 0;
		b = new bool[8];
	}
	
	// Update is called once per frame
	void Update () {

		timer += Time.deltaTime;
		if (timer > swordDelay && !b[0]) {
			sword.gameObject.SetActive(true);
			b[0] = true;
			soundPlayer.PlayFromResources("clash1", 1f);
		}

		if (timer > swordDelay - 2 && !b[5]) {
            stimer -= Time.deltaTime;
			b[5] = true;
			if (stimer < 0) {
				stimer = .15f;
			}
		}

		if (timer > swordDelay + .40f && timer < titleDelay - .1f && !b[1]) {
            stimer -= Time.deltaTime;
			if (stimer < 0) {
				soundPlayer.PlayFromResources("damage01", 1f);
				stimer = .15f;
			}
			
		}

		if (timer > titleDelay && !b[1]) {
			title.gameObject.SetActive(true);
			swordSilhouette.SetActive(true);
			b[1] = true;
		}

		if (timer > musicDelay && !b[2]) {
			music.gameObject.SetActive(true);
		}

		if (timer > musicDelay && !b[3] && Input.anyKeyDown) {
			b[3] = true;
			darkSprite.Fade(true);
			darkMouse.Fade(true);
			SwitchMenus(1);
			soundPlayer.PlayFromResources("title_drop", 1f);
			timer = 0;
			musicPlayer.SetActive(true);
			showing = false;
		}

		if (timer > 1.3f && b[3] && !b[4]) {
			b[4] = true;
		}

		if (fTimer < 1) {
			fTimer -= Time.deltaTime;
			if (fTimer <= 0) {
				sword.SetActive(false);
			}
		}
	}

	void SwitchMenus(int i) {

		// The sword and background move to new targets, and the background moves at speed 4.
		sword.GetComponent<pixelLerp>().SetTarget(new Vector2(0, 128));
		bg.GetComponent<pixelLerp>().SetTarget(new Vector2(0,196));
		bg.GetComponent<pixelLerp>().lerpSpeed = 4;

		fTimer = .9f;
	}
}
