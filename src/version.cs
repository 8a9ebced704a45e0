using UnityEngine;

/// <summary>
/// The game's version, kept in one place: the text asset Resources/displayVersion, which the title
/// screen shows (DisplayVersion), multiplayer matches compare, and the folders of saves and
/// challenges are named after.
/// </summary>
public class version
{
	public static string GetDisplayVersion()
	{
		return Resources.Load<TextAsset>("displayVersion").text.Trim();
	}

	/// <summary>
	/// The name of the per-version folder under Saves/ and challenges/.
	/// </summary>
	public static string GetVersion()
	{
		return GetDisplayVersion();
	}
}
