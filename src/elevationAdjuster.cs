/*
 * Sets a unit's elevation to this zone's value when the zone's collider contains the unit: its
 * true position in state 1, or its drag point in state 0. The unit's transform is then placed with
 * z = 0.01 × y − elevation; for example, y 20 at elevation 2 gives z = −1.8. LateUpdate runs the
 * check only in state 0.
 */
using UnityEngine;

public class elevationAdjuster : updateMe
{
	private void LateUpdate()
	{
		if (manager.GetCurrentState() == 0)
		{
			this.DoFixedUpdate();
		}
	}

	public override void DoFixedUpdate()
	{
		for (int i = 0; i < manager.numUnits; i++)
		{
			unit unit = manager.allUnits[i];
			if (unit.elevation != this.elevation && ((manager.GetCurrentState() == 1 && base.GetComponent<Collider2D>().OverlapPoint(unit.truePos)) || (manager.GetCurrentState() == 0 && base.GetComponent<Collider2D>().OverlapPoint(unit.GetCurrentDragPoint()))))
			{
				unit.elevation = this.elevation;
				unit.transform.position = tools.RoundVector(unit.truePos, unit.truePos.y * 0.01f - (float)unit.elevation);
			}
		}
	}

	public int elevation;

	private float upV = -25f;

	private float backV = 25f;
}
