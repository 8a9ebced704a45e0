using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of the player's parties, kept on the server as {"units":[man, ...]}, each man as JsonUtility
/// writes it.
/// </summary>
public class Net_Team_Config {
	public man[] units;

	public Net_Team_Config() {
	}

	/// <summary>
	/// Each man is repaired after reading: older field names, items and abilities from their names.
	/// </summary>
	public Net_Team_Config(JSONObject jso) {
		List<JSONObject> list = jso.GetField("units").list;
		units = new man[list.Count];
		for (int i = 0; i < list.Count; i++) {
			units[i] = JsonUtility.FromJson<man>(list[i].ToString());
			units[i].RunRepair(list[i]);
		}
	}

	public JSONObject ToJSON() {
		List<JSONObject> list = new List<JSONObject>();
		if (units != null) {
			for (int i = 0; i < units.Length; i++)
				list.Add(new JSONObject(JsonUtility.ToJson(units[i])));
		}
		JSONObject jso = new JSONObject();
		jso.AddField("units", new JSONObject(list.ToArray()));
		return jso;
	}

	/// <summary>
	/// Replaces the units with fresh copies read back from their JSON, so the old ones can stay on
	/// the map.
	/// </summary>
	public void ReloadViaSerialization() {
		units = new Net_Team_Config(ToJSON()).units;
	}
}
