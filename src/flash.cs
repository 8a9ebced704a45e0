/*
 * Blinks the Renderer. The timer counts down by unit.dt and wraps to flashTimer, and the renderer
 * is hidden while the timer is below invisBelow; the defaults give 0.5 s shown and 0.5 s hidden.
 */
using UnityEngine;

public class flash : MonoBehaviour {
    public float timer;
    public float flashTimer = 1;
    public float invisBelow = 0.5f;

	void Update () {
        timer -= unit.dt();
        if(timer < 0)
        {
            timer = flashTimer;
        }
        if(timer < invisBelow)
        {
            GetComponent<Renderer>().enabled = false;
        }
        else
        {
            GetComponent<Renderer>().enabled = true;
        }
	}
}
