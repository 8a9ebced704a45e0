/*
 * Shows the caravan's silver, blood, light and shadow in four text meshes and slides the panel
 * from 50 units above its home into place while money is changing or while a shop, post-battle
 * screen, party or totem menu, or a transaction cutscene is open. Each frame DoUpdate runs per
 * currency until one reports a change. That currency counts toward its real value with a jiggle
 * and a tick whose pitch rises on gains and falls on losses, but only after the panel has been up
 * for half a second. A change of save snaps the values with no animation, and after 0.5 s with no
 * change the panel slides back up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This script controls the actual display of money.
/// </summary>
public class systemMoneyDisplay : MonoBehaviour {
	// static comms
	public static systemMoneyDisplay inst;
	/// <summary>
	/// When true, DoUpdate keeps its display branch open even with no change; Awake resets it.
	/// </summary>
	public static bool showing;
	// the display itself
	public TextMesh[] tm;

	// movement
	Vector3 home;
	Vector3 hide;
	/// <summary>
	/// Seconds the panel has been shown; counting waits until this passes 0.5.
	/// </summary>
	float timeDisplayed;

	// data
	float[] displayAmounts;
	float[] homeAmounts;

	// audio
	AudioSource aud;
	Vector3 displace;

	/// <summary>
	/// The save seen last frame; if it differs from the current one, a save swap has happened
	/// rather than a real change.
	/// </summary>
	gameSave prevSave;

    public AudioClip reg;
    public AudioClip other;

    void Awake() {
		showing = false;
		displayAmounts = new float[4];
		homeAmounts = new float[4];
	}

	// inits
	void Start () {
		home = transform.localPosition;
		hide = home + new Vector3(0,50,0);
		fgm g = GetComponentInParent<fgm>();
		// inst is claimed only by the display under the fgm that is fgm.inst.
		if (fgm.inst == g) {
			inst = this;
		}
		displayAmounts[0] = fgm.GetCaravan().silver;
		displayAmounts[1] = fgm.GetCaravan().blood;
		displayAmounts[2] = fgm.GetCaravan().light;
		displayAmounts[3] = fgm.GetCaravan().shadow;
		tm[0].text = ""+(int)displayAmounts[0];
		tm[1].text = ""+(int)displayAmounts[1];
		tm[2].text = ""+(int)displayAmounts[2];
		tm[3].text = "" + (int)displayAmounts[3];
		aud = GetComponent<AudioSource> ();
		transform.localPosition = hide;
		// A large start value means the panel stays hidden until a real change happens.
		timeSinceMoneyChange = 1000;
		prevSave = fgm.CurrentSave();
	}

	private static bool ThingsThatNeedMoneyVisible() {
		return shop.active || NewPostBattleScreen.active || partyMenu.enabled || TotemMenu.active || (cutsceneActionReader.currentScene != null && cutsceneActionReader.currentScene.Transaction());
	}

	// Update is called once per frame
	void Update () {
		// update
		bool thingsChanged = false;
		// The break means only the first changed currency in index order counts per frame; for
		// example, blood waits until silver has caught up.
		for (int i = 0;i < 4;i ++) {
			if (DoUpdate( i )) {
				thingsChanged = true;
				break;
			}
		}
		// This is updated after DoUpdate so the comparisons there see the previous frame's save.
		prevSave = fgm.CurrentSave();

		// if money changed very recently, jiggle and display
		if (thingsChanged || ThingsThatNeedMoneyVisible() ) {
			transform.localPosition = Vector3.Lerp(transform.localPosition, home+displace, Time.deltaTime * 8f);
			timeDisplayed += Time.deltaTime;
		} else {
			timeSinceMoneyChange += Time.deltaTime;
			if (timeSinceMoneyChange > 0.5f) {
				at = 0;
				transform.localPosition = Vector3.Lerp(transform.localPosition, hide, Time.deltaTime * 6f);
				timeDisplayed = 0f;
			}
		}

		// text
		tm[0].text = ""+(int)displayAmounts[0];
		tm[1].text = ""+(int)displayAmounts[1];
		tm[2].text = ""+(int)displayAmounts[2];
		tm[3].text = "" + (int)displayAmounts[3];
	}

	private bool DoUpdate(int i) {
		caravan C = fgm.GetCaravan();
		float AM = 0f;
		bool thingsChanged = false;

		// get current amount
		switch (i) {
			case 0: {
				AM = C.silver;
				break;
			}
			case 1: {
				AM = C.blood;
				break;
			}
			case 2: {
				AM = C.light;
				break;
			}
			case 3: {
				AM = C.shadow;
				break;
			}
		}

		// determine current state
		bool amountDifferent = AM != (int)displayAmounts[i];
		// but not if just swapping saves
		if (amountDifferent && prevSave != fgm.CurrentSave()) {
			displayAmounts[i] = AM;
			amountDifferent = false;
		}
		if (!amountDifferent) {
			// if not changing, slowly reset "sweetness" of sound
			if (!aud.isPlaying) {
				aud.pitch = 1f;
			}
		} else {
			// reset timer
			timeSinceMoneyChange = 0f;
			thingsChanged = true;
		}

		// only display some of the time
		if (showing || (amountDifferent) || timeSinceMoneyChange < 0.5f || ThingsThatNeedMoneyVisible() ) {
			// amount differs
			if (IsDisplayed() && amountDifferent)  {
				// at spaces out the ticks: one sound and a new jiggle offset every 0.07 s.
				at -= Time.deltaTime;
				if (at <= 0) {
					displace = Random.insideUnitSphere * 0.6f;
					// increase "sweetness"
					if (AM > displayAmounts[i]) {
						aud.pitch += 0.01f;
					} else {
						aud.pitch -= 0.01f;
					}
					aud.pitch = Mathf.Clamp (aud.pitch, 0.5f, 1.5f);
                    if (i == 0) {
                        aud.clip = reg;
                    } else {
                        aud.clip = reg;
                    }
					aud.Play ();
					at = 0.07f;
				}
				// The step is Time.deltaTime*40, about 40 units per second.
				displayAmounts[i] = tools.FloatMoveTo(displayAmounts[i], AM, Time.deltaTime*40);
			} else {
				at = 0;
				displace = Vector3.zero;
			}
		}
		return thingsChanged;
	}

	float at;
	float timeSinceMoneyChange;

	// default
	public bool IsDisplayed() {
		// This is the half-second delay before counting starts.
		return timeDisplayed > 0.5f;
	}
}
