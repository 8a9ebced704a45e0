/*
 * Draws a moving dotted line from the parent's position plus parentDisp toward this object. Start
 * fills a pool of numDots instances, and unused dots are hidden by parking them at def. Each frame
 * the dots are laid dotDist apart from a phase t that keeps advancing, so they appear to march.
 * When the parent is missing or inactive, all dots are parked.
 */
using UnityEngine;

public class cannonReticle : MonoBehaviour
{
	public int numDots = 50;

	public GameObject dotObject;

	public float dotDist = 10f;

	public float dotScale = 1f;

	private GameObject[] dots;

	private float t;

	private Vector2 def = new Vector2(-10000f, 0f);

	public Vector2 parentDisp;

	public GameObject parent;

	private void Start()
	{
		parentDisp = Vector2.zero;
		dots = new GameObject[numDots];
		for (int i = 0; i < numDots; i++)
		{
			dots[i] = Object.Instantiate(dotObject);
			dots[i].transform.position = def;
			dots[i].transform.parent = base.transform;
			dots[i].transform.localScale = new Vector3(dotScale, dotScale, dotScale);
		}
	}

	private void Update()
	{
		if (parent != null && parent.gameObject.activeSelf)
		{
			DoUpdate();
		}
		else
		{
			EraseDots();
		}
	}

	private void DoUpdate()
	{
		// t grows 50 per unit.dt and wraps within dotDist, so the first dot's offset cycles from 0
		// to dotDist.
		t += unit.dt() * 50f;
		if (t > dotDist)
		{
			t -= dotDist;
		}
		if (parent != null)
		{
			Vector2 dotPos = Vector2.MoveTowards((Vector2)parent.transform.position + parentDisp, (Vector2)base.transform.position, t);
			int count = 0;
			// Stops placing dots within 15 units of this object or when the pool runs out. Dots
			// from count onward are parked.
			while ((dotPos - (Vector2)base.transform.position).magnitude > 15f && count < dots.Length)
			{
				dotPos = Vector2.MoveTowards(dotPos, (Vector2)base.transform.position, dotDist);
				dots[count].transform.position = tools.RoundVector(dotPos, -75f);
				count++;
			}
			for (int i = count; i < numDots; i++)
			{
				dots[i].transform.position = def;
			}
		}
		else
		{
			for (int j = 0; j < numDots; j++)
			{
				dots[j].transform.position = def;
			}
		}
	}

	private void EraseDots()
	{
		for (int i = 0; i < numDots; i++)
		{
			dots[i].transform.position = def;
		}
	}
}
