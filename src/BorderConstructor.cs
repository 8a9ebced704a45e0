/*
 * Builds a frame of border segments along the edges of the map rectangle between manager.lowBound
 * and manager.topBound. TryConstruct is the entry point. It does nothing when the map sets
 * noBorder, reuses an active instance, and otherwise instantiates the "BorderConstructor" prefab
 * from Resources. ConstructBorder destroys earlier segments, then clones the hidden template
 * borderObject along all four sides, tinted with the map's background color.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BorderConstructor : MonoBehaviour
{
	public GameObject borderObject;

	private List<GameObject> top;

	private List<GameObject> bottom;

	private List<GameObject> left;

	private List<GameObject> right;

	/// <summary>
	/// Step between segment starts. Each segment is centred half a step past its start.
	/// </summary>
	private float LENGTH = 256f;

	public static BorderConstructor inst;

	private List<GameObject> borderObjects;

	/// <summary>
	/// An instance that exists but is inactive is replaced by a freshly instantiated one.
	/// </summary>
	public static void TryConstruct()
	{
		if (mapInfo.inst != null && mapInfo.inst.noBorder)
		{
			return;
		}
		if (BorderConstructor.inst != null && BorderConstructor.inst.gameObject.activeInHierarchy)
		{
			BorderConstructor.inst.ConstructBorder();
			return;
		}
		BorderConstructor.inst = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("BorderConstructor")).GetComponent<BorderConstructor>();
		BorderConstructor.inst.ConstructBorder();
	}

	private void Awake()
	{
		// The template stays hidden so that only its clones appear, and its tint is copied into
		// each clone.
		this.borderObject.gameObject.SetActive(false);
		foreach (SpriteRenderer spriteRenderer in this.borderObject.GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.color = mapInfo.inst.bgColor;
		}
	}

	private void Start()
	{
	}

	public void ConstructBorder()
	{
		// The tint is repeated on every rebuild, so the current bgColor is used.
		this.borderObject.gameObject.SetActive(false);
		foreach (SpriteRenderer spriteRenderer in this.borderObject.GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.color = mapInfo.inst.bgColor;
		}
		if (this.borderObjects != null)
		{
			for (int i = 0; i < this.borderObjects.Count; i++)
			{
				UnityEngine.Object.Destroy(this.borderObjects[i]);
			}
		}
		this.borderObjects = new List<GameObject>();
		float z = -225f;
		Vector2 topBound = manager.topBound;
		Vector2 lowBound = manager.lowBound;
		float x = lowBound.x;
		this.top = new List<GameObject>();
		// Each side gets at least one segment, and a side stops once the step passes the far
		// bound, so its last segment may overhang. Example: x bounds 0 and 600 give centres 128,
		// 384 and 640, which is three segments.
		for (;;)
		{
			GameObject segment = this.MkObj();
			segment.transform.position = new Vector3(x + this.LENGTH / 2f, topBound.y, z);
			segment.transform.position = tools.RoundVector((Vector2)segment.transform.position, z);
			x += this.LENGTH;
			this.top.Add(segment);
			if (x > topBound.x)
			{
				break;
			}
		}
		x = lowBound.x;
		this.bottom = new List<GameObject>();
		for (;;)
		{
			GameObject segment = this.MkObj();
			// Bottom segments are turned 180 degrees, left 90 and right -90, relative to the top
			// ones.
			segment.transform.Rotate(0f, 0f, 180f);
			segment.transform.position = new Vector3(x + this.LENGTH / 2f, lowBound.y, z);
			segment.transform.position = tools.RoundVector((Vector2)segment.transform.position, z);
			x += this.LENGTH;
			this.bottom.Add(segment);
			if (x > topBound.x)
			{
				break;
			}
		}
		float y = lowBound.y;
		this.left = new List<GameObject>();
		for (;;)
		{
			GameObject segment = this.MkObj();
			segment.transform.Rotate(0f, 0f, 90f);
			segment.transform.position = new Vector3(lowBound.x, y + this.LENGTH / 2f, z);
			segment.transform.position = tools.RoundVector((Vector2)segment.transform.position, z);
			y += this.LENGTH;
			this.left.Add(segment);
			if (y > topBound.y)
			{
				break;
			}
		}
		y = lowBound.y;
		this.right = new List<GameObject>();
		for (;;)
		{
			GameObject segment = this.MkObj();
			segment.transform.Rotate(0f, 0f, -90f);
			segment.transform.position = new Vector3(topBound.x, y + this.LENGTH / 2f, z);
			segment.transform.position = tools.RoundVector((Vector2)segment.transform.position, z);
			y += this.LENGTH;
			this.right.Add(segment);
			if (y > topBound.y)
			{
				break;
			}
		}
		// The combined list only serves to destroy these segments on the next rebuild.
		this.borderObjects.AddRange(this.top);
		this.borderObjects.AddRange(this.right);
		this.borderObjects.AddRange(this.bottom);
		this.borderObjects.AddRange(this.left);
	}

	/// <summary>
	/// Clones are parented to the constructor, so they go with it when it is destroyed.
	/// </summary>
	private GameObject MkObj()
	{
		GameObject copy = UnityEngine.Object.Instantiate<GameObject>(this.borderObject);
		copy.gameObject.SetActive(true);
		copy.transform.parent = base.transform;
		return copy;
	}
}
