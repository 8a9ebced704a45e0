/*
 * Plays this particle system while the parent's SpriteRenderer is enabled, and stops it while the
 * renderer is disabled, clearing particles already emitted. The isPlaying checks keep Play and
 * Stop from being called on every frame.
 */
using UnityEngine;

public class EmitOnlyIfParentSpriteEnabled : MonoBehaviour
{
	private void Start()
	{
		this.sr = base.transform.parent.GetComponent<SpriteRenderer>();
		this.ps = base.GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		if (this.sr.enabled && !this.ps.isPlaying)
		{
			this.ps.Play();
		}
		if (!this.sr.enabled && this.ps.isPlaying)
		{
			this.ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
	}

	private SpriteRenderer sr;

	private ParticleSystem ps;
}
