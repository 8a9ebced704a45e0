/*
 * Each frame, shows the radial reticle's dots only while this object's sprite renderer is enabled.
 */
using UnityEngine;

public class spinReticleThing : MonoBehaviour
{
	private radialReticle rr;

	private SpriteRenderer sr;

	private void Start()
	{
		rr = GetComponent<radialReticle>();
		sr = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
		rr.dotHolder.SetActive(sr.enabled);
	}
}
