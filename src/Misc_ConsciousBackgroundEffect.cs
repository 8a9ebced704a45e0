/*
 * Flashes a set of background sprites and a bottom backdrop toward random colors in a staggered
 * wave, together with a camera rumble and a chromatic aberration pulse. Callers use the static
 * DoFlash, which relies on Awake having registered the instance and recorded each sprite's resting
 * color. Every flash fades back to those recorded colors.
 */
using System.Collections;
using System.Collections.Generic;
using static TacticalTutorial;
using UnityEngine;
using UnityEngine.PostProcessing;

public class Misc_ConsciousBackgroundEffect : MonoBehaviour
{
	public List<SpriteRenderer> bgLids;

	public SpriteRenderer bottomBG;

	/// <summary>
	/// White marks the color as not yet captured, so AllFlashRtn reads the backdrop's color on
	/// first use; a backdrop that really is white is read again each time.
	/// </summary>
	private Color bottomBGColor = Color.white;

	private List<LidManager> lids;

	private List<Color> lidColors;

	public static Misc_ConsciousBackgroundEffect inst;

	public PostProcessingProfile post;

	public static void DoFlash(float delay_between, float amt, Color colorA, Color colorB, float upSpeed = 12f, float downSpeed = 3f)
	{
		// Calls made before any instance has woken are silently dropped.
		if (inst != null)
		{
			inst.StartCoroutine(inst.AllFlashRtn(delay_between, amt, colorA, colorB, upSpeed, downSpeed));
		}
	}

	private void Awake()
	{
		inst = this;
		lids = new List<LidManager>();
		lidColors = new List<Color>();
		for (int i = 0; i < bgLids.Count; i++)
		{
			lids.Add(new LidManager(bgLids[i]));
			lidColors.Add(bgLids[i].color);
		}
	}

	private IEnumerator AllFlashRtn(float delay_between, float amt, Color colorA, Color colorB, float upSpeed = 12f, float downSpeed = 3f)
	{
		if (camScript.inst != null)
		{
			camScript.inst.StartRumble(3f, 0.5f, 20f);
		}
		if (post != null)
		{
			StartCoroutine(DoPostPulse());
		}
		if (bottomBGColor.Equals(Color.white))
		{
			bottomBGColor = bottomBG.color;
		}
		for (int j = 0; j < lids.Count; j++)
		{
			Color randomColor = Color.Lerp(colorA, colorB, Random.Range(0f, 1f));
			StartCoroutine(SingleFlashRtn(lids[j].main, amt, lidColors[j], randomColor, upSpeed, downSpeed));
			// Each wait grows with the index: with delay_between 0.1 and three lids the waits are
			// 0.1, 0.2 and 0.3 seconds, so the backdrop flashes 0.6 seconds after the first lid.
			yield return new WaitForSeconds(delay_between * (float)(1 + j));
		}
		Color randomColor2 = Color.Lerp(colorA, colorB, Random.Range(0f, 1f));
		StartCoroutine(SingleFlashRtn(bottomBG, amt, bottomBGColor, randomColor2, upSpeed, downSpeed));
	}

	private IEnumerator DoPostPulse()
	{
		ChromaticAberrationModel aberration = post.chromaticAberration;
		ChromaticAberrationModel.Settings aberrationSettings = aberration.settings;
		aberrationSettings.intensity = 1f;
		while (true)
		{
			yield return 1;
			aberrationSettings.intensity = Mathf.Lerp(aberrationSettings.intensity, 0f, Time.deltaTime * 4f);
			if (aberrationSettings.intensity <= 0.05f)
			{
				aberrationSettings.intensity = 0f;
			}
			aberration.settings = aberrationSettings;
			post.chromaticAberration = aberration;
			if (aberrationSettings.intensity == 0f)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Rises over about 1/upSpeed seconds (1/12 by default) to amt of the way toward color, then
	/// fades from the color it reached back to baseColor over about 1/downSpeed seconds.
	/// </summary>
	private IEnumerator SingleFlashRtn(SpriteRenderer sr, float amt, Color baseColor, Color color, float upSpeed = 12f, float downSpeed = 3f)
	{
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * upSpeed;
			if (t > 1f)
			{
				t = 1f;
			}
			Color finalTintColor2 = Color.Lerp(baseColor, color, amt * t);
			sr.color = finalTintColor2;
			yield return 1;
		}
		Color c = sr.color;
		t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * downSpeed;
			if (t > 1f)
			{
				t = 1f;
			}
			Color finalTintColor2 = Color.Lerp(c, baseColor, t);
			sr.color = finalTintColor2;
			yield return 1;
		}
	}
}
