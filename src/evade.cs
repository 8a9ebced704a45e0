/*
 * Implements a guard ability that turns a hit from an attacker into a dash in a random direction.
 * Aiming needs no input: AimUpdate picks the direction and finishes at once. StartAbility arms the
 * guard for fullTimer seconds. While it is armed, OnDamage cancels a hit that has an attacker and
 * calls StartMove, which sets moving so that ActUpdate runs MoveUpdate each tick. MoveUpdate
 * speeds up, then slows down, leaving smoke and step sounds, and ends through Finish when the unit
 * stops or RayTest finds an obstacle ahead.
 */
using System;
using UnityEngine;

[Serializable]
public class evade : ability
{
	private float timer = 7f;
	
	private float fullTimer = 15f;
	
	private float moveTimer;
	
	private float moveFullTimer = 0.1f;

	private float sweetTimer;

	private float sweetFullTimer = 1f;

	private float knockBackVelocity = 50f;

	private float knockUpVelocity = 20f;

	private float chargeSpeed = 300f;

	private float acceleration = 3500f;

	private SpriteRenderer sr;

	private bool alreadyFired;

	private SpriteRenderer aura;

	private bool acting;

	private float currentSpeed;

	private bool pressing;

	private Vector2 velocity;

	private bool hitYet;

	private bool moving;

	private float smokeTimer;

	private float stepTimer;

	public evade()
	{
		this.name = "Evade";
		this.description = "Unit dodges next\nattack, in a random\ndirection.";
		this._directional = false;
	}

	/// <summary>
	/// noMoveAfterCast is true for units with speed 5 or more, and expendsMove copies it. Reset
	/// assigns noMoveAfterCast = false but leaves expendsMove as it is.
	/// </summary>
	protected override void _SetStats(man m)
    {
		this.guard = true;
		this.totalCooldown = 1;
		this.canUseAuto = false;
		this.moveTimer = this.moveFullTimer;
		this.other_formulae = new string[]{ "Move during cast if %SPD >= 5" };
		this.noMoveAfterCast = (m.speed >= 5);
		this.expendsMove = this.noMoveAfterCast;
		this.ignoreForContinue = true;
	}

	/// <summary>
	/// Clears the per-use flags and re-applies the name, code, cooldown and flags. The two sprites
	/// are created only when missing, parented on every call to drawBody or else the unit's
	/// transform, and left hidden.
	/// </summary>
	public override void Reset()
	{
		this.moveTimer = this.moveFullTimer;
		this.ignoreForContinue = true;
		this.acting = false;
		this.alreadyFired = false;
		this.pressing = false;
		this.moving = false;
		this.hitYet = false;
		this.guard = true;
		if (this.sr == null)
		{
			this.sr = UnityEngine.Object.Instantiate<GameObject>(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			this.sr.transform.position = base.parent.transform.position + new Vector3(0f, 8f, 0f);
		}
		if (base.parent.drawer.drawBody != null)
		{
			this.sr.transform.parent = base.parent.drawer.drawBody;
		}
		else
		{
			this.sr.transform.parent = base.parent.transform;
		}
		if (this.aura == null)
		{
			this.aura = UnityEngine.Object.Instantiate<GameObject>(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
			if (base.parent.drawer.drawBody != null)
			{
				this.aura.transform.parent = base.parent.drawer.drawBody;
			}
			else
			{
				this.aura.transform.parent = base.parent.transform;
			}
			this.aura.transform.localPosition = new Vector3(0f, 6f, 0f);
		}
		this.sr.GetComponent<Renderer>().enabled = false;
		this.aura.GetComponent<Renderer>().enabled = false;
		this.code = 19;
		this.totalCooldown = 1;
		this.name = "Evade";
		this.canUseAuto = false;
		this.noMoveAfterCast = false;
		this.description = "Unit dodges next\nattack, in a random\ndirection.";
	}

	protected override void _CancelAim()
	{
		this.sr.GetComponent<Renderer>().enabled = false;
	}

	public override void AimUpdate()
	{
		this.sr.GetComponent<Renderer>().enabled = true;
		this.sr.GetComponent<Renderer>().enabled = false;
		// Seeds Unity's shared random generator from the current millisecond (0 to 999) on every
		// aim.
		UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
		// clickPos is a point one unit away from the unit in a random direction; StartMove
		// aims from truePos toward it.
		this.clickPos = base.parent.truePos + UnityEngine.Random.insideUnitCircle.normalized;
		this.FinishAiming();
	}

	public void StartMove()
	{
		this.velocity = (this.clickPos - base.parent.truePos).normalized;
		this.moveTimer = this.moveFullTimer;
		soundPlayer.PlaySound(33);
		if (this.velocity.y > 0f)
		{
			base.parent.facingUp = true;
			base.parent.drawer.currentState = 1;
		}
		else
		{
			base.parent.facingUp = false;
			base.parent.drawer.currentState = 0;
		}
		if (this.velocity.x > 0f)
		{
			base.parent.facingLeft = false;
		}
		else
		{
			base.parent.facingLeft = true;
		}
		base.parent.drawer.SetDisplacement();
		base.parent.drawer.stopDisplacing = true;
		base.parent.drawer.animScale = 4f;
		this.moving = true;
		base.parent.drawer.crouched = true;
	}

	public override void StartAbility()
	{
		this.acting = true;
		this.timer = this.fullTimer;
		this.sweetTimer = this.sweetFullTimer;
		this.aura.GetComponent<Renderer>().enabled = true;
    }

	public override void ActUpdate()
	{
		if (this.moving)
		{
			this.MoveUpdate();
			return;
		}
		this.timer -= unit.fdt();
		this.sweetTimer -= unit.fdt();
		if (this.timer < 0f)
		{
			this.timer = 0f;
			this.acting = false;
			this.aura.GetComponent<Renderer>().enabled = false;
			base.parent.FinishActAbility(false);
		}
	}

	/// <summary>
	/// Runs each tick of a dash. With acceleration 3500 and chargeSpeed 300, speed reaches the cap
	/// after about 0.086 s, inside the 0.1 s moveFullTimer. After that it falls by the same rate,
	/// reaching 0 about 0.086 s later. Above 195 units per second (0.65 * 300) the animation plays
	/// at double speed.
	/// </summary>
	public void MoveUpdate()
	{
		// hitYet is set by RayTest on an earlier tick, so an obstacle hit also ends the dash on
		// the next tick.
		if (this.hitYet)
		{
			this.Finish();
			return;
		}
		this.moveTimer -= unit.fdt();
		// The unit speeds up only while moveTimer is still positive.
		if (this.currentSpeed < this.chargeSpeed && this.moveTimer > 0f)
		{
			this.currentSpeed += unit.fdt() * this.acceleration;
		}
		if (this.currentSpeed > this.chargeSpeed)
		{
			this.currentSpeed = this.chargeSpeed;
		}
		if (this.currentSpeed > this.chargeSpeed * 0.65f)
		{
			base.parent.drawer.animScale = 2f;
		}
		else
		{
			base.parent.drawer.animScale = 1f;
		}
		// Smoke appears every 0.05 s within 5 units of the unit, and a step sound plays every 0.16
		// s.
		this.smokeTimer -= unit.fdt();
		if (this.smokeTimer < 0f)
		{
			GameObject smoke = UnityEngine.Object.Instantiate<GameObject>(abilityPrefabs.inst.kickSmoke);
			smoke.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle * 5f + base.parent.truePos, base.parent.truePos.y * 0.01f);
			this.smokeTimer = 0.05f;
		}
		this.stepTimer -= unit.fdt();
		if (this.stepTimer < 0f)
		{
			soundPlayer.PlaySound(16);
			this.stepTimer = 0.16f;
		}
		// Checked before moving, with a ray as long as this tick's travel plus 5, so the unit is
		// not moved into an obstacle.
		if (this.RayTest(base.parent.truePos + new Vector2(0f, 6f)))
		{
			this.Finish();
			return;
		}
		base.parent.truePos += this.velocity * this.currentSpeed * unit.fdt();
		if (this.moveTimer <= 0f)
		{
			// Once the speed-up phase is over, the unit slows at the same rate and Finish runs
			// when the speed reaches 0.
			this.currentSpeed -= unit.fdt() * this.acceleration;
			if (this.currentSpeed <= 0f)
			{
				this.Finish();
			}
		}
	}

	private bool RayTest(Vector2 origin)
	{
		RaycastHit2D[] obstacleHits = Physics2D.RaycastAll(base.parent.truePos, this.velocity.normalized, this.currentSpeed * unit.fdt() + 5f, (int)abilityPrefabs.inst.obstMask);
		if (obstacleHits.Length > 0)
		{
			for (int i = 0; i < obstacleHits.Length; i++)
			{
				this.hitYet = true;
				base.parent.AddKnockBackVelocity((-this.velocity).normalized * 50f);
				base.parent.AddKnockUpVelocity(70f);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Restores normal animation speed and displacement and ends the ability.
	/// </summary>
	private void Finish()
	{
		base.parent.drawer.animScale = 1f;
		base.parent.FinishActAbility(false);
		base.parent.drawer.stopDisplacing = false;
	}

	public override void Stop()
	{
		this.timer = 0f;
		this.aura.GetComponent<Renderer>().enabled = false;
		base.parent.drawer.crouched = false;
	}

	/// <summary>
	/// A dodge does not end the ability here: it disarms the guard and starts the dash, and Finish
	/// ends the ability when the dash stops.
	/// </summary>
	protected override unit.DamageReturn OnDamage(int dmg, unit attacker)
	{
		if (!this.acting)
			return unit.DamageReturn.damaged;
		if (attacker == null) {
			return unit.DamageReturn.damaged;
		}
		this.acting = false;
		this.aura.GetComponent<Renderer>().enabled = false;
		this.StartMove();
		return unit.DamageReturn.dodged;
	}
}
