/*
 * Declares one parameterless void callback named OnSceneLoad.
 */
using UnityEngine;

public interface NotifyOnSceneLoad {
	void OnSceneLoad();
}
