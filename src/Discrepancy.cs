using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Log of the places where a replayed network state disagreed with what this client had worked out
/// itself. Cleared before each replay is applied; the overlay shows the count.
/// </summary>
public class Discrepancy
{
	public static List<string> log = new List<string>();

	public static void ClearLog()
	{
		log.Clear();
	}

	/// <summary>
	/// Records an entry when the local value and the value from the state differ.
	/// </summary>
	public static void Evaluate(Vector2 local, Vector2 fromState, string label)
	{
		if (local != fromState)
		{
			log.Add(label + " local " + local + " state " + fromState);
		}
	}
}
