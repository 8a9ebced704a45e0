/*
 * Base for mob components: subclasses override Damage and MobActUpdate, and FixedUpdate calls
 * MobActUpdate only while manager reports state 1.
 */
using UnityEngine;

public class mobBehaviour : MonoBehaviour
{
	private Vector2[] path;

	private int pathIndex;

	public Vector2 truePos;

	private void Start()
	{
		path = new Vector2[0];
		truePos = base.transform.position;
	}

	public virtual unit.DamageReturn Damage(int dmg, unit attacker, Vector2 sourceDirection = default(Vector2), bool unblockable = false)
	{
		// Reports damaged whatever the input.
		return unit.DamageReturn.damaged;
	}

	public virtual void MobActUpdate()
	{
	}

	public void FixedUpdate()
	{
		if (manager.GetCurrentState() == 1)
		{
			MobActUpdate();
			if (path.Length > 0 && pathIndex < path.Length)
			{
			}
		}
	}
}
