/*
 * Squares the x and y scale, turns the child image black while keeping its alpha, and changes the
 * child button's wobble.
 */
using UnityEngine;
using UnityEngine.UI;

public class Misc_RescaleFixer_TBS_Eyelids : MonoBehaviour
{
	private void Start()
	{
		Vector3 s = base.transform.localScale;
		s.x = s.x * s.x;
		s.y = s.y * s.y;
		base.transform.localScale = s;
		RawImage ri = GetComponentInChildren<RawImage>();
		Color c = ri.color;
		c.r = 0f;
		c.g = 0f;
		c.b = 0f;
		ri.color = c;
		// Wobble becomes 0.7 times its square, so 2 becomes 2.8.
		GetComponentInChildren<menuButton>().wobbleAmt *= GetComponentInChildren<menuButton>().wobbleAmt * 0.7f;
	}

	private void Update()
	{
	}
}
