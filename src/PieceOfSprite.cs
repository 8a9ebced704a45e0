/*
 * Makes this sprite show the matching region of its parent's sprite. Each frame it passes a size
 * ratio and a corner offset to its material as _Ratio and _Displace. Awake copies the parent's
 * colour.
 */
using UnityEngine;

public class PieceOfSprite : MonoBehaviour
{
	
	public SpriteRenderer parent;
	
	private SpriteRenderer sr;

	void Update()
	{
		Material mat;
		// A material name without "Instance" is taken as a shared material, so a copy is made
		// before it is changed.
		if (sr == null || !sr.material.name.Contains("Instance"))
		{
			sr = GetComponent<SpriteRenderer>();
			sr.sprite = parent.sprite;
			mat = new Material(sr.material);
		}
		else
		{
			mat = sr.material;
		}
		Vector2 size = sr.bounds.size;
		Vector2 parentSize = parent.bounds.size;
		Vector2 ratio = new Vector2(parentSize.x / size.x, parentSize.y / size.y);
		// Offset between bottom-left corners as a fraction of the parent's size: a corner 2 units
		// right of a 10-wide parent's gives 0.2.
		Vector2 displace = (Vector2)sr.transform.position - size / 2f - ((Vector2)parent.transform.position - parentSize / 2f);
		displace = new Vector2(displace.x / parentSize.x, displace.y / parentSize.y);
		mat.SetVector("_Ratio", ratio);
		mat.SetVector("_Displace", displace);
		sr.material = mat;
	}

	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		sr.color = parent.color;
	}
}
