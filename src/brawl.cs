/*
 * Defines a timed guard-style ability. A click ends aiming, or the AI ends it at once.
 * StartAbility then begins an act phase that ActUpdate counts down and closes through
 * parent.FinishActAbility, and OnDamage deflects every hit while acting is set. Reset builds the
 * reticle and aura sprites once and keeps them attached to the unit, and the aura is shown only
 * during the act. Struck units go into a per-act record (alreadyHit, numHit) that StartAbility
 * clears, and the damage value comes from the owner's strength.
 */
using UnityEngine;

[System.Serializable]
public class brawl : ability
{
	private float timer = 7f;

	private float fullTimer = 15f;

	private float sweetTimer;

	private float sweetFullTimer = 1f;

	private float knockBackVelocity = 20f;

	private float knockUpVelocity = 10f;

	private SpriteRenderer sr;

	private bool alreadyFired;

	private int count = 3;

	private float rad = 16f;

	private SpriteRenderer aura;

	private bool acting;

	/// <summary>
	/// Units struck during the current act, filled from index 0 up to numHit; StartAbility replaces
	/// it with a fresh 150-slot array so each cast starts with none recorded.
	/// </summary>
	private unit[] alreadyHit;

	private int numHit;

	public brawl()
	{
		code = 10;
		totalCooldown = 2;
		name = "Brawl";
		description = "Unit attacks any\nnearby enemies\nit moves through.\n(3 max)";
		count = 3;
		ignoreForContinue = true;
	}

	/// <summary>
	/// Creates the reticle and aura sprites only on the first call. On every call it reparents the
	/// reticle to the draw body when one exists, else to the unit transform, and hides both
	/// sprites; the aura is parented only when it is made.
	/// </summary>
	public override void Reset()
	{
		ignoreForContinue = true;
		acting = false;
		alreadyFired = false;
		guard = true;
		if (sr == null)
		{
			sr = Object.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0f, 8f, 0f);
		}
		if (parent.drawer.drawBody != null)
		{
			sr.transform.parent = parent.drawer.drawBody;
		}
		else
		{
			sr.transform.parent = parent.transform;
		}
		if (aura == null)
		{
			aura = Object.Instantiate(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
			if (parent.drawer.drawBody != null)
			{
				aura.transform.parent = parent.drawer.drawBody;
			}
			else
			{
				aura.transform.parent = parent.transform;
			}
			aura.transform.localPosition = new Vector3(0f, 6f, 0f);
		}
		sr.GetComponent<Renderer>().enabled = false;
		aura.GetComponent<Renderer>().enabled = false;
		code = 10;
		totalCooldown = 2;
		name = "Brawl";
		noMoveAfterCast = false;
		description = "Unit attacks any\nnearby enemies\nit moves through.";
		canUseAuto = false;
		noMoveAfterCast = false;
		expendsMove = false;
		// Damage grows by one per 20 strength, rounded: strength 45 gives 45 / 20 = 2.25, rounded
		// to 2, so damage is 3.
		damage = 1 + Mathf.RoundToInt((float)GetParentMan().strength / 20f);
		count = 3;
	}

	protected override void _CancelAim()
	{
		sr.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Shows the reticle on every aiming frame; a click not over the GUI ends aiming and hides it.
	/// No target or direction is recorded.
	/// </summary>
	public override void AimUpdate()
	{
		sr.GetComponent<Renderer>().enabled = true;
		if (unit.mouseClick && !uiCam.overlapGUI)
		{
			FinishAiming();
			sr.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// AI casting skips aiming: it marks this ability as the parent's aimed power and finishes at
	/// once, whatever queuePoint is.
	/// </summary>
	public override void AIEvaluateChild(int queuePoint)
	{
		parent.aimingPower = this;
		FinishAiming();
	}

	/// <summary>
	/// Starts the act phase. It clears the hit record, arms the timer at fullTimer (15 in fdt
	/// time), sets acting for OnDamage and shows the aura.
	/// </summary>
	public override void StartAbility()
	{
		numHit = 0;
		alreadyHit = new unit[150];
		acting = true;
		timer = fullTimer;
		sweetTimer = sweetFullTimer;
		aura.GetComponent<Renderer>().enabled = true;
	}

	public override void ActUpdate()
	{
		// The act lasts until timer falls below zero; the parent's own knockback is zeroed each
		// frame so it is not pushed during the act.
		timer -= unit.fdt();
		sweetTimer = -1f;
		parent.SetKnockBackVelocity(Vector2.zero);
		Collider2D[] hitBoxes = new Collider2D[0];
		for (int i = 0; i < hitBoxes.Length; i++)
		{
			unit target = hitBoxes[i].transform.parent.GetComponent<unit>();
			if (!parent.CanAttack(target) || AlreadyHitUnit(target))
			{
				continue;
			}
			// Recording the target keeps AlreadyHitUnit from matching it as new in later frames of
			// the same act.
			alreadyHit[numHit] = target;
			numHit++;
			GameObject particles = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
			particles.transform.parent = target.drawer.drawBody;
			particles.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			soundPlayer.PlaySound(20);
			Object.Instantiate(Resources.Load("blockadeFlash"), parent.transform.position + new Vector3(0f, 7f, 0f), Quaternion.identity);
			if (i == 2)
			{
				soundPlayer.PlaySound(21);
				GameObject smoke = Object.Instantiate(abilityPrefabs.inst.smokeTrail);
				smoke.transform.parent = target.drawer.drawBody;
				smoke.transform.localPosition = new Vector3(0f, 3f, 0.01f);
			}
			manager.Pause(0.03f);
			target.SetKnockBackVelocity((target.truePos - parent.truePos).normalized * knockBackVelocity);
			target.SetKnockUpVelocity(knockUpVelocity);
			Vector2 direction = (target.truePos - parent.truePos).normalized;
			// Spark count, scale and spread grow with the index i. For i = 1 there are 10 sparks
			// at scale 2, and frame (10 - j) / 2 in integer division runs from 5 down to 0.
			int sparkCount = 10 * i;
			for (int j = 0; j < sparkCount; j++)
			{
				GameObject spark = Object.Instantiate(abilityPrefabs.inst.parryEx);
				spark.transform.position = tools.RoundVector(target.truePos + new Vector2(0f, 7f) + direction * 2f * (float)(i - 5), -50f);
				spark.transform.localScale = new Vector3(2 * i, 2 * i, 2 * i);
				spark.GetComponent<anim2D>().currentFrame = (sparkCount - j) / (sparkCount / 5);
			}
			GameObject hitEffect = Object.Instantiate(abilityPrefabs.inst.parryHit);
			hitEffect.transform.position = tools.RoundVector((target.truePos + parent.truePos) / 2f + new Vector2(0f, 7f), -50f);
			if (i == 2)
			{
				hitEffect = Object.Instantiate(abilityPrefabs.inst.parrySweet);
				hitEffect.transform.position = tools.RoundVector((target.truePos + parent.truePos) / 2f + new Vector2(0f, 7f), -50f);
			}
		}
		// Ending the act clamps the timer, clears acting so OnDamage stops deflecting, hides the
		// aura and hands control back through FinishActAbility.
		if (timer < 0f)
		{
			timer = 0f;
			acting = false;
			aura.GetComponent<Renderer>().enabled = false;
			parent.FinishActAbility(false);
		}
	}

	/// <summary>
	/// Linear search over only the filled slots, so entries beyond numHit are never compared.
	/// </summary>
	private bool AlreadyHitUnit(unit u)
	{
		for (int i = 0; i < numHit; i++)
		{
			if (u == alreadyHit[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Zeroes the timer and hides the aura; acting and the parent's act state are left as they are
	/// here.
	/// </summary>
	public override void Stop()
	{
		timer = 0f;
		aura.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Deals damage, then scales knockback and knock-up by damage / 2: with damage 3 the push is 20
	/// * 3 / 2 = 30 and the lift 10 * 3 / 2 = 15. Ten sparks lie along the parent-to-target
	/// direction at offsets 2 * (i - 5), from -10 to +8, with frames (10 - i) / 2 counting down
	/// from 5 to 0.
	/// </summary>
	private void Hit(unit u)
	{
		manager.Pause(0.03f);
		u.Damage(this, damage, parent, default(Vector2));
		u.SetKnockBackVelocity((u.truePos - parent.truePos).normalized * knockBackVelocity * (float)damage / 2f);
		u.SetKnockUpVelocity(knockUpVelocity * (float)damage / 2f);
		Vector2 direction = (u.truePos - parent.truePos).normalized;
		int sparkCount = 10;
		for (int i = 0; i < sparkCount; i++)
		{
			GameObject spark = Object.Instantiate(abilityPrefabs.inst.parryEx);
			spark.transform.position = tools.RoundVector(u.truePos + new Vector2(0f, 7f) + direction * 2f * (float)(i - 5), -50f);
			spark.transform.localScale = new Vector3(2f, 2f, 2f);
			spark.GetComponent<anim2D>().currentFrame = (sparkCount - i) / (sparkCount / 5);
		}
		Object.Instantiate(Resources.Load("blockadeFlash"), parent.transform.position + new Vector3(0f, 7f, 0f), Quaternion.identity);
		GameObject particles = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
		particles.transform.parent = u.drawer.drawBody;
		particles.transform.localPosition = new Vector3(0f, 0f, 0.1f);
		GameObject hitEffect = Object.Instantiate(abilityPrefabs.inst.parryHit);
		hitEffect.transform.position = tools.RoundVector((u.truePos + parent.truePos) / 2f + new Vector2(0f, 7f), -50f);
	}

	/// <summary>
	/// While the act runs, every incoming hit is reported as deflected; otherwise damage applies
	/// normally.
	/// </summary>
	protected override unit.DamageReturn OnDamage(int dmg, unit u)
	{
		if (acting)
		{
			return unit.DamageReturn.deflected;
		}
		return unit.DamageReturn.damaged;
	}
}
