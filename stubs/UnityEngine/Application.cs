// Stand-in for UnityEngine.Application: the save folder (GAME_DATA_DIR, else a folder in the home folder),
// the loaded level, Quit, which is recorded for the host rather than carried out, and OpenURL, which opens nothing.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		public static bool quitRequested;
		public static int targetFrameRate = -1;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }

		public static void Quit() { quitRequested = true; }
		public static void OpenURL(string url) { }
	}
}
