/*
 * Shows a sprite at a random spot inside the min–max rectangle, slides it along one axis for a
 * short stay, then hides it and waits before doing this again. Update steps the routine by calling
 * MoveNext once per frame. The sprite is shown only while totemMenu is set and the totem menu is
 * active.
 */
using System.Collections;
using UnityEngine;

public class Misc_JerkAroundFlutter : MonoBehaviour
{
	public bool totemMenu = true;

	public Vector2 min;

	public Vector2 max;

	public float maxAlpha = 0.5f;

	public float minSpeed = 20f;

	public float maxSpeed = 40f;

	public float minWait = 1f;

	public float maxWait = 3f;

	public float minStay = 1f;

	public float maxStay = 1.5f;

	private float alph;

	private float aa;

	private IEnumerator ie;

	private SpriteRenderer sr;

	private float z;

	private void Start()
	{
		sr = GetComponent<SpriteRenderer>();
		tools.SetAlpha(sr, 0f);
		z = base.transform.localPosition.z;
		ie = DoRtn();
	}

	private void Update()
	{
		ie.MoveNext();
		if (totemMenu && TotemMenu.active)
		{
			alph = 1f;
		}
		else
		{
			alph = 0f;
		}
		// aa is 1 only during the slide, so the target alpha is maxAlpha while sliding and
		// visible, and 0 otherwise.
		tools.MoveAlphaTo(sr, alph * aa * maxAlpha, Time.deltaTime * 1f);
	}

	private IEnumerator DoRtn()
	{
		bool firstLoop = true;
		aa = 0f;
		while (true)
		{
			yield return 1;
			float t2;
			if (firstLoop)
			{
				// The first wait can be as short as zero; later waits are at least minWait.
				t2 = Random.Range(0f, maxWait);
				firstLoop = false;
			}
			else
			{
				t2 = Random.Range(minWait, maxWait);
			}
			while (t2 > 0f)
			{
				yield return 1;
				t2 -= Time.deltaTime;
			}
			base.transform.localPosition = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), z);
			aa = 1f;
			// The integer overload excludes 4, so n is 0 to 3, one per direction.
			int n = Random.Range(0, 4);
			Vector2 vel = Vector2.zero;
			switch (n)
			{
			case 0:
				vel = Vector2.right;
				break;
			case 1:
				vel = Vector2.left;
				break;
			case 2:
				vel = Vector2.up;
				break;
			case 3:
				vel = Vector2.down;
				break;
			}
			vel *= Random.Range(minSpeed, maxSpeed);
			for (t2 = Random.Range(minStay, maxStay); t2 > 0f; t2 -= Time.deltaTime)
			{
				yield return 1;
				base.transform.localPosition += (Vector3)vel * Time.deltaTime;
			}
			aa = 0f;
		}
	}
}
