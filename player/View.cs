// What the screen shows, as text: the active texts and buttons that the main camera sees (or the options,
// feedback or pause menu's camera while it is open); and the player's mouse click on a shown button.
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
		static Camera Seeing(Vector3 position)
		{
			Camera cam = OptionsMenu.active && OptionsMenu.inst != null ? OptionsMenu.inst.cam
				: FeedbackMenu.active && UnityEngine.Object.FindObjectOfType<FeedbackMenu>() is FeedbackMenu f ? f.cam
				: systemMenu.active && systemMenu.inst != null ? systemMenu.inst.cam : Camera.main;
			if (cam == null) return null;
			Vector3 v = cam.WorldToViewportPoint(position);
			return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1 ? cam : null;
		}

		// What a text reads, without its rich-text tags.
		static string Plain(string text) { return System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", ""); }

		// A button's label: its texts, else (an empty text field) its name.
		static string Label(menuButton b)
		{
			string text = string.Join(" ", b.GetComponentsInChildren<TextMesh>().Where(t => t.GetComponentInParent<menuButton>() == b)
				.Select(t => Plain(t.text)).Where(s => !string.IsNullOrWhiteSpace(s)));
			return text.Length > 0 ? text : b.name + ":";
		}

		// The shown texts and buttons, top to bottom: (what it reads, the button or null, where it is).
		static List<(string label, menuButton button, Vector3 position)> Shown()
		{
			var buttons = UnityEngine.Object.FindObjectsOfType<menuButton>()
				.Where(b => b.active && !b.blocker && Seeing(b.transform.position) != null)
				.Select(b => (Label(b), b, b.transform.position));
			var texts = UnityEngine.Object.FindObjectsOfType<TextMesh>()
				.Where(t => !string.IsNullOrWhiteSpace(t.text) && t.GetComponentInParent<menuButton>()?.active != true && Seeing(t.transform.position) != null)
				.Select(t => (Plain(t.text), (menuButton)null, t.transform.position));
			return buttons.Concat(texts)
				.OrderByDescending(s => Mathf.RoundToInt(s.Item3.y)).ThenBy(s => s.Item3.x)
				.ToList();
		}

		public static string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[" + SceneManager.GetActiveScene().name + "]");
			foreach (var (label, button, _) in Shown())
				sb.AppendLine(button != null ? "  [" + label + "]" : "  " + label);
			foreach (Exception e in StandIn.errors) sb.AppendLine("  error: " + e.GetType().Name + ": " + e.Message);
			StandIn.errors.Clear();
			return sb.ToString().TrimEnd();
		}

		// Moves the mouse over the shown button with that label (or name) and clicks it, as the player would.
		public static bool Click(string label)
		{
			var buttons = Shown().Select(s => s.button).Where(b => b != null).ToList();
			menuButton button = buttons.FirstOrDefault(b => string.Equals(Label(b), label, StringComparison.OrdinalIgnoreCase) || string.Equals(b.name, label, StringComparison.OrdinalIgnoreCase));
			// Else the one button whose label begins with the text (a save slot reads "name time").
			var begins = buttons.Where(b => Label(b).StartsWith(label + " ", StringComparison.OrdinalIgnoreCase)).ToList();
			if (button == null && begins.Count == 1) button = begins[0];
			if (button == null) return false;
			StandIn.MoveMouse(Seeing(button.transform.position).WorldToScreenPoint(button.Collider().bounds.center));
			StandIn.Run(0.05f);
			StandIn.MouseDown(0);
			StandIn.Run(0.1f);
			StandIn.MouseUp(0);
			StandIn.Run(1.5f);
			return true;
		}
	}
}
