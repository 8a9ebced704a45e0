/*
 * Lowers units that stand in this zone's collider from a higher elevation down to this zone's
 * elevation. The zone checks the true position in state 1 and the drag point in state 0. It moves
 * each such unit's true position down by the summed heights and adds a knock-up. In state 1 it
 * also gives the unit a knockback from its last step. LateUpdate runs it only in state 0.
 */
using UnityEngine;

public class elevationDropper : updateMe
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
			unit u = manager.allUnits[i];
			if (u.elevation > this.elevation && ((manager.GetCurrentState() == 1 && base.GetComponent<Collider2D>().OverlapPoint(u.truePos)) || (manager.GetCurrentState() == 0 && base.GetComponent<Collider2D>().OverlapPoint(u.GetCurrentDragPoint()))))
			{
				// The drop adds the heights from this elevation up to the unit's; with heights
				// [4,6,8], a zone at 0 and a unit at 2 give 4 + 6 = 10.
				float drop = 0f;
				for (int j = this.elevation; j < u.elevation; j++)
				{
					drop += elevationManager.inst.heights[j];
				}
				if (manager.GetCurrentState() == 0)
				{
					u.SetPointToQueue();
					// While planning, the drag offset is moved up by the same drop, to match the
					// true position moving down below.
					u.dragDisplace += new Vector2(0f, drop);
				}
				soundPlayer.PlaySound(19);
				u.elevation = this.elevation;
				if (manager.GetCurrentState() == 1)
				{
					// The knockback keeps the unit's current movement: last-step displacement
					// divided by the fixed step.
					u.SetKnockBackVelocity((u.truePos - u.prevPos) / unit.fdt());
				}
				u.truePos += new Vector2(0f, -drop);
				// The body offset is set to 7 + drop and the knock-up velocity to upV, which is
				// −25.
				u.SetDrawBodyY(7f + drop);
				u.SetKnockUpVelocity(this.upV);
				u.transform.position = tools.RoundVector(u.truePos, u.truePos.y * 0.01f - (float)u.elevation);
			}
		}
	}

	public int elevation;

	private float upV = -25f;

	private float backV = 25f;
}
