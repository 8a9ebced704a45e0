/*
 * Plays one looping song through two AudioSources that hold the same clip and take turns: when the
 * playing one passes loopEnd, the idle one starts at loopBegin plus the overshoot. Each frame
 * Update also steers volume: v1 and v2 are the target levels, vf1 and vf2 the smoothed levels, and
 * each source plays at volumeMult times its smoothed level. That level drops while quieter is set,
 * a knowledge menu is open or planning is in state 0, and the sources step down during a fade-out
 * or loading screen. LateUpdate eases volumeMult toward 0 or 1 according to mustFade. Start
 * registers each player in a static array for StopAllPlayers and FadeAllOut, and Pause and
 * StartBackUp share temp to remember which source to resume.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class musicPlayer : MonoBehaviour {
	public bool playOnStart = true;
	public bool playOnManagerStart = false;
	private bool playing = false;
	public AudioClip song;
	public bool instantVolume;
	public AudioSource audOne;
	public AudioSource audTwo;
	public float loopBegin;
	public float loopEnd;
	public float beginAt = 0;
	public bool dontOverlap = false;

	public float delayToStart = 0f;

	public bool fadingOut = false;

	/// <summary>
	/// Filled by Start with up to 20 entries; numPlayers counts the filled slots.
	/// </summary>
	public static musicPlayer[] players;
	public static int numPlayers;

	public static musicPlayer inst;
	public static bool quieter;

	private bool playedAlready = false;

	public bool ignoreVictory = false;

	public static bool noStartYet = false;

	/// <summary>
	/// Is player one fading out?
	/// </summary>
	private bool f1 = false;

	/// <summary>
	/// Is player two fading out?
	/// </summary>
	private bool f2 = false;

	/// <summary>
	/// The volume of player one.
	/// </summary>
	private float v1;

	/// <summary>
	/// The volume of player two.
	/// </summary>
	private float v2;

	/// <summary>
	/// The actual volume of player one.
	/// </summary>
	private float vf1;

	/// <summary>
	/// The actual volume of player two.
	/// </summary>
	private float vf2;

	[HideInInspector]
	public bool mustFade = false;

	[HideInInspector]
	public float volumeMult = 1f;

	private void Awake() {
		// Each Awake zeroes the shared count, so the next Start allocates a fresh array and
		// registration starts over.
		numPlayers = 0;
		AudioMixerGroup a = Resources.Load<AudioMixerGroup>("MUSIC RE");
		this.audOne.outputAudioMixerGroup = a;
		this.audTwo.outputAudioMixerGroup = a;

		if (this.volumeMult < 0 || this.volumeMult > 1)
			this.volumeMult = Mathf.Clamp(this.volumeMult, 0f, 1f);

		this.audOne.volume = (this.volumeMult * this.fullVolume);
		this.audTwo.volume = (this.volumeMult * this.fullVolume);
		
		audOne.clip = song;
		audTwo.clip = song;
	}

	public bool quietOnPlanning = true;

	private void Start() {
		inst = this;

		audOne.spatialBlend = 0f;
		audTwo.spatialBlend = 0f;

		if (volumeMult < 0 || volumeMult > 1)
			volumeMult = Mathf.Clamp(volumeMult, 0f, 1f);

		audOne.volume = (volumeMult * fullVolume);
		audTwo.volume = (volumeMult * fullVolume);

		if (numPlayers == 0) {
			players = new musicPlayer[20];
			players[numPlayers] = this;
			++numPlayers;
		}
		else {
			players[numPlayers] = this;
			++numPlayers;
		}
	}

	public static void StopAllPlayers() {
		for (int i = 0; i < numPlayers; i++) {
			players[i].Stop();
		}
	}

	public static void FadeAllOut(float speed = 1f) {
		for (int i = 0; i < numPlayers; i++) {
			players[i].FadeOut(speed);
		}
	}

	private void Update() {
		// temp is non-zero only between Pause and StartBackUp, so a paused player skips all
		// playback logic.
		if (temp != 0)
			return;

		if (manager.HasWon () && !this.ignoreVictory) {
			Stop ();
			return;
		}

		if (playing && fgm.inst.noMusic)
			Stop ();

		if (fgm.inst.noMusic)
			return;

		// playOnManagerStart and playOnStart are one-shot: each is cleared as it triggers Play, so
		// later frames do not restart the song.
		if (!manager.HasWon () && !noStartYet && !playing && playOnManagerStart && !preparationsMenu.preparing && manager.inst != null && !manager.MenuOrCutscene()) {
			playOnManagerStart = false;
			Play ();
		}

		if (!manager.HasWon() && !audOne.isPlaying && !audTwo.isPlaying && playOnStart && loadingScreen.done && !playedAlready) {
			playOnStart = false;
			Play();
		}

		if (playing) {
			inst = this;

			// These steps come from the volumes before this frame's reassignments below, so the
			// fading branch can cap each source one step under last frame's volume.
			float fadedOne = audOne.volume - unit.dt() * fadeSpeed;
			float fadedTwo = audTwo.volume - unit.dt() * fadeSpeed;
			float timeOne = audOne.time;
			float timeTwo = audTwo.time;

			// PART ONE
			if (timeOne >= loopEnd && !audTwo.isPlaying) {
				audTwo.time = loopBegin + (timeOne - loopEnd);
				audTwo.Play();
				f2 = false;

				// With dontOverlap the source that just passed loopEnd is faded out through its
				// flag instead of playing on into its tail.
				if(dontOverlap)
					f1 = true;
			}

			// PART TWO
			if(timeTwo >= loopEnd && !audOne.isPlaying) {
				audOne.time = loopBegin + (timeTwo - loopEnd);
				audOne.Play();
				f1 = false;

				if(dontOverlap)
					f2 = true;
			}

			// PART ONE
			if(f1) {
				audOne.volume -= unit.dt() * 0.5f;
				
				if(this.instantVolume) {
					audOne.volume = (volumeMult * 0);
				}
				
				if(audOne.volume <= 0.001)
					audOne.Stop();
			}
			else {
				vf1 = Mathf.Clamp(vf1, 0, this.fullVolume);
				audOne.volume = (volumeMult * vf1);
			}
			
			
			// PART TWO
			if(f2) {
				audTwo.volume -= unit.dt() * 0.5f;
				
				if(this.instantVolume) {
					audTwo.volume = (volumeMult * 0);
				}
				
				if(audTwo.volume <= 0.001)
					audTwo.Stop();
			}
			else {
				vf2 = Mathf.Clamp(vf2, 0, this.fullVolume);
				audTwo.volume = (volumeMult * vf2);
			}

			// FADING OUT
			// or
			// LOADING SCREEN
			if( this.fadingOut || loadingScreen.isLoading) {
				if (this.audOne.volume > fadedOne) {
					this.audOne.volume = this.volumeMult * fadedOne;
				}

				if (this.audTwo.volume > fadedTwo) {
					this.audTwo.volume = this.volumeMult * fadedTwo;
				}

				if( this.fadingOut && (fadedTwo <= 0) && (fadedOne <= 0) ) {
					this.Stop();
				}
			}
			else
			if(musicPlayer.quieter) {
				// The quieter case sinks both levels to zero at 6 per second, much faster than the
				// 0.5 per second used by the other cases.
				float v = 0f;
				
				vf1 -= unit.dt() * 6f;
				if (vf1 < (v1 * v))
					vf1 = (v1 * v);
				
				vf2 -= unit.dt() * 6f;
				if (vf2 < (v2 * v))
					vf2 = (v2 * v);
			}
			else
			if(KnowledgeMenu.Active()) {
				// The knowledge menu aims at 10% of each target and planning state 0 at 70%;
				// otherwise the levels return to v1 and v2.
				float q = 0.1f;
				
				vf1 = tools.FloatMoveTo(vf1, (v1 * q), unit.dt() * 0.5f);
				vf2 = tools.FloatMoveTo(vf2, (v2 * q), unit.dt() * 0.5f);		
			}
			else
			if(this.quietOnPlanning && manager.GetCurrentState() == 0) {
				float q = 0.7f;
				
				vf1 = tools.FloatMoveTo(vf1, (v1 * q), unit.dt() * 0.5f);
				vf2 = tools.FloatMoveTo(vf2, (v2 * q), unit.dt() * 0.5f);		
			}
			else {
				vf1 = tools.FloatMoveTo(vf1, v1, unit.dt() * 0.5f);
				vf2 = tools.FloatMoveTo(vf2, v2, unit.dt() * 0.5f);		
			}
		}
	}

	public bool STOPPPP = false;

	// autostarts the music
	public IEnumerator TimerToStart(float t, float vvolume = -1) {
		// Counts t down with Time.deltaTime, one frame per yield, then starts audOne at beginAt
		// unless STOPPPP was set meanwhile.
		while(t > 0) {
			t -= Time.deltaTime;
			yield return true;
		}

		if (STOPPPP)
			yield break;
				
		v1 = fullVolume;
		v2 = fullVolume;

		
		audOne.time = beginAt;
		vf1 = v1;
		vf2 = v2;

		audOne.clip = song;
		audTwo.clip = song;

		audOne.Stop();
		audOne.Play();
		audOne.volume = (volumeMult * fullVolume);
		audTwo.volume = (volumeMult * fullVolume);
		
		audTwo.Stop();
		playing = true;
		fadingOut = false;
		f1 = false;
		f2 = false;
		playedAlready = true;
		temp = 0;
	}

	public void PlayDelay(float delay, float vvolume = -1) {
		this.StartCoroutine(PDelay(delay));
	}

	private IEnumerator PDelay(float delay) {
		// Clearing STOPPPP before the wait means that setting it during the wait cancels only this
		// pending start.
		STOPPPP = false;
		yield return new WaitForSeconds(delay);
		if (STOPPPP)
			yield break;

		Play();
	}

	public void Play() {
		// Any positive delayToStart sends every Play through TimerToStart, and beginAt is applied
		// only on that path.
		if (delayToStart > 0f) {
			this.StartCoroutine(TimerToStart(delayToStart, -1f));
			return;
		}

		// Resets volumeMult to 1, overriding any fade LateUpdate was applying.
		volumeMult = 1f;
		audOne.volume = (volumeMult * fullVolume);
		audTwo.volume = (volumeMult * fullVolume);

		v1 = fullVolume;
		v2 = fullVolume;

		vf1 = v1;
		vf2 = v2;

		audOne.clip = song;
		audTwo.clip = song;

		// The delay is counted in samples at a 44100 Hz reference, so audOne starts about 0.11 s
		// later, while audTwo stays idle until the first loop point.
		audOne.Play(5000ul);
		audTwo.Stop();
		playing = true;
		fadingOut = false;
		playedAlready = true;
		temp = 0;
		f1 = false;
		f2 = false;
	}

	public void Stop() {
		audOne.Stop();
		audTwo.Stop();
		playing = false;
		fadingOut = false;
		temp = 0;
		playedAlready = false;
	}
	

	private int temp = 0;
	public void Pause() {
		// audOne is preferred when both sources are playing; if neither is, temp keeps its
		// previous value.
		if( audOne.isPlaying )
			temp = 1;
		else
		if( audTwo.isPlaying ) 
			temp = 2;
				
		audOne.Pause();
		audTwo.Pause();
		playing = false;
	}
	

	public void StartBackUp() {
		// With temp 0 no source was remembered, so the song starts over through Play.
		if( temp == 0 ) {
			Play();
		}
		else
		if( temp == 1 ) {
			audOne.Play();
		}
		else
		if( temp == 2 ) {
			audTwo.Play();
		}
		
		temp = 0;
	}

	public float fadeSpeed = 1f;

	public float fullVolume = 1f;

	/// <summary>
	/// Fades the music out with speed.
	/// </summary>
	public void FadeOut(float speed = 1.0f) {
		fadingOut = true;	
		fadeSpeed = speed;
	}

	/// <summary>
	/// For the fade in/out effects.
	/// </summary>
	void LateUpdate() {
		// volumeMult moves one unit per second: with mustFade set it falls from 1 to 0 in one
		// second, otherwise it climbs back to 1.
		if (mustFade)
			this.volumeMult -= Time.deltaTime;
		else
			this.volumeMult += Time.deltaTime;
		
		volumeMult = Mathf.Clamp(volumeMult, 0f, 1f);
		
		// Update's subtractions can push volumes below zero, so both are kept within 0 to
		// fullVolume.
		audOne.volume = Mathf.Clamp(audOne.volume, 0f, this.fullVolume);
		audTwo.volume = Mathf.Clamp(audTwo.volume, 0f, this.fullVolume);
	}

	public void ResetAudio() {
		audOne.Stop();
		audTwo.Stop();
		audOne.volume = (volumeMult * fullVolume);
		audTwo.volume = (volumeMult * fullVolume);
		fadingOut = false;
	}
}
