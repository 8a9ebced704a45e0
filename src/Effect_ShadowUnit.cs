/*
 * Turns a unit's drawn sprites into black silhouettes that show only inside sprite masks, on the
 * "GhostSprite" sorting layer. Start delays this by 0.1 seconds with Invoke, and only the
 * renderers under the drawer at that moment are changed.
 */
using UnityEngine;

public class Effect_ShadowUnit : MonoBehaviour
{
	private void Start()
	{
		base.Invoke("Tweak", 0.1f);
	}

	public void Tweak()
	{
		SpriteRenderer[] componentsInChildren = base.GetComponent<unit>().drawer.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in componentsInChildren)
		{
			spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
			spriteRenderer.sortingLayerName = "GhostSprite";
			spriteRenderer.sortingOrder = 0;
			spriteRenderer.color = Color.black;
		}
	}

	private void Update()
	{
	}
}
