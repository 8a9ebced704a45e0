/*
 * A guard ability. While aiming, a wobbling cone reticle points toward the mouse, and a click
 * confirms it. StartAbility places a cone of angle degrees along the confirmed direction. OnDamage
 * deflects attacks from attackers inside that cone, playing feedback effects, briefly pausing play
 * and knocking the attacker back; any other attack, or one with no attacker, is reported as
 * damaged.
 */
using UnityEngine;

public class block:ability{

	public block(){

		totalCooldown = 2;
		name = "Block";
		description = "Unit defends themselves against attacks.";

		expendsMove = false;
		canUseAbilityAfterward = true;
		noMoveAfterCast = false;
		noMoveDuringCast = false;

		canUseAuto = false;
		ignoreForContinue = true;
		canKickDuring = true;
		parentSpeedMultiplier = 0.7f;
		guard = true;
	}
	AutoReticle aut;
	AutoCone autoCone;
	float angle = 135;

	public override void AimUpdate() {
		Vector2 mPos = (Vector2)camScript.GetMousePos();

		if(unit.mouseClick && !uiCam.overlapGUI){
			FinishAiming();
			return;
		}
		SetReticle(2, 0, 0);
		if(aut == null){
			aut = reticle.GetComponent<AutoReticle>();
			aut.owner = parent;
			aut.dotObject = Resources.Load<GameObject>("thinBlip");
		}
		aut.hide_direction_lines = true;
		// The reticle bobs along the mouse direction by up to 0.4 units, six radians per second.
		aut.transform.position = parent.Position() + ((mPos - parent.Position()).normalized*Mathf.Sin(Time.timeSinceLevelLoad*6)*0.4f);
		aut.angle = angle;
		aut.range = 8;
		aut.desiredSpaceBetweenDots = 2;
		aut.speed = 0;
	}

	public override void StartAbility() {
		isRelative = true;
		if(autoCone == null){
			autoCone = tools.CreateFromResources("AutoCone").GetComponent<AutoCone>();
		}
		autoCone.owner = parent;
		autoCone.range = 12;
		autoCone.angle = angle;
		autoCone.direction = relativeClickPos.normalized;
		parent.destroy_on_reset.Add(autoCone.gameObject);
	}

	protected override unit.DamageReturn OnDamage(int dmg, unit attacker) {
		if(attacker==null)return unit.DamageReturn.damaged;
		//Blockade will not help if attacks from behind
		if(Vector2.Angle(attacker.Position() - parent.Position(), relativeClickPos)>angle/2f) {
			return unit.DamageReturn.damaged;
		}

		GameObject g = Instantiate(Resources.Load("blockadeParticles")) as GameObject;
		g.transform.parent = attacker.drawer.drawBody;
		g.transform.localPosition = new Vector3(0,0,0.1f);
		soundPlayer.PlaySound(20);
		GameObject g2 = (GameObject)Instantiate(Resources.Load("blockadeFlash"),parent.transform.position + new Vector3(0,7,0), Quaternion.identity);
		g2.transform.localScale *= 0.6f;
		soundPlayer.PlayFromResources("sounds/woodhit",1f,1f);

		manager.Pause(0.03f);
		attacker.SetKnockBackVelocity((attacker.truePos-parent.truePos).normalized * 45);
		attacker.SetKnockUpVelocity(45);

		Vector2 dir = (attacker.truePos - parent.truePos).normalized;
		int numFX = 10;
		for(int i = 0; i < numFX; i ++){
			GameObject parryFX = Instantiate(abilityPrefabs.inst.parryEx) as GameObject;
			// The ten effects form a line through the attacker along the push direction, from -10
			// to +8 units, at steps of 2.
			parryFX.transform.position = tools.RoundVector(attacker.truePos + new Vector2(0,7) + dir*2*(float)(i-5), -50);
			parryFX.transform.localScale = new Vector3(2, 2, 2);
			// The start frame is (10 - i) / 2 in integer division, so i = 0 starts at frame 5 and
			// i = 9 at frame 0. This staggers the animation along the line.
			parryFX.GetComponent<anim2D>().currentFrame = (numFX - i)/(numFX/5);
		}
		GameObject parryHit = Instantiate(abilityPrefabs.inst.parryHit) as GameObject;
		parryHit.transform.position = tools.RoundVector((attacker.truePos + parent.truePos)/2 + new Vector2(0, 7), -50);
		return unit.DamageReturn.deflected;
	}
}
