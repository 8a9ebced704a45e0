// Stand-in for UnityEngine.Video.VideoPlayer: remembers whether it was told to play; no video is shown, so a
// started video plays until stopped.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
