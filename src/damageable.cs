/*
 * Base hit receiver whose Hit and CannonHit do nothing unless overridden.
 */
using UnityEngine;

public class damageable : MonoBehaviour
{
	public virtual void Hit(int dmg)
	{
	}

	public virtual void CannonHit(smallCannon sc = null)
	{
	}
}
