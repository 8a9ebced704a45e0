/*
 * On Start, if a blipColorOverride exists, replaces the RGB of this object's SpriteRenderer and
 * TextMesh with the override colour while keeping the original alpha. Objects that start before
 * the override's Awake keep their colour.
 */
using UnityEngine;

public class blipColorer : MonoBehaviour
{
	private float alpha;

	private void Start()
	{
		if (base.GetComponent<SpriteRenderer>() != null)
		{
			this.alpha = base.GetComponent<SpriteRenderer>().color.a;
		}
		if (base.GetComponent<TextMesh>() != null)
		{
			// When both components are present, the TextMesh alpha is read last and used for both.
			this.alpha = base.GetComponent<TextMesh>().color.a;
		}
		if (blipColorOverride.inst != null)
		{
			Color overrideColor = blipColorOverride.inst.overrideColor;
			if (base.GetComponent<SpriteRenderer>() != null)
			{
				base.GetComponent<SpriteRenderer>().color = new Color(overrideColor.r, overrideColor.g, overrideColor.b, this.alpha);
			}
			if (base.GetComponent<TextMesh>() != null)
			{
				base.GetComponent<TextMesh>().color = new Color(overrideColor.r, overrideColor.g, overrideColor.b, this.alpha);
			}
		}
	}
}
