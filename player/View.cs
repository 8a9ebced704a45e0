// What the screen shows, as text: the active texts and buttons that the main camera (and the options menu's
// camera while it is open) sees; and the player's mouse click on a shown button.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class View
	{
		static IEnumerable<Camera> Cameras()
		{
			if (Camera.main != null) yield return Camera.main;
			if (OptionsMenu.active && OptionsMenu.inst != null) yield return OptionsMenu.inst.cam;
		}

		static Camera Seeing(Vector3 position)
		{
			foreach (Camera cam in Cameras())
			{
				Vector3 v = cam.WorldToViewportPoint(position);
				if (v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1) return cam;
			}
			return null;
		}

		// The shown texts, top to bottom, each with the button it labels (if any).
		static List<(TextMesh text, menuButton button)> Shown()
		{
			return UnityEngine.Object.FindObjectsOfType<TextMesh>()
				.Where(t => !string.IsNullOrWhiteSpace(t.text) && Seeing(t.transform.position) != null)
				.Select(t => (t, t.GetComponentInParent<menuButton>()))
				.OrderByDescending(s => Mathf.RoundToInt(s.Item1.transform.position.y)).ThenBy(s => s.Item1.transform.position.x)
				.ToList();
		}

		public static string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[" + SceneManager.GetActiveScene().name + "]");
			foreach (var (text, button) in Shown())
				sb.AppendLine(button != null && button.active ? "  [" + text.text + "]" : "  " + text.text);
			foreach (Exception e in StandIn.errors) sb.AppendLine("  error: " + e.GetType().Name + ": " + e.Message);
			StandIn.errors.Clear();
			return sb.ToString().TrimEnd();
		}

		// Moves the mouse over the shown button with that text and clicks it, as the player would.
		public static bool Click(string label)
		{
			var (text, button) = Shown().FirstOrDefault(s => s.button != null && s.button.active && string.Equals(s.text.text, label, StringComparison.OrdinalIgnoreCase));
			if (button == null) return false;
			Camera cam = Seeing(text.transform.position);
			StandIn.MoveMouse(cam.WorldToScreenPoint(button.Collider().bounds.center));
			StandIn.Run(0.05f);
			StandIn.MouseDown(0);
			StandIn.Run(0.1f);
			StandIn.MouseUp(0);
			StandIn.Run(1.5f);
			return true;
		}
	}
}
