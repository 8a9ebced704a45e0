/*
 * While loading, keeps this object across the scene change if loadingScreen's lastLoadedPath
 * matches onlyForThisLevel, ignoring case. Otherwise it destroys the object once the overlay alpha
 * passes .99.
 */
using UnityEngine;

public class stayForOneLevel : MonoBehaviour {
    public string onlyForThisLevel;
    void Update () {
	    if(loadingScreen.isLoading)
        {
            if(loadingScreen.inst.lastLoadedPath.ToLower() == onlyForThisLevel.ToLower())
            {
                DontDestroyOnLoad(gameObject);
            }
            else if(loadingScreen.inst.GetAlpha() > .99f)
            {
                Destroy(gameObject);
            }
        }

	}
}
