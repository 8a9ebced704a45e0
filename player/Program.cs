// The start: a console program doing the Unity player's part. It builds the first scene's objects with the
// game's own classes (Scenes), runs the stand-in's frame loop, takes the player's input as typed lines and
// prints what the screen shows.
using System;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		const string Help = "commands: click <button text> | key <KeyName> | type <text> | wait <seconds> | look | quit";

		public static int Main(string[] args)
		{
			StandIn.realTime = true;
			Scenes.Start();
			Console.WriteLine(Help);
			Console.WriteLine(View.Show());
			string line;
			while (!UnityEngine.Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line == "quit") break;
				string error = Do(line);
				Settle();
				Console.WriteLine(error ?? View.Show());
			}
			return 0;
		}

		// Lets a scene load that the line started run to its end, as the player would wait for it.
		public static void Settle()
		{
			for (float t = 0; t < 10f && loadingScreen.isLoading; t += StandIn.frameTime) StandIn.Frame();
		}

		// Carries out one typed line; returns why it can't, or null.
		public static string Do(string line)
		{
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string arg = space < 0 ? "" : line.Substring(space + 1);
			switch (verb)
			{
				case "click":
					return View.Click(arg) ? null : "no button \"" + arg + "\" on the screen";
				case "key":
					if (!Enum.TryParse(arg, true, out KeyCode key)) return "no key " + arg;
					// The project's input settings give Escape the Menu button.
					string button = key == KeyCode.Escape ? "Menu" : null;
					StandIn.KeyDown(key);
					if (button != null) StandIn.ButtonDown(button);
					StandIn.Frame();
					StandIn.KeyUp(key);
					if (button != null) StandIn.ButtonUp(button);
					StandIn.Run(1.5f);
					return null;
				case "type":
					foreach (char c in arg)
					{
						StandIn.Type(c.ToString());
						StandIn.Frame();
					}
					return null;
				case "wait":
					if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s)) return "wait <seconds>";
					StandIn.Run(s);
					return null;
				case "look":
				case "":
					return null;
			}
			return Help;
		}
	}
}
