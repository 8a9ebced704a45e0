using UnityEngine;

/// <summary>
/// The opening cutscene; inst is set while it is in the scene (the cursor is hidden meanwhile).
/// </summary>
public class introCutscene : MonoBehaviour {
	public static introCutscene inst;

	void Awake() {
		inst = this;
	}
}
