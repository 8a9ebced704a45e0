/*
 * On its first Update, copies cannonOnly, and optionally an aggro-radius override, onto the unit
 * each listed spawner produced. It then refreshes team aggro targets once.
 */
using UnityEngine;

public class specialAI : MonoBehaviour
{
	public bool cannonOnly;

	public bool applyNewAggroRadius;

	public float newAggroRadius;

	public enemySpawner[] toApply;

	private bool applied;

	private void Update()
	{
		if (!applied)
		{
			for (int i = 0; i < toApply.Length; i++)
			{
				toApply[i].spawned.cannonOnly = cannonOnly;
				if (applyNewAggroRadius)
				{
					toApply[i].spawned.overrideAggroRadius = newAggroRadius;
				}
			}
			applied = true;
			teamAI.RefreshAggroTargets();
		}
	}
}
