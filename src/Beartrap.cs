/*
 * During move execution, each fixed update looks for hitboxes within 5 units of the trap. The
 * first unit that the trap's team may attack springs it. The rest sprite is destroyed and the hit
 * sprite is detached and shown. The unit takes dmg, with HitActions.MakeStun(1) when stun is set,
 * and the trap object is deactivated.
 */
using System;
using UnityEngine;

public class Beartrap : SerializedUpdater
{
	public int dmg;

	public SpriteRenderer rest;

	public SpriteRenderer hit;

	public bool stun = true;

	protected override void _DoFixedUpdate()
	{
		if (manager.GetCurrentState() != BState.InMove)
		{
			return;
		}
		if (!base.isActiveAndEnabled)
		{
			return;
		}
		foreach (Collider2D collider in Physics2D.OverlapCircleAll(base.transform.position, 5f, abilityPrefabs.inst.justHitBoxMask))
		{
			unit target = global::ability.HitboxToUnit(collider);
			if (unit.TeamCanAttack(target.team, this._team))
			{
				UnityEngine.Object.Destroy(this.rest.gameObject);
				this.hit.gameObject.SetActive(true);
				// Unparenting keeps the hit sprite visible after the trap object is deactivated
				// below.
				this.hit.transform.parent = null;
				HitActions.Action action = null;
				if (this.stun)
				{
					action = HitActions.MakeStun(1);
				}
				target.Damage(this, this.dmg, action, null, default(Vector2), false, false);
				base.gameObject.SetActive(false);
				// Only the first valid target is hit.
				break;
			}
		}
	}
}
