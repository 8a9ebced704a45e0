/*
 * Scales the volume of child AudioSources by which zone the avatar stands in. Awake records each
 * source's base volume and mutes it. Update picks the highest scale among the zones containing the
 * avatar, never below default_volume_scale. zones and volume_scales are paired by index.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;

public class PeacefulVolumeDistance : MonoBehaviour
{
	[Header ("Add audio in child objects, then edit these settings")]
	public Collider2D[] zones;
	public float[] volume_scales;
	public float default_volume_scale;
	List<AudioSource> auds;
	List<float> base_volumes;
	public float transition_speed = 0.5f;

	void Awake()
	{
		auds = new List<AudioSource>();
		base_volumes = new List<float>();
		foreach (AudioSource aud in GetComponentsInChildren<AudioSource>())
		{
			auds.Add(aud);
			base_volumes.Add(aud.volume);
			aud.volume = 0f;
		}
	}

	void Update()
	{
		float scale = default_volume_scale;
		for (int i = 0; i < zones.Length; i++)
		{
			if (zones[i].OverlapPoint(peacefulAvatar.inst.TruePos(false)) && volume_scales[i] > scale)
			{
				scale = volume_scales[i];
			}
		}
		for (int i = 0; i < auds.Count; i++)
		{
			// The step scales with base volume so all sources reach their targets together; base
			// 0.8 at speed 0.5 moves 0.4 per second.
			auds[i].volume = tools.FloatMoveTo(auds[i].volume, scale * base_volumes[i], Time.deltaTime * (transition_speed * base_volumes[i]));
		}
	}
}
