/*
 * Builds a tinted duplicate of each sprite under a target object, except ones named "shadow", and
 * fades the silhouette in or out through a sprite mask's alpha cutoff. Start waits two frames and
 * falls back to the peacefulAvatar instance as the target. It pairs each original renderer, drawn
 * inside the mask, with a child copy drawn outside it, then starts Rtn. Rtn sets the unsilhouette
 * flag while the target stands in one of the unsilhouette_areas. Update eases the cutoff from that
 * flag and copies each original's current sprite onto its duplicate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Starfield_SilhouetteAvatar : MonoBehaviour
{
	public Material                      mat;
	public Collider2D[]                  unsilhouette_areas;
	SpriteMask                           silhouettemask;
	List<SpriteRenderer>                 srs;
	List<SpriteRenderer>                 nsrs;
	public GameObject                    toSilhouette;
	bool                                 unsilhouette;
	public static Starfield_SilhouetteAvatar inst;

	IEnumerator Start()
	{
		srs = new List<SpriteRenderer>();
		nsrs = new List<SpriteRenderer>();
		Color c;
		inst = this;
		// inst is set before these two one-frame waits; the fallback target and its renderers are
		// only read after them.
		yield return 1;
		yield return 1;
		if (toSilhouette == null)
		{
			toSilhouette = peacefulAvatar.inst.gameObject;
		}
		ColorUtility.TryParseHtmlString("#DCE8F1", out c);
		foreach (SpriteRenderer sr in toSilhouette.GetComponentsInChildren<SpriteRenderer>())
		{
			// The mask interaction is set before the shadow check, but only non-shadow renderers
			// are added, so srs and nsrs stay index-aligned for Update.
			sr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
			if (sr.gameObject.name.Equals("shadow"))
			{
				continue;
			}
			srs.Add(sr);
			SpriteRenderer n = new GameObject("Duplicate_" + sr.gameObject.name).AddComponent<SpriteRenderer>();
			n.transform.parent        = sr.transform;
			n.transform.localPosition = Vector3.zero;
			n.maskInteraction         = SpriteMaskInteraction.VisibleOutsideMask;
			n.material                = mat;
			n.sprite       = sr.sprite;
			n.color        = c;
			n.transform.localScale = Vector3.one;
			nsrs.Add(n);
		}
		if (nsrs.Count > 0)
		{
			toSilhouette.AddComponent<SilhouetteDrawer>();
			toSilhouette.GetComponent<SilhouetteDrawer>().sprites = nsrs;
		}
		silhouettemask = toSilhouette.transform.Find("MASK").GetComponent<SpriteMask>();
		silhouettemask.alphaCutoff = 1f;
		StartCoroutine(Rtn());
	}

	IEnumerator Rtn()
	{
		unsilhouette = false;

		while (true)
		{
			yield return 1;
			Vector2 v2 = toSilhouette.transform.position;
			for (int i = 0; i < unsilhouette_areas.Length; i++)
			{
				// Holds on area i, yielding each frame until the position leaves it; only then is
				// the flag cleared and the next area tested.
				while (unsilhouette_areas[i].OverlapPoint(v2))
				{
					v2           = toSilhouette.transform.position;
					unsilhouette = true;
					yield return 1;
				}
				unsilhouette = false;
			}
		}
	}

	void Update()
	{
		if (silhouettemask == null)
		{
			return;
		}
		float fEnd = 1f;
		if (!unsilhouette)
		{
			fEnd = 0f;
		}
		// A lerp factor of deltaTime times 2 eases exponentially; at 60 fps the cutoff closes
		// about 3.3% of the remaining gap per frame.
		silhouettemask.alphaCutoff = Mathf.Lerp(silhouettemask.alphaCutoff, fEnd, Time.deltaTime * 2f);
		for (int i = 0; i < srs.Count; i++)
		{
			nsrs[i].sprite = srs[i].sprite;
		}
	}
}
