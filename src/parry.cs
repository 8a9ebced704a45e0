/*
 * Implements a parry stance. Aiming shows a wobbling cone reticle toward the mouse, and a click
 * ends aiming. StartAbility then places an AutoCone facing relativeClickPos and sets acting. While
 * acting, OnDamage deflects one hit that comes from inside the cone, hurting and knocking back the
 * attacker and spawning hit effects, and then clears acting. Hits from outside the cone, hits with
 * no attacker and any hit after acting is cleared are taken as normal damage.
 */
using UnityEngine;
using System;

[Serializable]
public class parry : ability {
	
	private float sweetTimer = 0;
	private float timer = 7;
	private float fullTimer = 15;
	private float sweetFullTimer = 0.5f;
	private float knockBackVelocity = 20;
	private float knockUpVelocity = 10;
	
	public parry() {
		totalCooldown = 4;
		name = "Parry";
		description = "Unit deflects\nnext attack,\ndealing damage.";
	}
	
	private float angle = 135;
	
	override protected void _SetStats(man m) {
		guard = true;
		totalCooldown = 4;
		canUseAuto = false;
		// The sweet-spot window grows with defense: Defense 2 gives 0.3 + 0.4 = 0.7 seconds.
		sweetFullTimer = 0.3f + m.Defense() * 0.2f;
		other_formulae = new string[]{"Sweet spot timeframe: %DEFx0.2 + 0.3 seconds"};
		noMoveAfterCast = true;
		expendsMove = false;
		noMoveAfterCast = false;
		noMoveDuringCast = false;
		canUseAuto = false;
		ignoreForContinue = true;
		canKickDuring = true;
		parentSpeedMultiplier = 0.7f;
		guard = true;
	}
	
	override public void Reset() {
		ignoreForContinue = true;
		acting = false;
		alreadyFired = false;
		if(sr == null) {
			sr = UnityEngine.Object.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
		}
		// The spin reticle and aura follow the drawn body when there is one and the unit's own
		// transform otherwise, and both start hidden after each reset.
		if(parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		}
		else {
			sr.transform.parent = parent.transform;
		}
		
		if(aura == null) {
			aura = UnityEngine.Object.Instantiate(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
			if(parent.drawer.drawBody != null) {
				aura.transform.parent = parent.drawer.drawBody;
			}
			else {
				aura.transform.parent = parent.transform;
			}
			aura.transform.localPosition = new Vector3(0, 6, 0);
		}
		sr.GetComponent<Renderer>().enabled = false;
		aura.GetComponent<Renderer>().enabled = false;
	}
	
	protected override void _CancelAim() {
		sr.GetComponent<Renderer>().enabled = false;
	}
	
	override public void AimUpdate() {
		Vector2 mousePos = (Vector2)camScript.GetMousePos(false);
		
		// A click ends aiming at once and skips the reticle update for that frame.
		if(unit.mouseClick && !uiCam.overlapGUI) {
			FinishAiming();
			return;
		}
		
		SetReticle(2, 0, 0);
		if(aut == null) {
			aut = reticle.GetComponent<AutoReticle>();
			aut.owner = parent;
			aut.dotObject = Resources.Load("thinBlip") as GameObject;
		}
		aut.hide_direction_lines = true;
		// The reticle bobs up to 0.4 units toward and away from the mouse, at six radians per
		// second of level time.
		aut.transform.position = parent.Position() + (mousePos - parent.Position()).normalized * Mathf.Sin(Time.timeSinceLevelLoad * 6) * 0.4f;
		aut.angle = angle;
		aut.range = 8;
		aut.desiredSpaceBetweenDots = 2;
		aut.speed = 0;
	}
	
	private AutoReticle aut;
	
	override public void StartAbility() {
		isRelative = true;
		
		if(autoCone == null) {
			autoCone = tools.CreateFromResources("AutoCone").GetComponent<AutoCone>();
		}
		autoCone.owner = parent;
		autoCone.range = 12;
		autoCone.angle = angle;
		autoCone.direction = relativeClickPos.normalized;
		// Registering the cone on destroy_on_reset lets the unit remove it when the unit resets.
		parent.destroy_on_reset.Add(autoCone.gameObject);
		acting = true;
	}
	private AutoCone autoCone;
	
	override public void Stop() {
		timer = 0;
		aura.GetComponent<Renderer>().enabled = false;
	}
	
	private SpriteRenderer sr;
	private bool alreadyFired = false;
	private SpriteRenderer aura;
	
	private bool acting = false;
	
	override protected unit.DamageReturn OnDamage(int dmg, unit attacker) {
		if(acting) {
			if(attacker == null) {
				return unit.DamageReturn.damaged;
			}
			Vector2 dif = attacker.Position() - parent.Position();
			// An attacker more than 67.5 degrees off the parry direction is still parried if its
			// ability is directional and the reverse of its direction lies inside the cone, that
			// is, if the attack travels into the front of the cone.
			if(Vector2.Angle(dif, relativeClickPos) > angle / 2) {
				bool bad = true;
				ability pow = attacker.usingPower;
				if(pow._directional) {
					Vector2 dir = pow.GetDirection();
					if(!dir.Equals(Vector2.zero)) {
						if(Vector2.Angle(-pow.GetDirection(), relativeClickPos) <= angle / 2) {
							bad = false;
						}
					}
				}
				if(bad) {
					return unit.DamageReturn.damaged;
				}
			}
			
			int dmgMulti = 1;
			if(sweetTimer > 0) {
				dmgMulti = 2;
			}
			// Reflected damage is capped at 5 both before and after the sweet-spot doubling: 4
			// doubled is 8, which is cut to 5.
			if(dmg > 5) {
				dmg = 5;
			}
			int finalDmg = dmg * dmgMulti;
			if(finalDmg > 5) {
				finalDmg = 5;
			}
			
			// A blow that would kill the attacker is applied after a 0.25 second delay rather than
			// at once.
			if(attacker.health <= finalDmg) {
				attacker.DelayDamage(0.25f, finalDmg, parent);
			}
			else {
				attacker.Damage(this, finalDmg, parent);
			}
			// Clearing acting limits the parry to one deflection, so later hits in the same cast
			// are taken normally.
			acting = false;
			aura.GetComponent<Renderer>().enabled = false;
			
			soundPlayer.PlaySound(20);
			
			float multi = 1;
			if(dmgMulti == 2) {
				multi = 1.3f;
				soundPlayer.PlaySound(21);
				GameObject g2 = UnityEngine.Object.Instantiate(abilityPrefabs.inst.smokeTrail);
				g2.transform.parent = attacker.drawer.drawBody;
				g2.transform.localPosition = new Vector3(0, 3, 0.01f);
			}
			
			float dmgMulti2 = Mathf.Sqrt(dmg);
			if(dmgMulti2 > 5) {
				dmgMulti2 = 4;
			}
			
			manager.Pause(0.1f + 0.1f*(float)dmgMulti);
			
			// With multi at 1, any dmg of 1 or more hits the cap: dmg 1 gives 20 * 1 * 1 * 12 / 4
			// = 60, which is cut to 50.
			float vel = knockBackVelocity * multi * dmgMulti2 * 12 / 4;
			if(vel > 50) {
				vel = 50;
			}
			
			attacker.SetKnockBackVelocity((attacker.truePos - parent.truePos).normalized * vel);
			// Knock-up grows linearly with damage: dmg 3 without doubling gives 10 * 3 * 12 / 3 =
			// 120.
			attacker.SetKnockUpVelocity(knockUpVelocity * dmgMulti * dmg * 12 / 3);
			
			Vector2 fromAngle = (attacker.truePos - parent.truePos).normalized;
			
			GameObject g = null;
			
			int totalEx = 10 * dmgMulti;
			for(int i = 0; i < totalEx; i++) {
				g = UnityEngine.Object.Instantiate(abilityPrefabs.inst.parryEx);
				// Bursts sit 7 units above the attacker. Without doubling they are shifted 8 units
				// back along the line toward the parrying unit, and with doubling 6 units.
				g.transform.position = attacker.truePos + new Vector2(0, 7) + fromAngle * (dmgMulti * 2 - 10);
				g.transform.position = tools.RoundVector(g.transform.position, -50);
				g.transform.localScale = new Vector3(2 * dmgMulti, 2 * dmgMulti, 2 * dmgMulti);
				// Start frames count down across the burst: with 10 bursts, (10 - i) / 2 in
				// integer division runs from 5 for the first to 0 for the last.
				g.GetComponent<anim2D>().currentFrame = (totalEx - i) / (totalEx / 5);
			}
			
			g = UnityEngine.Object.Instantiate(abilityPrefabs.inst.parryHit);
			g.transform.position = (attacker.truePos + parent.truePos) / 2 + new Vector2(0, 7);
			g.transform.position = tools.RoundVector(g.transform.position, -50);
			if(dmgMulti == 2) {
				g = UnityEngine.Object.Instantiate(abilityPrefabs.inst.parrySweet);
				g.transform.position = (attacker.truePos + parent.truePos) / 2 + new Vector2(0, 7);
				g.transform.position = tools.RoundVector(g.transform.position, -50);
			}
			
			
			return unit.DamageReturn.deflected;
		}
		return unit.DamageReturn.damaged;
	}
}
