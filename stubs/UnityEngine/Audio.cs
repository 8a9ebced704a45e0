// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: plain holders of the playing state and
// settings the game sets and reads; no sound is made.
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Placeholder clips hold no sound.
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioMixerGroup outputAudioMixerGroup;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float panStereo;
		public float spatialBlend;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { isPlaying = false; time = 0f; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
