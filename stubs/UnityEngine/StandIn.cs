// The stand-in's own host API, in place of the Unity player: the live scene's objects, the frame loop
// (one Frame() call runs one frame: Start, FixedUpdate and the trigger messages, Update, Invoke, coroutines,
// LateUpdate, destruction), the host's input, and the prefabs the host registers for Resources.Load.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		public enum Phase { Fixed, Update, EndOfFrame }

		// Length of one frame in unscaled seconds.
		public static float frameTime = 1f / 60f;
		// Whether frames keep to the wall clock (for a person at the keyboard), rather than run as fast as they can.
		public static bool realTime;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		// Exceptions that game code threw inside the loop (Unity logs them and goes on).
		public static readonly List<Exception> errors = new List<Exception>();

		internal static bool buildingAssets;
		internal static readonly object Failed = new object();
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> registered = new HashSet<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static float fixedClock;

		class Invocation { public MonoBehaviour target; public string method; public float at; }

		// --- the scene ---
		internal static void AddRoot(GameObject go) { if (!go.asset && !roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
		public static IEnumerable<GameObject> Roots() { return roots.Where(g => !g.destroyed).ToArray(); }
		public static IEnumerable<GameObject> AllGameObjects()
		{
			var all = new List<GameObject>();
			foreach (GameObject r in Roots()) Walk(r.transform, all);
			return all;
		}
		static void Walk(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform c in t.Children()) Walk(c, all);
		}
		// The active objects and components that are T, depth first (an inactive object's branch is skipped whole).
		internal static List<T> AllObjects<T>()
		{
			var all = new List<T>();
			foreach (GameObject r in Roots()) Collect(r, all);
			return all;
		}
		static void Collect<T>(GameObject g, List<T> all)
		{
			if (!g.activeSelf || g.destroyed) return;
			if (g is T go) all.Add(go);
			foreach (Component c in g.components) if (!c.destroyed && c is T t) all.Add(t);
			foreach (Transform child in g.transform.Children()) Collect(child.gameObject, all);
		}

		// --- assets the host registers ---
		// Builds a prefab under a Resources path: objects made inside build are assets and get no lifecycle calls.
		public static GameObject Prefab(string path, Action<GameObject> build)
		{
			bool was = buildingAssets;
			buildingAssets = true;
			try
			{
				var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				build?.Invoke(go);
				assets[path] = go;
				return go;
			}
			finally { buildingAssets = was; }
		}
		public static void Register(string path, Object asset) { assets[path] = asset; }
		internal static Object Asset(string path) { return assets.TryGetValue(path, out var a) ? a : null; }

		// --- the host's input, read by Input during the next frame ---
		public static void KeyDown(KeyCode key) { Input.Press(Input.keys, key.ToString()); }
		public static void KeyUp(KeyCode key) { Input.Release(Input.keys, key.ToString()); }
		public static void ButtonDown(string name) { Input.Press(Input.buttons, name); }
		public static void ButtonUp(string name) { Input.Release(Input.buttons, name); }
		public static void MouseDown(int button) { Input.Press(Input.mouse, button.ToString()); }
		public static void MouseUp(int button) { Input.Release(Input.mouse, button.ToString()); }
		public static void MoveMouse(Vector3 screenPosition) { Input.mousePosition = screenPosition; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void Type(string text) { Input.inputString += text; }

		// --- the frame loop ---
		internal static void Register(MonoBehaviour b) { if (registered.Add(b)) behaviours.Add(b); }

		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - frameTime / 2f;
			do Frame(); while (Time.realtimeSinceStartup < end);
		}

		public static void Frame()
		{
			if (realTime)
			{
				double wait = Time.realtimeSinceStartup + frameTime - clock.Elapsed.TotalSeconds;
				if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			Time.BeginFrame(frameTime);
			SceneManagement.SceneManager.ApplyPending();
			RunStarts();
			fixedClock += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && fixedClock >= Time.fixedDeltaTime)
			{
				fixedClock -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Each("FixedUpdate");
				Physics2D.Step();
				Resume(Phase.Fixed);
				Time.inFixedStep = false;
			}
			Each("Update");
			RunInvokes();
			Resume(Phase.Update);
			Each("LateUpdate");
			Resume(Phase.EndOfFrame);
			RunDestroys();
			behaviours.RemoveAll(b => b.destroyed && registered.Remove(b));
			Input.EndFrame();
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (!b.live || b.started || b.destroyed) continue;
					b.started = any = true;
					b.Send("Start");
				}
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed) b.Send(message);
		}

		internal static void StartRoutine(Coroutine c)
		{
			routines.Add(c);
			c.Step();
		}

		static void Resume(Phase phase)
		{
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && c.Ready(phase)) c.Step();
			routines.RemoveAll(c => c.done);
		}

		internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in routines.ToArray()) if (c.owner == (object)owner && which(c)) c.Stop();
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay });
		}
		internal static void CancelInvokes(MonoBehaviour target)
		{
			invokes.RemoveAll(i => i.target == (object)target);
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (i.target.destroyed) continue;
				MethodInfo m = null;
				for (Type t = i.target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(i.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (m != null) Guard(() => m.Invoke(i.target, null));
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			doomed.Add((obj, Time.time + delay));
		}
		static void RunDestroys()
		{
			foreach (var d in doomed.ToArray())
			{
				if (d.at > Time.time) continue;
				doomed.Remove(d);
				d.obj.DestroyNow();
			}
		}

		// Runs game code as Unity does: a thrown exception is logged and kept, and the loop goes on.
		internal static object Guard(Func<object> call)
		{
			try { return call(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				errors.Add(e);
				Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				return Failed;
			}
		}

		// Empties the scene and the loop's state and sets the window back to its size (for a fresh start, as between
		// tests); registered assets stay.
		public static void Reset()
		{
			foreach (GameObject r in roots.ToArray()) r.DestroyNow();
			roots.Clear();
			behaviours.Clear();
			registered.Clear();
			routines.Clear();
			doomed.Clear();
			invokes.Clear();
			errors.Clear();
			fixedClock = 0f;
			Physics2D.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			SceneManagement.SceneManager.Reset();
			Random.InitState(0);
		}
	}
}
