using UnityEngine;

/// <summary>
/// Two email flags kept in sync with preferences under their own field names as keys.
/// </summary>
public class NetUserSettings {
	public bool EmailMe_ActionRequired;
	public bool EmailMe_NewMatches;

	//Store the settings in the preferences.
	public void MeToPrefs() {
		fgm.SetPref("EmailMe_ActionRequired", EmailMe_ActionRequired);
		fgm.SetPref("EmailMe_NewMatches", EmailMe_NewMatches);
	}

	//Load the settings from the preferences.
	public void PrefsToMe() {
		// Overwrites both fields with stored preferences, discarding unsaved values.
		EmailMe_ActionRequired = fgm.GetPref("EmailMe_ActionRequired");
		EmailMe_NewMatches = fgm.GetPref("EmailMe_NewMatches");
	}
}
