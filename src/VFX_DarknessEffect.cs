/*
 * Pulses a darkness shader on a RawImage each time the manager state changes, and requests a
 * camera rumble every frame. A state change sets the thresholds to 0.1 and 0.3 and alpha to 0, and
 * they then ease back toward 1.1 and 1.0.
 */
using UnityEngine;
using UnityEngine.UI;

public class VFX_DarknessEffect : MonoBehaviour {
	private Material m;

	private int prevphase;

	private float a;
	private float min = 1.1f;
	private float max = 1.1f;
	void Start () {
		// Copies the material so the per-frame SetFloat calls change only this image.
		m = new Material( GetComponent<RawImage>().materialForRendering );
		GetComponent<RawImage>().material = m;
	}

	void Update()
	{
		if(camScript.inst != null)
			camScript.inst.StartRumble(3, 0.5f, 20);

		GetComponent<RawImage>().material.SetFloat("_ThreshMin", min);
		GetComponent<RawImage>().material.SetFloat("_ThreshMax", max);
		GetComponent<RawImage>().material.SetFloat("_Alpha", a);

		
		// A rate of 0.25 per second against 4 for alpha means alpha recovers in about a quarter
		// second, while the thresholds take several seconds.
		min = Mathf.Lerp(min, 1.1f, Time.deltaTime * 0.25f);
		max = Mathf.Lerp(max, 1.1f, Time.deltaTime * 0.25f);
		a = Mathf.Lerp(a, 1.0f, Time.deltaTime * 4);

		if(manager.GetCurrentState() != prevphase)
		{
			prevphase = manager.GetCurrentState();
			min = 0.1f;
			max = 0.3f;
			a = 0;
		}
	}
}
