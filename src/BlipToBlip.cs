/*
 * Draws a shadowed line and arrow from an order blip to the next planned point of a unit. During
 * move execution, once the unit reaches this segment (currentPoint equals blipId + 1), the start
 * of the line follows the unit. The object is destroyed when the unit passes the segment, stops
 * moving, or has reset above zero.
 */
using System;
using UnityEngine;

public class BlipToBlip : MonoBehaviour
{
	public LineRenderer line;

	public LineRenderer lineShadow;

	public SpriteRenderer arrow;

	public SpriteRenderer arrowShadow;

	private unit parent;

	private orderBlip origin;

	private Vector2 toPosition;

	/// <summary>
	/// SetPositions may destroy this object when the endpoints are under 5 apart. toPosition is
	/// still stored, because Unity destroys objects at the end of the frame.
	/// </summary>
	public void Set(unit u, orderBlip originBlip, Vector2 to)
	{
		this.origin = originBlip;
		this.parent = u;
		this.SetPositions(originBlip.transform.position, to);
		this.toPosition = to;
	}

	private void Update()
	{
		if (this.parent.reset > 0)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (manager.GetCurrentState() == BState.InMove)
		{
			if (this.parent.currentPoint == this.origin.blipId + 1)
			{
				this.SetPositions(this.parent.transform.position, this.toPosition);
			}
			else if (this.parent.currentPoint > this.origin.blipId + 1 || !this.parent.StillMoving())
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void SetPositions(Vector2 start, Vector2 stop)
	{
		// Segments shorter than 5 units are removed rather than drawn.
		Vector2 offset = start - stop;
		if (offset.magnitude < 5f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// Both ends are lifted 2 in y. The line then runs from 4 past the start to 8 short of the
		// stop, with the arrow 4 short of the stop. Example: from (0,0) to (100,0), the line spans
		// x 4 to 92 and the arrow sits at x 96.
		start += new Vector2(0f, 2f);
		stop += new Vector2(0f, 2f);
		Vector2 dir = stop - start;
		Vector3 arrowPos = tools.DoVector(stop - dir.normalized * 4f, 25f);
		Vector3 lineEnd = tools.DoVector(stop - dir.normalized * 8f, 25f);
		Vector3 lineStart = tools.DoVector(start + dir.normalized * 4f, 25f);
		this.line.SetPositions(new Vector3[]
		{
			lineStart,
			lineEnd
		});
		// Shadows repeat the shapes offset 2 down and 1 deeper in z.
		this.lineShadow.SetPositions(new Vector3[]
		{
			lineStart + new Vector3(0f, -2f, 1f),
			lineEnd + new Vector3(0f, -2f, 1f)
		});
		this.arrow.transform.position = arrowPos;
		this.arrow.transform.right = dir.normalized;
		this.arrowShadow.transform.position = arrowPos + new Vector3(0f, -2f, 1f);
		this.arrowShadow.transform.right = dir.normalized;
	}
}
