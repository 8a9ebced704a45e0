/*
 * Timed screen shown before loading the next scene. After an optional delay, during which it holds
 * the loading screen's flags set, it counts fullTime down. When fullTime reaches zero it starts
 * loading nextScene; until then it keeps the loading flags cleared.
 */
using UnityEngine;

public class shortScreen : MonoBehaviour {
	public string nextScene = string.Empty;
	public float fullTime = 8;

    public float delayToLoad = 0f;
    public bool onlyIfKeyPress = false;
    public bool keyPressToHurry = true;
    public bool quickLoad;

    public int requiredPresses = 1;
    int pressed;

    public static shortScreen inst;
    void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// True only when the instance exists and is both active in the hierarchy and enabled.
    /// </summary>
    public static bool Active()
    {
        return inst != null && inst.gameObject.activeInHierarchy && inst.isActiveAndEnabled;
    }

	// Update is called once per frame
	void Update () {
        if(delayToLoad > 0)
        {
            delayToLoad -= Time.deltaTime;
            loadingScreen.levelIsGenerating = true;
            loadingScreen.isLoading = true;
            loadingScreen.inst.allowedToFadeOut = false;
            return;
        }

        if (onlyIfKeyPress)
        {
            // With onlyIfKeyPress, time passes only through key presses, each removing 2 seconds.
            if(Input.anyKeyDown)
            {
                fullTime -= 2;
            }
        }
        else
        {
            fullTime -= Time.deltaTime;
        }

        if (Input.anyKeyDown && keyPressToHurry)
        {
            pressed++;

            // Presses after the first requiredPresses each remove 2 more seconds. Example: with
            // requiredPresses 1, the first press does nothing and the second removes 2. With
            // onlyIfKeyPress also set, that second press removes 4 in total.
            if (pressed > requiredPresses)
            {
                fullTime -= 2;
            }
        }

        if(fullTime <= 0)
        {
            // fullTime stays at or below zero, so the isLoading check stops the load from being
            // requested every frame.
            if (!loadingScreen.isLoading)
            {
                loadingScreen.LoadLevel(-1, nextScene, 0, false,quickLoad);
            }
        }
        else
        {
            loadingScreen.levelIsGenerating = false;
            loadingScreen.isLoading = false;
            loadingScreen.inst.allowedToFadeOut = true;
        }
	}
}
