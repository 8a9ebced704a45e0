/*
 * Provides a counter-grab. The player aims a grab direction and then a toss spot, and this stored
 * pair is serialized with the entity. StartAbility shows a cone, and both kick overrides and
 * incoming attacks from within 57.5 degrees of the grab direction trigger Hit. Hit stuns the unit,
 * launches it in an arc toward the toss spot and attaches a launch_hit status that carries the
 * damage. It also plays the spark and hit effects.
 */
using System.Collections;
using UnityEngine;

public class buck : ability
{
	/// <summary>
	/// Direction from the unit to the mouse at the first click; kick overrides and incoming attacks
	/// are both checked against it.
	/// </summary>
	private Vector2 grabDirection;

	/// <summary>
	/// Toss target stored as an offset from the unit, so Hit adds it to the unit's position at the
	/// moment of the hit.
	/// </summary>
	private Vector2 relativeTossPosition;

	private float tossRange = 64f;

	private float radius = 20f;

	private AutoReticle aut;

	private AutoCone autoCone;

	private unit hit_unit;

	public buck()
	{
		totalCooldown = 2;
		name = "Buck";
		description = "Unit strikes, stuns, and knocks back an enemy who comes into a short range.";
		expendsMove = false;
		canUseAbilityAfterward = true;
		noMoveAfterCast = false;
		noMoveDuringCast = false;
		canUseAuto = false;
		ignoreForContinue = true;
		canKickDuring = true;
		overrideKick = true;
		range = 16f;
		tossRange = 64f;
		overrideKickRange = range;
		damage = 1;
	}

	/// <summary>
	/// Both aimed vectors are written to slots 0 and 1, the same slots
	/// ReadFromSerializedEntityChild reads back.
	/// </summary>
	protected override void WriteToSerializedEntityChild(QuickSerializedEntity qse)
	{
		qse.Vector2(0, true, grabDirection, false);
		qse.Vector2(1, true, relativeTossPosition, false);
	}

	protected override void ReadFromSerializedEntityChild(QuickSerializedEntity se)
	{
		grabDirection = se.Vector2(0, false, grabDirection, false);
		relativeTossPosition = se.Vector2(1, false, relativeTossPosition, false);
	}

	/// <summary>
	/// Shows the cone reticle and caches its AutoReticle on first use. If the reticle has none, aut
	/// stays null, nothing is configured and the lookup repeats on the next call. The reticle bobs
	/// toward the mouse by up to 0.4 units, following the sine of six times the level time.
	/// </summary>
	private void Aim0(Vector2 mp)
	{
		SetReticle(2, 0f);
		if (aut == null)
		{
			aut = reticle.GetComponent<AutoReticle>();
			if (aut != null)
			{
				aut.owner = parent;
				aut.dotObject = Resources.Load<GameObject>("thinBlip");
			}
		}
		if (!(aut == null))
		{
			aut.hide_direction_lines = true;
			aut.transform.position = parent.Position() + (mp - parent.Position()).normalized * Mathf.Sin(Time.timeSinceLevelLoad * 6f) * 0.4f;
			aut.angle = 135f;
			aut.range = 12f;
			aut.desiredSpaceBetweenDots = 2f;
			aut.speed = 0f;
		}
	}

	/// <summary>
	/// Distance is clamped to 6..64: a mouse 100 units away puts the toss spot 64 units out in the
	/// same direction, and one 3 units away puts it at 6.
	/// </summary>
	private Vector2 Aim1(Vector2 mp)
	{
		SetReticle(1, radius);
		float distance = (mp - parent.Position()).magnitude;
		distance = Mathf.Clamp(distance, 6f, tossRange);
		Vector2 tossSpot = parent.truePos + (mp - parent.truePos).normalized * distance;
		reticle.transform.position = tossSpot;
		return tossSpot;
	}

	/// <summary>
	/// Two click stages run in order, each yielding every frame: the grab direction first, then the
	/// toss spot. FinishAiming is called only after the second click, and the confirm sound and
	/// effect between the stages play only for the commander's units.
	/// </summary>
	public override IEnumerator AimRtn()
	{
		aimingMessage = "Aim direction of grab.";
		while (true)
		{
			yield return 1;
			Vector2 mp = camScript.GetMousePos();
			Aim0(mp);
			if (unit.mouseClick && !uiCam.overlapGUI)
			{
				grabDirection = mp - parent.Position();
				break;
			}
		}
		if (parent.PlayerIsCommander())
		{
			soundPlayer.PlayFromResources("sounds/confirm");
			tools.CreateFromResources("confirmMoveEffect").transform.position = parent.transform.position + new Vector3(0f, 6f, 0f);
		}
		aimingMessage = "Aim toss position.";
		while (true)
		{
			yield return 1;
			Vector2 tossSpot = Aim1(camScript.GetMousePos());
			if (unit.mouseClick && !uiCam.overlapGUI)
			{
				relativeTossPosition = tossSpot - parent.Position();
				FinishAiming();
				break;
			}
		}
	}

	/// <summary>
	/// A kick that lands within 57.5 degrees of the grab direction becomes a Hit; any other kick
	/// does nothing here.
	/// </summary>
	public override void DoOverrideKick(unit target, Vector2 dir)
	{
		if (!(Vector2.Angle(target.Position() - parent.Position(), grabDirection.normalized) > 57.5f))
		{
			Hit(target);
		}
	}

	/// <summary>
	/// The cone object is created once and reused, and it is added to the parent's destroy_on_reset
	/// list on each start.
	/// </summary>
	public override void StartAbility()
	{
		if (autoCone == null)
		{
			autoCone = tools.CreateFromResources("AutoCone").GetComponent<AutoCone>();
		}
		autoCone.owner = parent;
		autoCone.range = 12f;
		autoCone.angle = 135f;
		autoCone.direction = grabDirection.normalized;
		parent.destroy_on_reset.Add(autoCone.gameObject);
	}

	/// <summary>
	/// An attack with no attacker, or from outside 57.5 degrees of the grab direction, deals damage
	/// normally. Any other attack is answered with Hit and reported as deflected.
	/// </summary>
	protected override unit.DamageReturn OnDamage(int dmg, unit attacker)
	{
		if (attacker == null)
		{
			return unit.DamageReturn.damaged;
		}
		Vector2 toAttacker = attacker.Position() - parent.Position();
		if (Vector2.Angle(toAttacker, grabDirection.normalized) > 57.5f)
		{
			return unit.DamageReturn.damaged;
		}
		Hit(attacker);
		return unit.DamageReturn.deflected;
	}

	private void Hit(unit u)
	{
		Vector2 toTarget = u.Position() - parent.Position();
		GameObject particles = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
		particles.transform.parent = u.drawer.drawBody;
		particles.transform.localPosition = new Vector3(0f, 0f, 0.1f);
		soundPlayer.PlaySound(20);
		float upSpeed = 200f;
		// Flight time is the up-and-down time of a launch at 200 against knockUpGravity. With
		// gravity 400 it is 2 * 200 / 400 = 1, so the horizontal speed is sized to cover the
		// distance to the toss spot in that time.
		float flightTime = 2f * upSpeed / u.status.knockUpGravity;
		u.SetKnockUpVelocity(upSpeed);
		Vector2 tossSpot = parent.Position() + relativeTossPosition;
		u.SetKnockBackVelocity((tossSpot - u.Position()) / flightTime);
		// A zero-damage hit carries a one-unit stun; the actual damage and the radius of 20 go to
		// the launch_hit status.
		u.Damage(this, 0, HitActions.MakeStun(1), parent);
		u.AddStatus(new launch_hit
		{
			attacker = parent,
			damage = damage,
			radius = radius
		});
		Vector2 toTargetDir = (u.truePos - parent.truePos).normalized;
		float steps = 10f;
		Vector2 midpoint = (u.truePos + parent.Pos()) / 2f;
		Vector2 lineStart = midpoint - relativeTossPosition.normalized * 5f;
		Vector2 lineEnd = midpoint + relativeTossPosition.normalized * 5f;
		// Eleven sparks (step 0 to 10) run along a 10-unit line through the midpoint, oriented by
		// the toss offset, from lineEnd to lineStart, each delayed 0.03 s more than the last.
		for (float step = 0f; step <= steps; step += 1f)
		{
			GameObject spark = Object.Instantiate(abilityPrefabs.inst.parryEx);
			spark.transform.position = lineStart * (step / steps) + lineEnd * ((steps - step) / steps);
			spark.transform.localScale = new Vector3(2f, 2f, 2f);
			spark.GetComponent<anim2D>().delaySeconds = 0.03f * step;
		}
		GameObject hitEffect = Object.Instantiate(abilityPrefabs.inst.parryHit);
		hitEffect.transform.position = tools.RoundVector((u.truePos + parent.truePos) / 2f + new Vector2(0f, 7f), -50f);
	}
}
