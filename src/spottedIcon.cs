/*
 * Flashes an icon above a unit with a line pointing at the unit it spotted, then destroys itself.
 * Start detaches it and knocks the parent unit up. Update steps DoIt by hand, and LateUpdate pins
 * the icon at offset (0, 12, -15) from the parent, or destroys it if the parent is gone or dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spottedIcon : MonoBehaviour
{
	public unit      spotted;
	SpriteRenderer   sr;
	LineRenderer     lr;
	IEnumerator      current;
	public unit      parent;
	static float     knockUp = 90f;

	void Start()
	{
		transform.parent = null;
		sr               = GetComponent<SpriteRenderer>();
		lr               = GetComponent<LineRenderer>();
		current          = DoIt();
		parent.AddKnockUpVelocity(knockUp);
	}

	void Update()
	{
		current.MoveNext();
	}

	void LateUpdate()
	{
		if (parent == null || parent.Dead())
		{
			Destroy(gameObject);
			return;
		}
		transform.position = parent.transform.position + new Vector3(0f, 12f, -15f);
	}

	IEnumerator DoIt()
	{
		float x = 0f;
		if (spotted == null) { yield break; }
		// x grows 4 per second, so the flash lasts about π/4 ≈ 0.79 s; alpha and line width follow
		// sin(x), peaking at x = π/2 and returning to zero.
		while (x < Mathf.PI)
		{
			lr.SetPosition(1, (spotted.transform.position - transform.position).normalized * 24f);
			yield return 1;
			x += Time.deltaTime * 4f;
			sr.color = new Color(1f, 1f, 1f, Mathf.Sin(x));
			lr.SetWidth(Mathf.Sin(x) * 3f, 0f);
		}
		Destroy(gameObject);
	}
}
