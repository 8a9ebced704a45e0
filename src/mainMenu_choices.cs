/*
 * Drives the main menu. Each frame it highlights the TextMesh choice under the mouse and passes
 * that choice's index, with left or right click, to ActivateButton. ActivateButton loads scenes,
 * pans the menu through pixelLerp, cycles volume and music, or quits. A playlist of loop objects
 * is shuffled once, and selfAudio plays tracks loaded by name from the Music resources folder.
 * Fire particles and the fire sound show while music is paused. Setup runs in DoStart on the first
 * Update rather than in Start, and the cc flag limits it to one call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mainMenu_choices : MonoBehaviour {

	/// <summary>
	/// Some indices have fixed roles: 4 shows resolution, 5 volume, 8 screen mode, 9 the song name
	/// and 10 play or pause.
	/// </summary>
	public TextMesh[] choices;

	/// <summary>
	/// Resting local positions recorded in DoStart; hover offsets are measured from these.
	/// </summary>
	Vector2[] choiceHomes;

	public particleSystem2D fireOne;
	public particleSystem2D fireTwo;
	public particleSystem2D fireThree;

	// res
	public int[] widths;
	public int[] heights;
	int currentResChoice = 0;

	bool currentScreenChoice = false;

	/// <summary>
	/// Selectable volume levels, indexed by currentVolChoice and saved under the "volume" key.
	/// </summary>
	public float[] volumeChoices;
	int currentVolChoice = 0;

	public GameObject[] loops;
	int currentSong;
	bool playing;
	public AudioSource fireSound;
	AudioSource selfAudio;
	void RandomizeLoops() {
		// Fisher–Yates shuffle: from the end down, each slot swaps with a random slot at or below
		// it. With 3 loops, n=2 swaps with one of 0–2, then n=1 with 0 or 1.
		int n = loops.Length;
		// Seeded from the clock's millisecond, so the order changes between runs.
		Random.InitState(System.DateTime.Now.Millisecond);
		while(n > 1) {
			n--;
			int k = Random.Range(0, n + 1);
			GameObject value = loops[k];
			loops[k] = loops[n];
			loops[n] = value;
		}
	}

	bool cc = false;

	public Color highlightColor;
	public Color regularColor;
	public Color clickColor;

	public mainMenu_choices inst;

	Vector3 musicPlayerHome = Vector3.zero;
	public GameObject musicPlayerObject;

	void Awake() {
		inst = this;
		playing = true;
		selfAudio = GetComponent<AudioSource>();
	}

	void DoStart() {
		
		// Defaults to index 4 when no volume has been saved.
		currentVolChoice = PlayerPrefs.GetInt("volume", 4);

		loadingScreen.maxVolume = fgm.GetMasterVolume();
		PlayerPrefs.SetFloat("volumeActual", volumeChoices[currentVolChoice]);
		currentScreenChoice = Screen.fullScreen;

		RandomizeLoops();
		selfAudio.clip = Resources.Load<AudioClip>("Music/" + loops[currentSong].name);
		currentSong = 0;
		playing = true;

		if (currentScreenChoice) { choices[8].text = "FULLSCREEN"; } else { choices[8].text = "WINDOWED"; }
		choices[9].text = loops[currentSong].name;
		// Only the width is compared; when several entries share Screen.width, the last one is
		// shown.
		for (int i = 0; i < widths.Length; i++) {
			if (widths[i] == Screen.width) {
				currentResChoice = i;
				choices[4].text = widths[i].ToString() + "x" + heights[i].ToString();
			}
		}
		// Picks the first level after index 0 that is louder than the current listener volume.
		// Levels {0, 0.25, 0.5, 1} with volume 0.4 select index 2. With no louder level, the saved
		// index stays.
		for (int i = 0; i < volumeChoices.Length; i++) {
			if (volumeChoices[i] > AudioListener.volume && i != 0) {
				currentVolChoice = i;
				break;
			}
		}
		choices[5].text = "VOLUME: " + volumeChoices[currentVolChoice].ToString();
		AudioListener.volume = volumeChoices[currentVolChoice];
		loadingScreen.maxVolume = AudioListener.volume;

		choiceHomes = new Vector2[choices.Length];
		for (int i = 0; i < choices.Length; i++) {
			choiceHomes[i] = choices[i].transform.localPosition;
		}
	}
	


	

	// Update is called once per frame
	void Update () {

		// A zero home means none is recorded yet: the first frame stores the music player's
		// position and parks it 10050 units to the left.
		if (musicPlayerHome == Vector3.zero) {
			musicPlayerHome = musicPlayerObject.transform.localPosition;
			musicPlayerObject.transform.localPosition += new Vector3(-10050,0,0);
		}

		if (!titleDisplayNew.showing) {
			// Slides toward home while the title is not showing, covering a Time.deltaTime*10
			// share of the remaining gap each frame.
			musicPlayerObject.transform.localPosition = Vector3.Lerp(musicPlayerObject.transform.localPosition, musicPlayerHome, Time.deltaTime*10);
		} else {
			musicPlayerObject.transform.localPosition = Vector3.Lerp(musicPlayerObject.transform.localPosition, musicPlayerHome + new Vector3(-10050,0,0), Time.deltaTime*10);
		}

		for(int i = 0; i < loops.Length; i++) {
			if(i == currentSong) {
				
				choices[9].text = loops[i].gameObject.name;
			} else {
			}
		}
		// When the source has stopped while playing is set, the clip at currentSong is loaded and
		// played again. The index is only wrapped here, not advanced. Nothing restarts while the
		// first loop object is inactive.
		if(playing && !selfAudio.isPlaying && loops[0].activeInHierarchy) {
			if(currentSong >= loops.Length) {
				currentSong = 0;
			}
			selfAudio.clip = (Resources.Load<AudioClip>("Music/" + loops[currentSong].name));
			selfAudio.Play();
		}

		// DoStart runs after the music block but before the hover loop, so choiceHomes exists
		// before the loop uses it.
		if (!cc) {
			DoStart();
			cc = true;
		}
		// Particles are blocked while music plays, so the fires appear only when it is paused.
		fireOne.blockParticles = playing;
		fireTwo.blockParticles = playing;
		fireThree.blockParticles = playing;

		// The else belongs to the inner if, so while firefade is set, Update leaves the fire
		// volume to FadeOutFire.
		if(!firefade)
		if (playing) {
			// The fire sound fades out at 1 per second while music plays, and back in to 0.3 while
			// paused.
			fireSound.volume -= Time.deltaTime * 1;
			if (fireSound.volume < 0) { fireSound.volume = 0; }
		} else {
			fireSound.volume += Time.deltaTime * 1;
			if (fireSound.volume > 0.3f) { fireSound.volume = 0.3f; }
		}

		Vector2 mPos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		// Rounded, so hover tests use whole world units.
		mPos = tools.RoundVector(mPos, 0);

		bool overlapping = false;
		for(int i = 0; i < choices.Length; i++) {
			// A hovered choice turns highlightColor, rises one unit above its home and moves its
			// matchParentText child to (0,-2,1). A left click calls ActivateButton with false, a
			// right click with true.
			if (choices[i].GetComponent<Collider2D>().OverlapPoint(mPos) && !overlapping) {
				choices[i].color = highlightColor;
				choices[i].transform.localPosition = choiceHomes[i] + new Vector2(0, 1);
				choices[i].GetComponentInChildren<matchParentText>().transform.localPosition = new Vector3(0,-2,1);
								if (FInput.GetMouseButtonDown(0)) { ActivateButton(i, false); }
				if (FInput.GetMouseButtonDown(1)) { ActivateButton(i, true); }

			} else {
				// Inactive choices that are not hovered keep their current colour and position.
				if (choices[i].gameObject.activeSelf) {
					choices[i].color = regularColor;
					choices[i].transform.localPosition = choiceHomes[i];
					choices[i].GetComponentInChildren<matchParentText>().transform.localPosition = new Vector3(0, -1, 1);
				}
			}
		}
	}

	bool firefade = false;
	/// <summary>
	/// Sets firefade to stop Update's volume handling, then lowers the fire volume by 3 per second;
	/// from 0.3 this takes about 0.1 seconds.
	/// </summary>
	public IEnumerator FadeOutFire() {
		firefade = true;
		float v = fireSound.volume;
		while(v > 0f) {
			v -= Time.deltaTime * 3;
			fireSound.volume = v;
			yield return true;
		}
		yield break;
	}

	public void ActivateButton(int i,bool right) {
		// Right click only steps volume (5) and song (9) backwards, wrapping to the last entry;
		// other indices do nothing.
		if (right) {
			switch(i) {
				case (5):
					currentVolChoice -= 1;
					if (currentVolChoice < 0) { currentVolChoice = volumeChoices.Length - 1; }
					choices[5].text = "VOLUME: " + volumeChoices[currentVolChoice].ToString();
					break;
                case (9):
                    currentSong -= 1;
                    if (currentSong < 0) { currentSong = loops.Length - 1; }
                    if (playing)
                    {
                        selfAudio.clip = (Resources.Load<AudioClip>("Music/" + loops[currentSong].name));
                        selfAudio.Play();
                    }
                     choices[9].text = loops[currentSong].gameObject.name;
                    break;
            }
			return;
		}
		// Left click: 0, 1, 14, 16 and 18 load scenes through loadingScreen, and the first three
		// also fade out the fire sound. 2, 3, 7, 11, 13 and 15 pan the menu to fixed x positions
		// through pixelLerp.
		switch (i) {
			case (0):
				loadingScreen.LoadLevel(-1, "saveScreen");
				StartCoroutine(FadeOutFire());
				break;
			case (1):
				loadingScreen.LoadLevel(-1, "tutorial");
				StartCoroutine(FadeOutFire());
				break;
			case (2):
				GetComponent<pixelLerp>().SetGlobalTarget(new Vector2(-400, 0));
				break;
			case (3):
				GetComponent<pixelLerp>().SetGlobalTarget(new Vector2(-200, 0));
				break;
			case (4):
				break;
			case (5):
				// Only moves the displayed choice, wrapping from the last index to 0; choice 6
				// applies and saves the level.
				currentVolChoice += 1;
				if (currentVolChoice >= volumeChoices.Length) { currentVolChoice = 0; }
				choices[5].text = "VOLUME: " + volumeChoices[currentVolChoice].ToString();
				break;
			case (6):
				// we only need to save the volume
				AudioListener.volume = volumeChoices[currentVolChoice];
				loadingScreen.maxVolume = AudioListener.volume;
				PlayerPrefs.SetInt("volume",currentVolChoice);
				break;
			case (7):
				GetComponent<pixelLerp>().SetGlobalTarget(new Vector2(0, 0));
				
				break;
			case (8):
				break;
			case (9):
				// Advances and wraps the playlist; the new clip starts at once only when music is
				// not paused.
				currentSong += 1;
				if (currentSong >= loops.Length) { currentSong = 0; }
				if (playing)
				{
				    selfAudio.clip = Resources.Load<AudioClip>("Music/" + loops[currentSong].name);
					selfAudio.Play();
				}
				choices[9].text = loops[currentSong].gameObject.name;
				break;
			case (10):
				// Toggles pause, keeping playing and the label in step with the audio source.
				if (playing) { selfAudio.Pause(); playing = false; choices[10].text = "PLAY"; } else { selfAudio.Play(); playing = true; choices[10].text = "PAUSE"; }
				break;
			case (11):
				GetComponent<pixelLerp>().SetGlobalTarget(new Vector2(0, 0));
				break;
			case (12):
				Application.Quit();
				break;
			case(13):
				GetComponent<pixelLerp>().SetGlobalTarget(new Vector2(200, 0));
				break;
			case(14):
				loadingScreen.LoadLevel(-1, "networkBattle");
				StartCoroutine(FadeOutFire());
                break;
            case (15):
				GetComponent<pixelLerp>().SetGlobalTarget(new Vector2(0,0));
				break;

            case (16):
                loadingScreen.LoadLevel(-1, "showcaseScreen");
                break;


            case (17):
				break;
            case (18):
				loadingScreen.LoadLevel(-1, "challengeScreen");
				break;
            

            
            


            default:
				break;
		}
	}
}
