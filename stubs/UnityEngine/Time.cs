// Stand-in for UnityEngine.Time: the clock that the stand-in's frame loop advances by a fixed step per frame,
// scaled by timeScale.
namespace UnityEngine
{
	/// <summary>
	/// Sums the step each frame is given; unlike Unity, even realtimeSinceStartup is that sum, not
	/// wall-clock time.
	/// </summary>
	public static class Time
	{
		static float fixedDelta = 0.02f;
		static float frameDelta;
		internal static bool inFixedStep;

		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDelta * timeScale : frameDelta; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }

		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			frameDelta = step * timeScale;
			realtimeSinceStartup += step;
			time += frameDelta;
			timeSinceLevelLoad += frameDelta;
		}

		internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }

		internal static void Reset()
		{
			time = timeSinceLevelLoad = frameDelta = unscaledDeltaTime = 0f;
			timeScale = 1f;
			fixedDelta = 0.02f;
		}
	}
}
