/*
 * Hides this object's sprite and builds one child copy of it for each offset in vv, tinted with
 * the outline colour, or with badColor when the parent unit is on team 1. Start creates the copies
 * once. Update then reassigns the sprite and flip on every copy, but only when the source
 * renderer's sprite or flipX has changed since it last looked.
 */
using UnityEngine;

public class DrawOutline : MonoBehaviour
{
	private void Start()
	{
		if (OutlineUnitDrawers.inst != null)
		{
			this.color = OutlineUnitDrawers.inst.color;
			if (this.parent != null && this.parent.team == 1)
			{
				this.color = OutlineUnitDrawers.inst.badColor;
			}
			// When the shared drawer exists, its direction list replaces the default eight
			// offsets, and the number of copies follows that array's length.
			this.vv = OutlineUnitDrawers.inst.directions;
		}
		this.sr = base.GetComponent<SpriteRenderer>();
		// Without a SpriteRenderer, no copies are made and sprites stays null; Update returns
		// early on the same null check.
		if (this.sr == null)
		{
			return;
		}
		tools.SetAlpha(this.sr, 0f);
		this.sprites = new SpriteRenderer[this.vv.Length];
		for (int i = 0; i < this.vv.Length; i++)
		{
			this.sprites[i] = tools.CreateFromResources("SpriteOutline").GetComponent<SpriteRenderer>();
			this.sprites[i].gameObject.layer = base.gameObject.layer;
			this.sprites[i].transform.parent = base.transform;
			this.sprites[i].transform.localScale = Vector3.one;
			this.sprites[i].transform.localPosition = new Vector3(this.vv[i].x, this.vv[i].y, 0.009f);
			this.sprites[i].color = this.color;
			// This replaces the colour set on the line above, keeping the RGB but setting alpha to
			// zero, so each copy starts fully transparent.
			this.sprites[i].color = new Color(this.color.r, this.color.g, this.color.b, 0f);
			this.sprites[i].sprite = this.sr.sprite;
			this.sprites[i].flipX = this.sr.flipX;
		}
		this.prev = this.sr.sprite;
	}

	private void Update()
	{
		if (this.sr == null)
		{
			return;
		}
		// Comparing against the cached sprite and flip means the loop over all copies runs only on
		// frames where something changed.
		if (this.prev != this.sr.sprite || this.flipx != this.sr.flipX)
		{
			this.prev = this.sr.sprite;
			this.flipx = this.sr.flipX;
			for (int i = 0; i < this.sprites.Length; i++)
			{
				this.sprites[i].sprite = this.sr.sprite;
				this.sprites[i].flipX = this.sr.flipX;
			}
		}
	}

	private SpriteRenderer[] sprites;

	private SpriteRenderer sr;

	public unit parent;

	private Vector2[] vv = new Vector2[]
	{
		new Vector2(1f, 0f),
		new Vector2(0f, 1f),
		new Vector2(-1f, 0f),
		new Vector2(0f, -1f),
		new Vector2(-1f, -1f),
		new Vector2(1f, -1f),
		new Vector2(-1f, 1f),
		new Vector2(1f, 1f)
	};

	public Color color = Color.white;

	private Sprite prev;

	private bool flipx;
}
