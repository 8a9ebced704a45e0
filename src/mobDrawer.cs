using UnityEngine;

/// <summary>
/// Draws a mob unit's body from the sheet mobs/&lt;name&gt;, laid out as PeaceMobDrawer's: 0 idle
/// down, 1 idle up, 2 to 5 running down, 6 to 9 running up, sides made by mirroring.
/// </summary>
public class mobDrawer : MonoBehaviour
{
	public string name = "";
	public unit parent;
	public GameObject shad;

	public float frameTimeMS = 200;

	Sprite[] frames;
	SpriteRenderer sr;
	Vector3 scale;
	int currentFrame;
	float frameTimer;
	Sprite held;

	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		scale = transform.localScale;
	}

	void Start()
	{
		frames = Resources.LoadAll<Sprite>("mobs/" + name);
	}

	void Update()
	{
		if (parent == null || frames == null || frames.Length < 10)
		{
			return;
		}

		if (parent.moving)
		{
			held = null;
			frameTimer -= unit.dt();
			while (frameTimer <= 0)
			{
				frameTimer += frameTimeMS / 1000f;
				currentFrame = (currentFrame + 1) % 4;
			}
		}

		if (held != null)
		{
			sr.sprite = held;
		}
		else if (parent.moving)
		{
			sr.sprite = frames[(parent.facingUp ? 6 : 2) + currentFrame];
		}
		else
		{
			sr.sprite = frames[parent.facingUp ? 1 : 0];
		}

		// The sheet faces right going up and left going down; the other sides are mirrored.
		if (parent.facingUp == parent.facingLeft)
		{
			transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
		}
		else
		{
			transform.localScale = scale;
		}

		if (shad != null)
		{
			shad.GetComponent<SpriteRenderer>().enabled = sr.sprite != null;
		}
	}

	/// <summary>
	/// Shows s in place of the sheet until the unit moves again.
	/// </summary>
	public void SetSprite(Sprite s)
	{
		held = s;
		sr.sprite = s;
	}
}
