/*
 * Enemy AI for one unit type. While the unit is investigating a spot, has no aggro target and has
 * ability slot 3 off cooldown, it aims that flare ability at a suitable "flare" AI node. Otherwise
 * it paths toward its aggro target's home, or, with no target, falls back to gruntAI's planning.
 * Each branch sets planned before ending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackMarkDarkAI : gruntAI
{
	public override IEnumerator PlanMove()
	{
		if (this.self.investigationTarget != Vector2.zero && this.self.aggroTarget == null && this.self.cooldowns[3] <= 0)
		{
			GameObject flareNode = this.FindGoodFlareNode();
			if (flareNode != null)
			{
				this.self.UseAbilityPlan(3, flareNode.transform.position, ability.FiringMode.Manual, true);
				((bflare)this.self.powers[3]).targetPos = flareNode.transform.position;
				this.planned = true;
				yield break;
			}
		}
		if (this.self.aggroTarget != null)
		{
			yield return base.StartCoroutine(this.self.PathfindBlipsTo(this.self.aggroTarget.GetHome(), false, true, null, true));
		}
		else
		{
			yield return base.StartCoroutine(base.PlanMove());
		}
		this.planned = true;
		yield break;
	}

	/// <summary>
	/// Considers only "flare" nodes closer to the unit than the flare range minus 10. Among those
	/// it picks the node nearest the closest enemy within 1500. It returns null if there is no such
	/// enemy or no node qualifies. The result == null test lets the first in-range node win even
	/// though bestDistance starts at -1.
	/// </summary>
	private GameObject FindGoodFlareNode()
	{
		List<AINode> nodes = AINode.GetNodes("flare");
		GameObject result = null;
		float bestDistance = -1f;
		unit enemy = aiTools.FindClosestEnemy(this.self, 1500f, false, false, false);
		if (enemy == null)
		{
			return null;
		}
		foreach (AINode node in nodes)
		{
			if (Vector2.Distance(node.transform.position, this.self.truePos) < ((bflare)this.self.powers[3]).Range() - 10f)
			{
				float distance = Vector2.Distance(enemy.GetHome(), node.transform.position);
				if (distance < bestDistance || result == null)
				{
					result = node.gameObject;
					bestDistance = distance;
				}
			}
		}
		return result;
	}
}
