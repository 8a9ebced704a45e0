/*
 * Tints every child sprite one grey shade between minR and 1. The shade is seeded from the
 * object's instance ID, which also reseeds Unity's global Random state for later calls.
 */
using System;
using UnityEngine;

public class bigTreeColorVariance : MonoBehaviour
{
	public float minR = 0.95f;

	public float minG = 0.95f;

	public float minB = 0.95f;

	private void Awake()
	{
		UnityEngine.Random.InitState(base.gameObject.GetInstanceID());
		float shade = UnityEngine.Random.Range(this.minR, 1f);
		Color color = new Color(shade, shade, shade, 1f);
		foreach (SpriteRenderer spriteRenderer in base.GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.color = color;
		}
	}
}
