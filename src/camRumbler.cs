/*
 * Starts a camera shake of fixed magnitude and duration on whichever of the camScript and
 * camSnapper singletons exist; when onStart is set, this happens on each enable.
 */
using UnityEngine;

public class camRumbler: MonoBehaviour
{
    public bool onStart;
    public float maxMag = 4;
    public float dur = 0.25f;
    public float freq = 30;

    public void Rumble()
    {
        if (camScript.inst != null)
        {
            camScript.inst.StartRumble(maxMag, dur, freq);
        }
        if (camSnapper.inst != null)
        {
            camSnapper.inst.doRumble(maxMag, dur);
        }
    }

    private void OnEnable()
    {
        if (onStart)
        {
            Rumble();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
