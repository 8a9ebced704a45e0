using UnityEngine;

/// <summary>
/// Fades a sprite's alpha between zero and its starting alpha on a sine wave.
/// </summary>
public class SpritePulse : MonoBehaviour
{
	float    t;
	SpriteRenderer sr;
	float    aa;

	// Use this for initialization
	void Start()
	{
		sr = GetComponent<SpriteRenderer>();
		aa = sr.color.a;
		// A random phase keeps several pulsing sprites from fading in step.
		t  = Random.Range(0f, 100f);
	}
	// Update is called once per frame
	void Update()
	{
		t += Time.deltaTime * 1f;
		float a = Mathf.Sin(t);
		// Maps sin from -1..1 onto 0..1, so alpha never exceeds the starting alpha.
		a     = (a + 1f) / 2f;
		a     *= aa;
		tools.SetAlpha(sr, a);
	}
}
