/*
 * Spawns fading, coloured copies of this TextMesh that drift through it at random intervals, and
 * reuses finished copies from a pool. MainRtn loops, waiting a random real-time interval and then
 * starting a SingleRtn. Each SingleRtn takes a pooled copy or clones the whole object, moves it
 * across the original while its alpha rises and falls, and then returns it to the pool. Update
 * writes the current text into every copy. Clones carry this component too, so Delete flags them
 * before their Start runs, and they remove the component instead of spawning copies of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect_UI_FoggyChromaText : MonoBehaviour
{
	private void Delete()
	{
		this.del = true;
	}

	private void Start()
	{
		if (this.del)
		{
			UnityEngine.Object.Destroy(this);
			return;
		}
		base.StartCoroutine(this.MainRtn());
	}

	private IEnumerator MainRtn()
	{
		for (;;)
		{
			yield return 1;
			// WaitForSecondsRealtime ignores timeScale, but each copy's movement below is timed
			// with Time.deltaTime.
			yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(this.min_time_to_spawn, this.max_time_to_spawn));
			if (this.del)
			{
				break;
			}
			base.StartCoroutine(this.SingleRtn());
		}
		UnityEngine.Object.Destroy(this);
		yield break;
	}

	private void Update()
	{
		if (this.allTexts == null)
		{
			return;
		}
		foreach (TextMesh copy in this.allTexts)
		{
			copy.text = base.GetComponent<TextMesh>().text;
		}
	}

	private IEnumerator SingleRtn()
	{
		TextMesh t;
		if (this.availableTexts.Count > 0)
		{
			t = this.availableTexts[0];
			this.availableTexts.RemoveAt(0);
		}
		else
		{
			// A clone loses its readOut and parallax components so that only this object drives
			// the text.
			t = UnityEngine.Object.Instantiate<GameObject>(base.gameObject).GetComponent<TextMesh>();
			if (t.GetComponent<readOut>() != null)
			{
				UnityEngine.Object.Destroy(t.GetComponent<readOut>());
			}
			if (t.GetComponent<parallax>() != null)
			{
				UnityEngine.Object.Destroy(t.GetComponent<parallax>());
			}
			this.allTexts.Add(t);
			// Delete is called before the clone's Start runs, so the clone destroys its own copy
			// of this component there.
			t.GetComponent<Effect_UI_FoggyChromaText>().Delete();
		}
		t.transform.SetParent(base.transform.parent);
		t.transform.localScale = Vector3.one;
		t.transform.localRotation = base.transform.localRotation;
		t.transform.SetSiblingIndex(1);
		t.color = this.colors[UnityEngine.Random.Range(0, this.colors.Length)];
		// The chosen colour's own alpha becomes the ceiling for the fade.
		float max_alph = t.color.a;
		tools.SetAlpha(t, 0f);
		Vector3 radVec = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(this.min_radius, this.max_radius);
		float life = UnityEngine.Random.Range(this.min_lifetime, this.max_lifetime);
		float alph = UnityEngine.Random.Range(this.min_alpha, this.max_alpha);
		float timer = 0f;
		// Start is at +r and end at −r from the original, so the path runs straight through the
		// original's position; both points are pushed 0.1 in z.
		Vector3 start = base.transform.localPosition + radVec;
		Vector3 end = base.transform.localPosition - radVec;
		start.z += 0.1f;
		end.z += 0.1f;
		t.transform.localPosition = start;
		while (timer < life)
		{
			timer += Time.deltaTime;
			t.transform.localPosition = Vector3.Lerp(start, end, timer / life);
			// Triangle fade: progress 0 or 1 gives 0, 0.25 gives 1 − 0.5 = 0.5, and 0.5 gives the
			// peak of 1, which is then scaled by alph and max_alph.
			float fade = timer / life;
			fade -= 0.5f;
			fade = Mathf.Abs(fade);
			fade *= 2f;
			fade = 1f - fade;
			tools.SetAlpha(t, fade * alph * max_alph);
			yield return 1;
		}
		// Copies go back to the pool still parented and positioned at the end of their path.
		this.availableTexts.Add(t);
		yield break;
	}

	public Color[] colors;

	private bool del;

	public float min_time_to_spawn = 0.5f;

	public float max_time_to_spawn = 0.5f;

	public float min_lifetime = 1.5f;

	public float max_lifetime = 1.5f;

	public float min_radius = 0.25f;

	public float max_radius = 0.25f;

	public float min_alpha = 0.5f;

	public float max_alpha = 0.7f;

	private List<TextMesh> availableTexts = new List<TextMesh>();

	/// <summary>
	/// allTexts holds every clone ever made, for text syncing; availableTexts holds only the idle
	/// ones.
	/// </summary>
	private List<TextMesh> allTexts = new List<TextMesh>();
}
