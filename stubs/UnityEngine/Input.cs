// Stand-in for UnityEngine.Input: keys, mouse buttons, virtual buttons, axes, typed text and the mouse
// position and touches, as the host (StandIn.KeyDown, MouseDown, Type, Input.touches, ...) set them between frames. A press reads as
// "down" during the one frame after it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal class State { public readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(); }
		internal static readonly State keys = new State(), mouse = new State(), buttons = new State();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition;
		public static string inputString = "";
		public static bool simulateMouseWithTouches;

		internal static void Press(State s, string name) { if (s.held.Add(name)) s.down.Add(name); }
		internal static void Release(State s, string name) { if (s.held.Remove(name)) s.up.Add(name); }
		internal static void EndFrame()
		{
			foreach (State s in new[] { keys, mouse, buttons }) { s.down.Clear(); s.up.Clear(); }
			inputString = "";
		}
		internal static void Reset()
		{
			EndFrame();
			foreach (State s in new[] { keys, mouse, buttons }) s.held.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
		}

		// Unity's key names ("return", "left shift", "a", "1") as KeyCode names.
		static string Key(string name)
		{
			switch (name)
			{
				case "left shift": return "LeftShift";
				case "left alt": return "LeftAlt";
			}
			if (name.Length == 1 && char.IsDigit(name[0])) return "Alpha" + name;
			return name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
		}

		public static bool GetKey(KeyCode key) { return keys.held.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return keys.down.Contains(key.ToString()); }
		/// <summary>
		/// Here only single letters, digits, "left shift", "left alt" and names like "return" that
		/// capitalise to a KeyCode name find a key; others, even Unity's "up", read as false, and
		/// an unknown name gives false where Unity throws.
		/// </summary>
		public static bool GetKey(string name) { return keys.held.Contains(Key(name)); }
		public static bool GetKeyDown(string name) { return keys.down.Contains(Key(name)); }

		public static bool GetMouseButton(int button) { return mouse.held.Contains(button.ToString()); }
		public static bool GetMouseButtonDown(int button) { return mouse.down.Contains(button.ToString()); }
		public static bool GetMouseButtonUp(int button) { return mouse.up.Contains(button.ToString()); }

		public static bool GetButton(string name) { return buttons.held.Contains(name); }
		public static bool GetButtonDown(string name) { return buttons.down.Contains(name); }
		public static bool GetButtonUp(string name) { return buttons.up.Contains(name); }

		/// <summary>
		/// An unset axis gives 0 here; Unity throws for an axis not set up.
		/// </summary>
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }

		// The fingers on a touch screen, as the host sets them (none by default).
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool anyKeyDown { get { return keys.down.Count + mouse.down.Count > 0; } }
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began }

	public enum KeyCode
	{
		Tab = 9, Return = 13, Escape = 27, Space = 32, Minus = 45,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61, Backslash = 92,
		G = 103, J = 106, K, O = 111, P, S = 115, Z = 122,
		UpArrow = 273, DownArrow, PageUp = 280,
		LeftShift = 304, LeftAlt = 308
	}
}
