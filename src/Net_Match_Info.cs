using System;
using UnityEngine;

/// <summary>
/// A match as the server lists it, read with JsonUtility. names, icons and the dates are filled
/// in by hand after reading (FixNMI, date_updated), since JsonUtility doesn't read them.
/// </summary>
[Serializable]
public class Net_Match_Info {
	public string id = string.Empty;
	public string name = string.Empty;
	public string map = string.Empty;
	public string gamemode = string.Empty;
	public string status = string.Empty;
	public string game_version = string.Empty;
	public int req_players;
	public int point_limit;
	public int unit_limit;
	public bool req_password;
	public bool action_needed;
	/// <summary>
	/// Your index in the match's player list; -1 when you aren't in it.
	/// </summary>
	public int your_cid = -1;
	public int[] pteams;
	public string[] names;
	public Texture2D[] icons;
	public DateTime date_created;
	public DateTime date_updated;

	/// <summary>
	/// Whether the search text is in the match's name or one of its players' names, ignoring case.
	/// </summary>
	public bool Contains(string search) {
		string s = search.ToLower();
		if (name != null && name.ToLower().Contains(s))
			return true;
		if (names != null) {
			for (int i = 0; i < names.Length; i++) {
				if (names[i] != null && names[i].ToLower().Contains(s))
					return true;
			}
		}
		return false;
	}
}
