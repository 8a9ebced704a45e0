/*
 * End screen. On start it mutes blips and the transition sound and stores nextLevel as 1. After 2
 * seconds it shows the prompt and text, and any key returns to the title scene. While the manager
 * is in state 0, it presses the phase button every time the 0.01 s timer runs out, so turns keep
 * advancing on their own.
 */
using UnityEngine;

public class signoffScreen : MonoBehaviour {
    public SpriteRenderer confirm;
    public TextMesh tm;

    private float timer = 0.01f;
    private float t = 2f;

    void Start()
    {
        player.noBlips = true;
        manager.inst.noTransitionSound = true;
        PlayerPrefs.SetInt("nextLevel", 1);
    }
    void Update()
    {
        t -= Time.deltaTime;
        if(t < 0)
        {
            confirm.enabled = true;
            // The isLoading check stops a second LoadLevel call while a load is already under way.
            if (Input.anyKeyDown && !loadingScreen.isLoading)
            {
                player.noBlips = false;
                loadingScreen.LoadLevel(-1, "newTitle", 0);
            }
        }
        else
        {
            confirm.enabled = false;
        }
        if (manager.GetCurrentState() == 0)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                manager.inst.phaseButtonPressed = true;
                timer = 0.01f;
            }
        }
        else
        {
            // Re-arms the timer in any other state, so the first press after a new state 0 comes
            // one full interval later.
            timer = 0.01f;
        }
        tm.gameObject.SetActive(confirm.enabled);
    }
}
