using UnityEngine;

/// <summary>
/// Plays the title songs one after another once unpaused; index is the song playing, and the next
/// one is index + 1 (so -1 starts from the first).
/// </summary>
public class TitleMusicPlayer : MonoBehaviour {
	public static TitleMusicPlayer inst;
	public AudioClip[] songs;
	public int index = -1;

	AudioSource aud;
	bool paused = true;

	void Awake() {
		inst = this;
		aud = GetComponent<AudioSource>();
	}

	public void UnPause() {
		paused = false;
	}

	void Update() {
		if (paused || songs == null || songs.Length == 0) {
			return;
		}
		if (!aud.isPlaying) {
			index = (index + 1) % songs.Length;
			aud.clip = songs[index];
			aud.Play();
		}
	}
}
