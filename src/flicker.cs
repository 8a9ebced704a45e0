/*
 * Toggles the Renderer every flickerTimerMs milliseconds of unit.dt time. A long frame can toggle
 * it several times, and a period of 0 or less stops toggling. Setting show to false keeps it
 * hidden.
 */
using UnityEngine;

public class flicker : MonoBehaviour {
    float timer;
    public float flickerTimerMs = 30;
    public bool show = true;
    void Start()
    {
        timer = flickerTimerMs / 1000f;
    }
    void Update()
    {
        timer -= unit.dt();
        while(timer < 0 && flickerTimerMs > 0)
        {
            timer += flickerTimerMs / 1000f;
            GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
        }
        if (GetComponent<Renderer>().enabled && show == false)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }
}
