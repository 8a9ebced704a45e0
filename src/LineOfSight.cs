using UnityEngine;

/// <summary>
/// The area seen from this object's position: a polygon collider whose edge is where rays cast
/// all round stop, at the first obstacle on abilityPrefabs' visMask or at the radius of the
/// enemyMoveGrid above it.
/// </summary>
public class LineOfSight : MonoBehaviour
{
	const int rays = 64;

	public PolygonCollider2D DoRefresh()
	{
		PolygonCollider2D col = GetComponent<PolygonCollider2D>();
		if (col == null)
		{
			col = gameObject.AddComponent<PolygonCollider2D>();
			col.isTrigger = true;
		}

		float radius = GetComponentInParent<enemyMoveGrid>().radius;
		Vector2 origin = transform.position;
		Vector2[] points = new Vector2[rays];
		for (int i = 0; i < rays; i++)
		{
			Vector2 dir = new Vector2(1f, 0f).Rotate(i * 360f / rays);
			Vector2 end = origin + dir * radius;
			RaycastHit2D hit = Physics2D.Raycast(origin, dir, radius, abilityPrefabs.inst.visMask);
			if (hit.collider != null)
			{
				end = hit.point;
			}
			points[i] = transform.InverseTransformPoint(end);
		}
		col.points = points;
		return col;
	}
}
