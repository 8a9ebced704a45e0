// Stand-in for UnityEngine.SceneManagement: the active scene's name and build index. Loading a scene
// (at the start of the next frame) destroys what DontDestroyOnLoad does not keep and raises sceneLoaded;
// the scenes' own contents are not written, a host builds them from sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		// Each load of a scene is a new scene, as Unity's handles are.
		internal int handle;
		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return !(a == b); }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		// No build list is kept: a scene's build index is given the first time it is loaded by name.
		static readonly List<string> scenes = new List<string>();
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static Scene active = new Scene { name = "", buildIndex = -1 };
		static Scene? pending;
		static int loads;
		static AsyncOperation pendingOperation;

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName) { Queue(Named(sceneName)); }
		public static void LoadScene(int sceneBuildIndex) { Queue(Indexed(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(Named(sceneName)); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(Indexed(sceneBuildIndex)); }

		static Scene Named(string n)
		{
			if (!scenes.Contains(n)) scenes.Add(n);
			return new Scene { name = n, buildIndex = scenes.IndexOf(n) };
		}
		static Scene Indexed(int i)
		{
			return new Scene { name = i >= 0 && i < scenes.Count ? scenes[i] : i.ToString(), buildIndex = i };
		}

		static AsyncOperation Queue(Scene s)
		{
			pending = s;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		internal static void ApplyPending()
		{
			if (pending == null) return;
			Scene s = pending.Value;
			AsyncOperation op = pendingOperation;
			pending = null;
			foreach (GameObject root in StandIn.Roots())
				if (!root.keptOnLoad) root.DestroyNow();
			s.handle = ++loads;
			active = s;
			Time.LevelLoaded();
			op.finished = true;
			sceneLoaded?.Invoke(s, LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			pending = null;
			active = new Scene { name = "", buildIndex = -1 };
			sceneLoaded = null;
		}
	}
}
