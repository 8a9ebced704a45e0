/*
 * On quit, if Steam was initialized and a SteamManager is on the same object, destroys that
 * component and shuts down the Steam API.
 */
using UnityEngine;
using Steamworks;

public class fgm_steam : MonoBehaviour {

	SteamManager _steam;

	void Awake(){
		_steam = GetComponent<SteamManager>();
	}

	void OnApplicationQuit(){
		if (SteamManager.Initialized){
			if (_steam != null){
				Destroy(_steam);
				SteamAPI.Shutdown();
			}
		}
	}

}
