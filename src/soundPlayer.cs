/*
 * Central sound helper. A singleton inst plays indexed clips through its own AudioSource, and each
 * index is blocked after playing for 55% of the clip's length. Static helpers also play clips from
 * Resources through a pool of reusable one-shot sources, copy a scene source into a
 * self-destroying object, and loop or stop a clip. On each scene load, sources without a mixer
 * group are routed to sfxMixer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;
public class soundPlayer : MonoBehaviour, NotifyOnSceneLoad {

	public static soundPlayer inst;
	/// <summary>
	/// Seconds left, per sound index, before PlaySound may play that sound again. Awake sizes it to
	/// match sounds, and Update counts it down to zero.
	/// </summary>
	public float[] overrideTimers;
	public AudioClip[] sounds;
	AudioSource aud;
	private float audioOverridePercent = .55f;
	AudioClip last;
	/// <summary>
	/// Idle one-shot sources for PlayFromResources. A source leaves the list while it plays and
	/// comes back half a second after its clip ends.
	/// </summary>
	public static List<AudioSource> allOneShots = new List<AudioSource>();
	
	public AudioSource Aud(){
		if(aud==null){
			aud = GetComponent<AudioSource>();
			return aud;
		}
		else{
			return aud;
		}
	}
	public static float baseVolume = 1;
	public AudioMixerGroup sfxMixer;
	public void FixAllMixers(){
		AudioSource[] aus = GameObject.FindObjectsOfType<AudioSource>();
		foreach(AudioSource myAU in aus){
			if(myAU.outputAudioMixerGroup==null){
				myAU.outputAudioMixerGroup = sfxMixer;
			}
		}
	}
	public void OnSceneLoad(){
		FixAllMixers();
	}
	public static void PlayAtPitch(AudioClip ac,float pitch,float volume=1f){
		if(inst!=null){
			inst.PlayAtPitchLocal(ac,pitch,volume);
		}
	}
	public void PlayAtPitchLocal(AudioClip ac, float pitch, float volume=1f){
		Aud();
		// A repeat of the same clip within its first 0.09 s of playback is ignored instead of
		// restarting it.
		if(last==ac && aud.isPlaying && aud.time<0.09f){
			return;
		}
		last=ac;
		aud.clip = ac;
		aud.pitch=pitch;
		aud.volume = volume;
		aud.Play();
	}
	void Awake () {
		if(!gameObject.activeInHierarchy){
			return;
		}
		// When another active instance already holds inst, this one returns without taking over.
		if (inst!=null && inst.gameObject.activeInHierarchy){
			return;
		}
		aud = GetComponent<AudioSource>();
		aud.spatialBlend=0f;
			inst = this;
			overrideTimers = new float[sounds.Length];
	}
	void Start () {
		loadingScreen.AddRecipient(this);
		FixAllMixers();
	}
	void Update () {
		if(inst==null){
			inst = this;
		}
		for(int i = 0; i < overrideTimers.Length; i++){
			if(overrideTimers[i]>0){
				overrideTimers[i] -= unit.dt();
				if(overrideTimers[i]<0){
					overrideTimers[i]=0;
				}
			}
		}
	}
	public static void PlaySound(int index){
		if(inst!=null){
			// Indexes past the end of the timer array are ignored.
			if(inst.overrideTimers.Length <= index){
				return;
			}
			if(inst.overrideTimers[index]<=0f){
				inst.Aud().PlayOneShot(inst.sounds[index]);
				// For example, a 2 s clip blocks its index for 1.1 s.
				inst.overrideTimers[index] = inst.sounds[index].length*inst.audioOverridePercent;
			}
		}
	}
	public static void PlayFromResources(string path, float volume=1f, float pitch=1f){
		path = EnhanceGameSounds.Replace(path);
		AudioClip ac = Resources.Load<AudioClip>(path);
		if(ac==null){return;}
		// Removes destroyed sources before one is reused.
		for(int i = 0; i < allOneShots.Count; i++){
			if(allOneShots[i]==null){allOneShots.RemoveAt(i);i--;}
		}
		AudioSource aud;
		if(allOneShots.Count>0){
			aud=allOneShots[0];
			allOneShots.RemoveAt(0);
		}
		else{
			GameObject thisOne = tools.CreateFromResources("OneShotAudio");
			aud = thisOne.GetComponent<AudioSource>();
			// baseVolume is read from the prefab each time a new source has to be created, and
			// each play scales it by volume.
			baseVolume = aud.volume;
		}
		aud.volume = baseVolume * volume;
		aud.clip =ac;
		aud.pitch = pitch;
		aud.Play();
		// The return to the pool runs on fgm.inst, clip length plus 0.5 s later.
		fgm.inst.StartCoroutine(AddBackToList(aud,ac.length+0.5f));
	}
	static IEnumerator AddBackToList(AudioSource aud, float time){
		yield return new WaitForSeconds(time);
		allOneShots.Add(aud);
	}
	/// <summary>
	/// Plays even while the index is blocked and restarts its timer.
	/// </summary>
	public static void PlaySoundOverride(int index){
		if(inst!=null){
			inst.Aud().PlayOneShot(inst.sounds[index]);
			inst.overrideTimers[index] = inst.sounds[index].length*inst.audioOverridePercent;
		}
	}
	public static void PlayAsDuplicate(AudioSource aud){
		GameObject g = new GameObject("OneShotAudio");
		AudioSource asd = g.AddComponent<AudioSource>();
		asd.volume = aud.volume;
		asd.panStereo = aud.panStereo;
		asd.pitch = aud.pitch;
		asd.clip = aud.clip;
		asd.outputAudioMixerGroup = aud.outputAudioMixerGroup;
		asd.Play();
		// The copy is destroyed after one clip length.
		UnityEngine.Object.Destroy(g, asd.clip.length);
	}
	public static void PlayClip(AudioClip clip){
		if(inst!=null && clip!=null){
			inst.Aud().PlayOneShot(clip);
		}
	}
	public static bool IsPlaying(){
		return inst.GetComponent<AudioSource>().isPlaying;
	}
	/// <summary>
	/// Sets the main source's clip and loop flag, but calls Play only when nothing is already
	/// playing.
	/// </summary>
	public static void LoopClip(int index){
			inst.GetComponent<AudioSource>().clip = inst.sounds[index];
		if(!inst.GetComponent<AudioSource>().isPlaying){
			inst.GetComponent<AudioSource>().Play();
		}
		inst.GetComponent<AudioSource>().loop = true;
	}
	/// <summary>
	/// Clears only the loop flag, so the current clip finishes and then stops.
	/// </summary>
	public static void StopClip(){
		if(inst!=null){
			inst.GetComponent<AudioSource>().loop = false;
		}
	}
	public static float GetVolume(){
		if(inst==null){return 1f;}
		return inst.GetComponent<AudioSource>().volume;
	}
}
