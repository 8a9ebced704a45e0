/*
 * Fades a character button between lowAlpha and full opacity, depending on whether the pointer is
 * over its collider or LightUp was called this frame. It pushes that alpha to the linked
 * manDrawer, both sprites and the line renderer, and dims the selector further when not selected.
 */
using UnityEngine;

public class manButton : MonoBehaviour {

	#region variables

	//references
	public manDrawer drawer;
	public SpriteRenderer front;
	public SpriteRenderer back;
	public Collider2D col;
	public man current;
	public ParticleSystem draftParticles;
	private Sprite[] ss;
	public bool selected;
	public LineRenderer toLine;
	public Camera overrideCam;
	public Color lineColor;
	public SpriteRenderer selector;

	//member variables
	float a = 0.5f;
	bool lighted = false;
	float prevA = -1;
	public float lowAlpha = 0.3f;

	#endregion

	#region awake and start

	// Use this for initialization
	void Awake () {
		if (overrideCam==null)
		{
			overrideCam = Camera.main;
		}
		toLine = GetComponent<LineRenderer>();
	}

	/// <summary>
	/// Forwards to the drawer only when the man changes, so the drawer does not regenerate for a
	/// repeated assignment.
	/// </summary>
	public void SetMan(man m)
	{
		if (current != m)
		{
			drawer.SetMan(m);
		}
		current = m;
	}

	public void LightUp()
	{
		lighted = true;
	}
	#endregion

	#region update
	// Update is called once per frame
	void Update () {
		// Alpha moves 8 units per second. At 60 fps that is about 0.133 per frame, so going from
		// 0.3 to 1 takes about six frames. Clearing lighted means a LightUp call counts for one
		// frame only.
		if ((col.OverlapPoint((Vector2)(overrideCam.ScreenToWorldPoint(FInput.mousePosition)))) ||
			lighted)
		{
			a += Time.deltaTime * 8.0f;
			lighted = false;
			if (a > 1.0f)
			{
				a = 1.0f;
			}
		}
		else
		{
			a -= Time.deltaTime * 8.0f;
			if (a < lowAlpha)
			{
				a = lowAlpha;
			}
		}

		// Recolouring is skipped once alpha has settled at its limit.
		if (prevA!=a)
		{
			drawer.SetOpacity(a);
			tools.SetAlpha(front,a);
			tools.SetAlpha(back,a);
			if (toLine!=null)
			toLine.SetColors(new Color(lineColor.r,lineColor.g,lineColor.b,a),new Color(lineColor.r,lineColor.g,lineColor.b,a));
		}
		if (selector != null)
		{
			// Maps lowAlpha..1 onto 0..1 when lowAlpha is 0.3. For example, a=0.65 gives 0.5, or
			// 0.25 when not selected.
			float amt = (a - lowAlpha)/0.7f;
			if (!selected)
			{
				amt *= 0.5f;
			}
			tools.SetAlpha(selector,amt);
		}
	
		prevA = a;
	}



	public bool Highlighting()
	{
		return col.OverlapPoint((Vector2)(overrideCam.ScreenToWorldPoint(FInput.mousePosition)));
	}



	#endregion
}
