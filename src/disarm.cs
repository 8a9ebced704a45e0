/*
 * Lets a unit aim a 135° parry cone toward the cursor and, once cast, dodge attacks coming from
 * within 57.5° of the aimed direction. AimUpdate drives an AutoReticle preview, and StartAbility
 * leaves an AutoCone on the field. OnDamage checks the attacker's angle against relativeClickPos,
 * plays the parry effects and raises the attacker's cooldowns.
 */
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class disarm : ability {

	AutoReticle aut;
	AutoCone autoCone;

	public disarm()
	{
		totalCooldown = 2;
		name = "Disarm";
		description = "Unit evades and disarms an incoming enemy attack, preventing them from attacking next turn.";
		expendsMove = false;
		canUseAbilityAfterward = true;
		noMoveAfterCast = false;
		noMoveDuringCast = false;
		canUseAuto = false;
		ignoreForContinue = true;
		canKickDuring = true;

	}

	public override void AimUpdate()
	{
		Vector2 mousePos = camScript.GetMousePos();
		if (unit.mouseClick && !uiCam.overlapGUI)
		{
			FinishAiming();
			return;
		}

		// SetReticle runs first so the reticle exists; its AutoReticle is fetched once and then
		// cached in aut.
		SetReticle(2, 0, 0);

		if (aut == null)
		{
			aut = reticle.GetComponent<AutoReticle>();
			aut.owner = parent;
			aut.dotObject = Resources.Load<GameObject>("thinBlip");
		}
		aut.hide_direction_lines = true;
		// Bobs the reticle up to .4 units toward and away from the cursor, one cycle about every
		// 1.05 s (2π/6).
		aut.transform.position = parent.Position() + (mousePos - parent.Position()).normalized * Mathf.Sin(Time.timeSinceLevelLoad * 6) * .4f;
		aut.angle = 135;
		aut.range = 8;
		aut.desiredSpaceBetweenDots = 2f;
		aut.speed = 0f;
	}

	public override void StartAbility()
	{
		if (autoCone == null)
		{
			autoCone = tools.CreateFromResources("AutoCone").GetComponent<AutoCone>();
		}
		autoCone.owner = parent;
		autoCone.range = 12;
		autoCone.angle = 135;
		autoCone.direction = relativeClickPos.normalized;
		// Added to the unit's destroy_on_reset list, since this ability never removes the cone
		// itself.
		parent.destroy_on_reset.Add(autoCone.gameObject);
	}

	protected override unit.DamageReturn OnDamage(
		int dmg,
		unit attacker)
	{
		// Damage with no attacker has no direction to check and is taken normally.
		if (attacker == null)
			return unit.DamageReturn.damaged;
		Vector2 diff = attacker.Position() - parent.Position();
		// Only attackers within 57.5° on either side of the aimed direction are parried; one
		// straight behind the unit is at 180° and hits normally.
		if (Vector2.Angle(diff, relativeClickPos) > 57.5f)
			return unit.DamageReturn.damaged;

		GameObject effect = (GameObject)GameObject.Instantiate (Resources.Load ("blockadeParticles"));
		effect.transform.parent = attacker.drawer.drawBody;
		effect.transform.localPosition = new Vector3 (0, 0, .1f);
		soundPlayer.PlaySound (20);

		Instantiate(Resources.Load("blockadeFlash"), parent.transform.position + new Vector3(0, 7, 0), Quaternion.identity);
		soundPlayer.PlaySound (33);

		parent.AddKnockUpVelocity(100);
		parent.AddKnockBackVelocity(UnityEngine.Random.insideUnitCircle.normalized * 30);
		parent.overrideToDodge = true;
		camScript.inst.StartRumble(3f, .5f, 20f);

		// The power the attacker is using gains 1 cooldown and every other power gains 2; with
		// three powers and the second in use, [0,0,0] becomes [2,1,2].
		for (int it = 0; it < attacker.powers.Length; it++)
		{
			if (attacker.usingPower == attacker.powers[it])
			{
				attacker.cooldowns[it]++;
			}
			else
			{
				attacker.cooldowns[it]+=2;
			}
		}

		GameObject ex = Instantiate(abilityPrefabs.inst.parryHit);
		ex.transform.position = tools.RoundVector((attacker.truePos + parent.truePos) / 2 + new Vector2(0, 7), -50);
		return unit.DamageReturn.dodged;
	}
}
