/*
 * A parry stance: while acting, damage from a known attacker is deflected and the attacker is
 * knocked back with flashes, particles and sounds. Reset builds the reticle and aura sprites once
 * and hides them, and AimUpdate shows the reticle until a click ends aiming. StartAbility sets
 * acting, loads the 15 s timer and shows the aura. ActUpdate then counts down, holds the caster
 * still and logs nearby attackable units until time runs out and the ability finishes.
 */
using UnityEngine;

[System.Serializable]
public class riposte : ability
{
	float timer = 7f;
	SpriteRenderer sr;
	float fullTimer = 15f;
	bool alreadyFired;
	SpriteRenderer aura;
	bool acting = false;
	/// <summary>
	/// Units logged during this stance; only the first numHit entries count, and StartAbility
	/// replaces it with a fresh 150-slot array.
	/// </summary>
	unit[] alreadyHit;
	int numHit = 0;

	/// <summary>
	/// A parry counts as a sweet one only while this is above zero.
	/// </summary>
	float sweetTimer = 0f;
	float sweetFullTimer = 1f;

	float knockBackVelocity = 20f;
	float knockUpVelocity = 10f;

	/// <summary>
	/// Radius of the overlap check in ActUpdate.
	/// </summary>
	float rad = 8;

	public riposte()
	{
		code = 10;
		totalCooldown = 4;
		name = "Riposte";
		description = "Unit parries all" +
			"\nincoming attacks" +
			"\nfor the remainder" +
			"\nof the turn.";
	}

	public override void AIEvaluateChild(int queuePoint)
	{
		// The AI always picks this ability, with no target or range check.
		parent.aimingPower = this;
		FinishAiming();
	}

	public override void Reset() {
		ignoreForContinue = true;
		acting = false;
		alreadyFired = false;
		guard = true;
		if (sr == null) {
			sr = Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0,8,0);
		}
		// Sprites follow the draw body when there is one, otherwise the unit transform.
		if (parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		}
		else {
			sr.transform.parent = parent.transform; 
		}
		if (aura == null) {
			aura = Instantiate(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
			if (parent.drawer.drawBody != null) {
				aura.transform.parent = parent.drawer.drawBody;
			}
			else {
				aura.transform.parent = parent.transform; 
			}
			aura.transform.localPosition = new Vector3(0,6,0);
		}
		// Both sprites start hidden; AimUpdate and StartAbility turn them on.
		sr.GetComponent<Renderer>().enabled = false;
		aura.GetComponent<Renderer>().enabled = false;
	
		code = 10;
		totalCooldown = 4;
		name = "Riposte";
		description = "Unit parries all" +
			"\nincoming attacks" +
			"\nfor the remainder" +
			"\nof the turn.";
		canUseAuto = false;
		noMoveAfterCast = false;
		damage = 0;
	}

	protected override void _CancelAim() {
		sr.GetComponent<Renderer>().enabled = false;
	}

	public override void AimUpdate()
	{
		sr.GetComponent<Renderer>().enabled = true;
		if (unit.mouseClick && !uiCam.overlapGUI) {
			FinishAiming();
			sr.GetComponent<Renderer>().enabled = false;

		}
	}

	public override void StartAbility()
	{
		numHit = 0;
		alreadyHit = new unit[150];
		acting = true;
		timer = fullTimer;
		// This starts at 1, but ActUpdate sets it to -1 each update, so a sweet parry only happens
		// for damage that arrives before the first ActUpdate.
		sweetTimer = sweetFullTimer;
		aura.GetComponent<Renderer>().enabled = true;
	}

	public override void ActUpdate()
	{
		timer -= unit.fdt();
		sweetTimer = -1;
		// Clearing the caster's own knockback every update keeps it in place during the stance.
		parent.SetKnockBackVelocity(Vector2.zero);
		Collider2D[] hitWaters = Physics2D.OverlapCircleAll(parent.truePos, rad, abilityPrefabs.inst.justHitBoxMask);
		for (int i = 0; i < hitWaters.Length; i++)
		{
			unit u = hitWaters[i].transform.parent.GetComponent<unit>();
			// Units already in the list are skipped, so each one is logged once per stance.
			if (parent.CanAttack(u) && !AlreadyHitUnit(u))
			{
				alreadyHit[numHit] = u;
				numHit++;
			}
		}
		// When time runs out the stance ends and the aura hides; the timer is clamped back to
		// zero.
		if (timer < 0) {
			timer = 0f;
			acting = false;
			aura.GetComponent<Renderer>().enabled = false;
			parent.FinishActAbility();
		}
	}

	bool AlreadyHitUnit(unit u) {
		for (int i = 0; i < numHit; i++) {
			if (u == alreadyHit[i]) {
				return true;
			}
		}
		return false;
	}

	public override void Stop() {
		timer = 0;
		aura.GetComponent<Renderer>().enabled = false;
	}

	void Hit(unit attacker) {
		manager.Pause(0.03f);
		// Knockback scales with this ability's damage, which Reset sets to 0.
		attacker.SetKnockBackVelocity((attacker.truePos - parent.truePos).normalized * knockBackVelocity * damage/2);
		attacker.SetKnockUpVelocity(knockUpVelocity * damage / 2);


		Vector2 ex = (attacker.truePos - parent.truePos).normalized;
		int numParryEx = 10;
		for (int i = 0; i < numParryEx; i++)
		{
			GameObject g = Instantiate(abilityPrefabs.inst.parryEx);
			// Ten sparks lie along the line from caster to attacker, 2 units apart, from -10 to +8
			// around the attacker.
			g.transform.position = tools.RoundVector(attacker.truePos + new Vector2(0, 7) + ex * 2 * (i - 5), -50);
			g.transform.localScale = new Vector3(2, 2, 2);
			// Frames count down along the row: (10 - i) / 2 gives 5 for i = 0 and 0 for i = 9.
			g.GetComponent<anim2D>().currentFrame = (numParryEx-i) / (numParryEx / 5);
		}
		Instantiate(Resources.Load("blockadeFlash"), parent.transform.position + new Vector3(0,7,0), Quaternion.identity);
		GameObject part = Instantiate(Resources.Load("blockadeParticles")) as GameObject;
		part.transform.parent = attacker.drawer.drawBody;
		part.transform.localPosition = new Vector3(0, 0, 0.1f);
		GameObject h = Instantiate(abilityPrefabs.inst.parryHit);
		h.transform.position = tools.RoundVector((attacker.truePos+parent.truePos)/2 + new Vector2(0, 7), -50);
	}

	protected override unit.DamageReturn OnDamage(int dmg, unit attacker)
	{
		if (acting) {
			// Damage with no attacker is not parried.
			if (attacker == null)
			{
				return unit.DamageReturn.damaged;
			}
			// 1 for a normal parry, 2 for a sweet one; it doubles the knockback and the spark
			// count and scale, and adds an extra sound, a smoke trail and a hit effect.
			int deflAmount = 1;
			if (sweetTimer > 0f)
			{
				deflAmount = 2;
			}
			GameObject part = Instantiate(Resources.Load("blockadeParticles")) as GameObject;
			part.transform.parent = attacker.drawer.drawBody;
			part.transform.localPosition = new Vector3(0, 0, 0.1f);
			soundPlayer.PlaySound(20);
			Instantiate(Resources.Load("blockadeFlash"), parent.transform.position + new Vector3(0, 7, 0), Quaternion.identity);
			if (deflAmount == 2)
			{
				soundPlayer.PlaySound(21);
				GameObject g = Instantiate(abilityPrefabs.inst.smokeTrail);
				g.transform.parent = attacker.drawer.drawBody;
				g.transform.localPosition = new Vector3(0, 3, 0.01f);
			}
				// Knockback grows with the incoming damage: a 2-damage normal parry gives 20 * 1 *
				// 2 * 12 / 3 = 160 outward and 10 * 1 * 2 * 12 / 3 = 80 upward.
				attacker.SetKnockBackVelocity((attacker.truePos - parent.truePos).normalized * knockBackVelocity * deflAmount * dmg * 12/3);
				attacker.SetKnockUpVelocity(knockUpVelocity * deflAmount * dmg * 12 / 3);
			camScript.inst.StartRumble(3f, 0.5f, 30f);

			Vector2 ex = (attacker.truePos - parent.truePos).normalized;
			int numParryEx = 10 * deflAmount;
			for (int i = 0; i < numParryEx; i++)
			{
				GameObject g = Instantiate(abilityPrefabs.inst.parryEx);
				g.transform.position = tools.RoundVector(attacker.truePos + new Vector2(0, 7) + ex * 2 * (deflAmount - 5), -50);
				g.transform.localScale = new Vector3(2*deflAmount, 2*deflAmount, 2*deflAmount);
				// With 20 sparks the divisor is 4, so frames still run from 5 down to 0.
				g.GetComponent<anim2D>().currentFrame = (numParryEx-i) / (numParryEx / 5);
			}

			GameObject h = Instantiate(abilityPrefabs.inst.parryHit);
			h.transform.position = tools.RoundVector((attacker.truePos + parent.truePos) / 2 + new Vector2(0, 7), -50);

			if (deflAmount == 2)
			{
				h = Instantiate(abilityPrefabs.inst.parrySweet);
				h.transform.position = tools.RoundVector((attacker.truePos + parent.truePos) / 2 + new Vector2(0, 7), -50);
			}
			return unit.DamageReturn.deflected;
		}
		else
		{
			// Outside the stance, damage passes through normally.
			return unit.DamageReturn.damaged;
		}
	}
}
