/*
 * Holds the loading screen in place for timeToAllow seconds. Once the screen has fully cleared, it
 * activates objectToActivate and disables its own object.
 */
using UnityEngine;

public class loadingInActivator : MonoBehaviour {
    public float timeToAllow;
    public float timeToActivate;
    public GameObject objectToActivate;
    public static loadingInActivator inst;
    public bool cutsceneOnStart = true;

    void Awake()
    {
        // Set in Awake so the loading screen cannot begin fading out before this countdown has
        // run.
        loadingScreen.AllowToFade(false);
        inst = this;
    }

    void Start()
    {
        // Turns on the manager's cutscene flags, but only when a manager exists in the scene.
        if (cutsceneOnStart && manager.inst != null)
        {
            manager.cannotExecute = true;
            manager.cutscene = true;
        }
    }

    void Update ()
    {
        timeToAllow -= Time.deltaTime;
        timeToActivate -= Time.deltaTime;
        if (timeToAllow <= 0)
        {
            loadingScreen.AllowToFade(true);
        }
        // Waits for the loading screen alpha to reach exactly 0, not just become dim, before
        // activating the object.
        if (!loadingScreen.LoadingScreenStillUp() && objectToActivate != null)
        {
                objectToActivate.SetActive(true);
                gameObject.SetActive(false);
        }
	}
}
