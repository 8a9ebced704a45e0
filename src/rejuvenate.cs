/*
 * Heals allied units in a circle around the caster in one step. AimUpdate shows a radial reticle
 * of the heal radius on the unit, and a click outside the GUI ends aiming and hides it.
 * StartAbility then heals and finishes the ability in the same call.
 */
using UnityEngine;

[System.Serializable]
public class rejuvenate : ability
{
	float radius = 32;
	int healAmount = 5;

	public rejuvenate()
	{
		Reset();
	}

	public override void Reset() {
		isHeal = true;
		code = 20;
		totalCooldown = 3;
		name = "Rejuvenate";
		canUseAuto = false;
		unstealths = false;
		description = "Unit heals allies around it.";
		radius = 32;
		healAmount = 5;
	}

	protected override void _CancelAim() {
		if (reticle != null) {
			reticle.gameObject.SetActive(false);
			// The hidden reticle is also moved off screen and detached from this unit.
			reticle.transform.position = new Vector3(-10000, 0, 0);
			reticle.GetComponent<radialReticle>().parent = null;
			reticle.GetComponent<radialReticle>().radius = radius;
		}
	}

	public override void AimUpdate()
	{
		SetReticle(1);
		reticle.transform.position = tools.RoundVector(parent.truePos);
		reticle.GetComponent<radialReticle>().radius = radius;
		if (unit.mouseClick && !uiCam.overlapGUI) {
			FinishAiming();
			if (reticle != null) {
				reticle.gameObject.SetActive(false);
				reticle.transform.position = new Vector3(-10000, 0, 0);
				reticle.GetComponent<radialReticle>().parent = null;
				reticle.GetComponent<radialReticle>().radius = radius;
			}

		}
	}
		

	public override void StartAbility()
	{
		GameObject g = Instantiate(Resources.Load("clericHeal")) as GameObject;
		g.transform.position = parent.transform.position;
		soundPlayer.PlayFromResources("sounds/clericheal");
		// Hit boxes are found by layer mask; each collider's transform parent carries the unit
		// component.
		Collider2D[] hitWaters = Physics2D.OverlapCircleAll(parent.truePos, radius, abilityPrefabs.inst.justHitBoxMask);
		bool playedSound = false;
		for (int i = 0; i < hitWaters.Length; i++)
		{
			unit u = hitWaters[i].transform.parent.GetComponent<unit>();
			// Only units on the caster's team are healed, 5 each, and the heal sound plays once
			// however many are hit.
			if (u != null && u.team == parent.team)
			{
				u.HealWithEffect(healAmount);
				if (!playedSound) {
					playedSound = true;
					soundPlayer.PlaySound(26);
				}
			}
		}
		camScript.inst.StartRumble(2.5f, 2f, 30f);
		// The ability ends right after healing, in the same call.
		parent.FinishActAbility();
	}
}
