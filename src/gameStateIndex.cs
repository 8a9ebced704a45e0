using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every unit and saved map object of the battle under a string ID, so a gameState can be written
/// from them and applied back to them by ID, on this client and on the others. Entries are held in
/// three parallel lists, in the order they were added until Sort.
/// </summary>
public class gameStateIndex
{
	static List<string> ids = new List<string>();
	static List<SerializedBehaviour> behaviours = new List<SerializedBehaviour>();
	static List<GameObject> objects = new List<GameObject>();

	/// <summary>
	/// Counts the IDs handed out since the last ResetAll, so clients that add the same objects in
	/// the same order give them the same IDs.
	/// </summary>
	static int made = 0;

	/// <summary>
	/// Indexes sb and returns its ID. An empty desiredId gets a new ID; a desiredId already held by
	/// another entry gets "_1", "_2"... added. A behaviour already indexed keeps the ID it has.
	/// </summary>
	public static string Add(SerializedBehaviour sb, GameObject go, string desiredId)
	{
		int have = behaviours.IndexOf(sb);
		if (have >= 0)
		{
			return ids[have];
		}

		string id = desiredId;
		if (string.IsNullOrEmpty(id))
		{
			id = "gsi_" + made.ToString("0000");
			made++;
		}

		string free = id;
		for (int n = 1; ids.Contains(free); n++)
		{
			free = id + "_" + n;
		}

		ids.Add(free);
		behaviours.Add(sb);
		objects.Add(go);
		return free;
	}

	public static int Count()
	{
		return ids.Count;
	}

	public static string GetID(int i)
	{
		return ids[i];
	}

	/// <summary>
	/// The ID of the entry for this object, or an empty string when it is not indexed.
	/// </summary>
	public static string GetID(GameObject go)
	{
		int i = objects.IndexOf(go);
		if (i < 0)
		{
			return string.Empty;
		}
		return ids[i];
	}

	public static bool HasID(string id)
	{
		return ids.Contains(id);
	}

	/// <summary>
	/// Null when the ID is not indexed.
	/// </summary>
	public static SerializedBehaviour GetBehaviour(string id)
	{
		int i = ids.IndexOf(id);
		if (i < 0)
		{
			return null;
		}
		return behaviours[i];
	}

	/// <summary>
	/// Null when the ID is not indexed.
	/// </summary>
	public static GameObject GetObject(string id)
	{
		int i = ids.IndexOf(id);
		if (i < 0)
		{
			return null;
		}
		return objects[i];
	}

	/// <summary>
	/// A copy: callers remove from it.
	/// </summary>
	public static List<string> GetAllIDs()
	{
		return new List<string>(ids);
	}

	/// <summary>
	/// The live list, in index order.
	/// </summary>
	public static List<SerializedBehaviour> GetBehaviourList()
	{
		return behaviours;
	}

	/// <summary>
	/// Orders the entries by ID (ordinal), so every client holds and updates them in the same order
	/// whatever order they were created in.
	/// </summary>
	public static void Sort()
	{
		List<int> order = new List<int>();
		for (int i = 0; i < ids.Count; i++)
		{
			order.Add(i);
		}
		order.Sort((a, b) => string.CompareOrdinal(ids[a], ids[b]));

		List<string> sortedIds = new List<string>();
		List<SerializedBehaviour> sortedBehaviours = new List<SerializedBehaviour>();
		List<GameObject> sortedObjects = new List<GameObject>();
		foreach (int i in order)
		{
			sortedIds.Add(ids[i]);
			sortedBehaviours.Add(behaviours[i]);
			sortedObjects.Add(objects[i]);
		}

		ids = sortedIds;
		behaviours.Clear();
		behaviours.AddRange(sortedBehaviours);
		objects = sortedObjects;
	}

	/// <summary>
	/// Destroys every indexed object. The entries stay until ResetAll.
	/// </summary>
	public static void DestroyAll()
	{
		foreach (GameObject go in objects)
		{
			if (go != null)
			{
				Object.Destroy(go);
			}
		}
	}

	public static void ResetAll()
	{
		ids.Clear();
		behaviours.Clear();
		objects.Clear();
		made = 0;
	}
}
