// Stand-in for UnityEngine.Screen, Resolution, Cursor, QualitySettings and GUI: the window's size (set by the
// host, 1920x1080 by default) and display settings, held as plain values; nothing is shown.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}

	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
	public enum ScreenOrientation { LandscapeLeft = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		// The host sets these (the game's window size in pixels).
		public static int width = 1920;
		public static int height = 1080;
		public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		// The sizes offered for SetResolution; the host may replace them.
		public static Resolution[] resolutions =
		{
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 },
		};

		public static bool fullScreen
		{
			get { return fullScreenMode != FullScreenMode.Windowed; }
			set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
		}
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

		public static void SetResolution(int w, int h, FullScreenMode mode)
		{
			width = w;
			height = h;
			fullScreenMode = mode;
		}
		internal static void Reset() { SetResolution(1920, 1080, FullScreenMode.FullScreenWindow); }
	}

	public enum CursorLockMode { None }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class QualitySettings
	{
		public static int GetQualityLevel() { return 0; }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
