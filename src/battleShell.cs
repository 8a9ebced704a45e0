/*
 * Handles the impact of a bouncing shell. It spawns a small or large explosion prefab, plays a
 * near or far sound with a matching camera rumble, and detaches its particle systems. It then
 * damages and knocks back units in a radius, detonates destructible smallCannons in that radius,
 * and destroys totalObject if it is set, or else itself.
 */
using System;
using UnityEngine;

public class battleShell : particleBouncer
{
	public GameObject totalObject;

	public bool smallSplode;

	public int overrideDamage = -1;

	public Vector2 overrideDamageSpot = Vector2.zero;

	public override void Impact()
	{
		GameObject gameObject;
		if (this.smallSplode)
		{
			gameObject = (UnityEngine.Object.Instantiate(Resources.Load("32Splode")) as GameObject);
		}
		else
		{
			gameObject = (UnityEngine.Object.Instantiate(Resources.Load("massiveSplode")) as GameObject);
		}
		// The explosion's z is 0.01 times its y.
		gameObject.transform.position = tools.RoundVector((Vector2)base.transform.position, 0.01f * base.transform.position.y);
		// Beyond 250 units from the camera, a far sound and a weaker, shorter rumble are used.
		float magnitude = ((Vector2)Camera.main.transform.position - (Vector2)base.transform.position).magnitude;
		if (magnitude > 250f)
		{
			soundPlayer.PlayFromResources("sounds/golemSplodeFar", 1f, 1f);
			camScript.inst.StartRumble(3f, 1f, 30f);
		}
		else
		{
			soundPlayer.PlayFromResources("sounds/golemSplode", 1f, 1f);
			camScript.inst.StartRumble(8f, 1.5f, 30f);
		}
		// Particle systems are paused and unparented so they outlive the destroyed shell.
		foreach (ParticleSystem particleSystem in base.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Pause();
			particleSystem.transform.parent = null;
		}
		// A large blast has radius 58, knockback 6, knock-up 7 and a 0.5 s damage delay; a small
		// one has 28, 2, 2 and 0.1. Damage is 40 unless overrideDamage is zero or more.
		float radius = 58f;
		float knockBack = 6f;
		float knockUp = 7f;
		float damageDelay = 0.5f;
		if (this.smallSplode)
		{
			radius = 28f;
			knockBack = 2f;
			knockUp = 2f;
			damageDelay = 0.1f;
		}
		int damage = 40;
		if (this.overrideDamage >= 0)
		{
			damage = this.overrideDamage;
		}
		// A zero spot means unset and becomes the current position. It is stored in the field, so
		// it stays fixed afterwards.
		if (this.overrideDamageSpot == Vector2.zero)
		{
			this.overrideDamageSpot = base.transform.position;
		}
		// Units whose behaviour has dodgeCannons get CannonHit instead. For the rest, knockback
		// and knock-up are measured from the shell, not the damage spot: knock-up is knockUp × (64
		// − distance), so a unit 20 away from a large blast gets 7 × 44 = 308.
		foreach (Collider2D collider2D in Physics2D.OverlapCircleAll(this.overrideDamageSpot, radius, abilityPrefabs.inst.justHitBoxMask))
		{
			unit component = collider2D.transform.parent.GetComponent<unit>();
			if (component != null)
			{
				if (component.behavior != null && component.behavior.dodgeCannons)
				{
					component.behavior.CannonHit();
				}
				else
				{
					component.DelayDamage(damageDelay, damage, null, Vector2.zero, true);
					component.AddKnockBackVelocity((component.truePos - (Vector2)base.transform.position) * knockBack);
					component.AddKnockUpVelocity(knockUp * (64f - ((Vector2)base.transform.position - component.truePos).magnitude));
					GameObject particles = UnityEngine.Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
					particles.transform.parent = component.drawer.drawBody;
					particles.transform.localPosition = new Vector3(0f, 0f, 0.1f);
					component.blockadeParticlesOnMe = particles.GetComponent<ParticleSystem>();
				}
			}
		}
		// Only obstacles whose parent has a smallCannon marked destructible are detonated.
		foreach (Collider2D obstacle in Physics2D.OverlapCircleAll(this.overrideDamageSpot, radius, abilityPrefabs.inst.fullObstMask))
		{
			if (obstacle.transform.parent != null && obstacle.transform.parent.GetComponent<smallCannon>() != null && obstacle.transform.parent.GetComponent<smallCannon>().destructible)
			{
				obstacle.transform.parent.GetComponent<smallCannon>().Detonate();
			}
		}
		if (this.totalObject != null)
		{
			UnityEngine.Object.Destroy(this.totalObject);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
