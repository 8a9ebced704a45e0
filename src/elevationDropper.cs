using UnityEngine;

/// <summary>
/// Drops units standing above this collider's elevation down to it, with a knock-up bounce.
/// </summary>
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
			unit unit = manager.allUnits[i];
			if (unit.elevation > this.elevation && ((manager.GetCurrentState() == 1 && base.GetComponent<Collider2D>().OverlapPoint(unit.truePos)) || (manager.GetCurrentState() == 0 && base.GetComponent<Collider2D>().OverlapPoint(unit.GetCurrentDragPoint()))))
			{
				float num = 0f;
				// The drop distance is the sum of the step heights between the two levels, e.g.
				// heights {4,6} from 2 to 0 gives 10.
				for (int j = this.elevation; j < unit.elevation; j++)
				{
					num += elevationManager.inst.heights[j];
				}
				if (manager.GetCurrentState() == 0)
				{
					unit.SetPointToQueue();
					// During placement the drag offset is shifted so the unit stays under the
					// cursor after moving down.
					unit.dragDisplace += new Vector2(0f, num);
				}
				soundPlayer.PlaySound(19);
				unit.elevation = this.elevation;
				if (manager.GetCurrentState() == 1)
				{
					// Keeps the unit's current motion as knockback; fdt must not be zero.
					unit.SetKnockBackVelocity((unit.truePos - unit.prevPos) / unit.fdt());
				}
				unit.truePos += new Vector2(0f, -num);
				// The body is drawn raised by the drop distance plus 7 so it visibly falls.
				unit.SetDrawBodyY(7f + num);
				unit.SetKnockUpVelocity(this.upV);
				unit.transform.position = tools.RoundVector(unit.truePos, unit.truePos.y * 0.01f - (float)unit.elevation);
			}
		}
	}

	public int elevation;

	private float upV = -25f;

	private float backV = 25f;
}
