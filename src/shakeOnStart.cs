/*
 * Starts a camera rumble with the configured magnitude, duration and frequency each time the
 * object is enabled.
 */
using UnityEngine;

public class shakeOnStart : MonoBehaviour {
    public float maxMag;
    public float duration;
    public float frequency;
	
	void OnEnable()
    {
        camScript.inst.StartRumble(maxMag, duration, frequency);
    }
}
