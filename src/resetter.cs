/*
 * Reloads the current level through the loading screen whenever the Reset button is pressed.
 */
using UnityEngine;

//handles reseting scene.
public class resetter : MonoBehaviour {

	void Update () {
		bool reseting = FInput.GetButtonDown("Reset");
		
		if(reseting)
			loadingScreen.LoadLevel(Application.loadedLevel);
	}
}
