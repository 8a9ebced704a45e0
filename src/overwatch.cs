/*
 * Implements an overwatch bow ability. While aiming, two dot reticles mark the edges of a cone
 * that is angle degrees wide around the mouse direction, and a click stores clickPos and ends
 * aiming. ActUpdate counts down repeatTimer. Each time it runs out, FindEnemyInSights picks the
 * nearest attackable unit inside the cone with clear line of sight, and FireAt shoots it and
 * rearms the timer. The ability ends itself once endTimer, set from the manager's turnTimer,
 * reaches zero.
 */
using System;
using UnityEngine;

[Serializable]
public class overwatch : shoot {
	public float angle = 25;
	
	private float maxDist = 200;
	private float minDist = 50;
	
	private Transform reticle1, reticle2;
	private float arrowVelocity = 600;
	
	private float repeatTimer = 0.25f;
	private float fullTimer = 0.6f;
	
	public overwatch() {
		name = "Overwatch";
		code = 11;
		totalCooldown = 3;
		description = "Unit fires on any\nenemies within\nthe designated\ncone.";
	}
	
	private Vector2 origin = new Vector2(0, 6);
	
	private int damage = 3;
	
	override public void Reset() {
		firesOver = true;
		name = "Overwatch";
		code = 11;
		totalCooldown = 3;
		if(sr == null) {
			sr = spriteRef.GetSpriteObject("overwatchSR").GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
			sr.transform.parent = parent.transform;
		}
		sr.sprite = null; 
		// Shots repeat faster with speed: speed 20 gives 0.9 - 0.15 = 0.75 seconds. Damage gains
		// one per 20 strength: strength 40 gives 3 + 2 = 5.
		fullTimer = 0.9f - GetParentMan().speed * 0.0075f;
		damage = 3 + Mathf.RoundToInt(GetParentMan().strength / 20f);
		canUseAuto = false;
		canUseManual = false;
	}
	override public void AimUpdate() {
		SetWeaponSprite(null);
		Vector2 mousePos = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		
		if(reticle1 == null) {
			reticle1 = UnityEngine.Object.Instantiate(abilityPrefabs.inst.reticleDotsOnly).transform;
		}
		if(reticle2 == null) {
			reticle2 = UnityEngine.Object.Instantiate(abilityPrefabs.inst.reticleDotsOnly).transform;
		}
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mousePos - parent.truePos), false);
		if(Vector2.Distance(mousePos, parent.truePos) > 0) {
			float dist = range;
			if(reticle1 != null && reticle2 != null) {
				Vector2 pos = (mousePos - parent.truePos).normalized * dist;
				// Each reticle sits range units out along the mouse direction, rotated by minus or
				// plus half the cone angle, so the pair marks the cone's two edges.
				reticle1.position = parent.truePos + pos.Rotate(-angle / 2);
				reticle1.GetComponent<abilityReticle>().parent = parent;
				reticle2.position = parent.truePos + pos.Rotate(angle / 2);
				reticle2.GetComponent<abilityReticle>().parent = parent;
			}
			if(unit.mouseClick && !uiCam.overlapGUI) {
				clickPos = mousePos;
				if(reticle1 != null) {
					// Parking a reticle far off screen and clearing its parent hides it, and later
					// aims reuse the same object.
					reticle1.position = new Vector3(-10000, 0, 0);
					reticle1.GetComponent<abilityReticle>().parent = null;
				}
				if(reticle2 != null) {
					reticle2.position = new Vector3(-10000, 0, 0);
					reticle2.GetComponent<abilityReticle>().parent = null;
				}
				ResetWeaponSprite();
				FinishAiming();
				sr.sprite = null;
			}
		}
		else {
			if(reticle1 != null) {
				reticle1.position = new Vector3(-10000, 0, 0);
				reticle1.GetComponent<abilityReticle>().parent = null;
			}
			if(reticle2 != null) {
				reticle2.position = new Vector3(-10000, 0, 0);
				reticle2.GetComponent<abilityReticle>().parent = null;
			}
		}
		
		if(mousePos.y > parent.truePos.y) {
			sr.transform.localPosition = new Vector3(0, 6, 1);
			parent.facingUp = true;
		}
		else {
			sr.transform.localPosition = new Vector3(0, 6, -1);
			parent.facingUp = false;
		}
	}
	
	protected override void _CancelAim() {
		if(reticle1 != null) {
			reticle1.position = new Vector3(-10000, 0, 0);
			reticle1.GetComponent<abilityReticle>().parent=null;
		}
		if(reticle2 != null) {
			reticle2.position = new Vector3(-10000, 0, 0);
			reticle2.GetComponent<abilityReticle>().parent=null;
		}
	}
	
	private float endTimer = 0;
	
	override public void StartAbility() {
		// The ability lasts for the rest of the turn: with turnTimer at 1.5 it runs for 3.5
		// seconds.
		endTimer = 5 - manager.inst.turnTimer;
		parent.moving = false;
		SetWeaponSprite(null);
		Vector2 direction = clickPos - parent.Pos();
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
		repeatTimer = 0.5f;
		
		float off = -1;
		if(sr.transform.parent.GetComponent<unit>() != null) {
			off = 6;
		}
		
		if(direction.y > 0) {
			sr.transform.localPosition = new Vector3(0, off, 1);
			parent.facingUp = true;
		}
		else {
			sr.transform.localPosition = new Vector3(0, off, -1);
			parent.facingUp = false;
		}
		repeatTimer = fullTimer;
	}
	
	private SpriteRenderer sr;
	
	override public void ActUpdate() {
		endTimer -= unit.fdt();
		Vector2 direction = clickPos - parent.Pos();
		
		// The rest of this update still runs after FinishActAbility, so a shot can still fire on
		// the final frame.
		if(endTimer <= 0) {
			parent.FinishActAbility(false);
		}
		
		// While repeatTimer is at least fullTimer / 2, which is the first half of each interval
		// after a shot, the bow shows its second sprite state.
		if(repeatTimer < fullTimer / 2) {
			sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
		}
		else {
			sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);
		}
		repeatTimer -= unit.fdt();
		// With no target, repeatTimer stays at or below zero, so the search repeats every frame
		// until an enemy enters the cone.
		if(repeatTimer <= 0) {
			unit u = FindEnemyInSights();
			if(u != null) {
				FireAt(u.truePos);
				ignoreForContinue = false;
			}
			else {
				ignoreForContinue = true;
			}
		}
	}
	
	public void FireAt(Vector2 v) {
		repeatTimer = fullTimer;
		Vector2 direction = clickPos - parent.Pos();
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);
		GameObject g = UnityEngine.Object.Instantiate(abilityPrefabs.inst.arrow);
		g.GetComponent<arrow>().OverrideStart();
		// The arrow starts at origin, 6 units above the unit, and flies at 600 units per second
		// toward where the target stood when the shot was fired.
		g.GetComponent<arrow>().velocity = (v - (parent.truePos + origin)).normalized * arrowVelocity;
		g.GetComponent<arrow>().truePos = parent.truePos + origin;
		g.GetComponent<arrow>().team = parent.team;
		g.GetComponent<arrow>().damage = damage;
		g.GetComponent<arrow>().parent = parent;
		soundPlayer.PlaySound(22); soundPlayer.PlaySound(23);
	}
	
	public unit FindEnemyInSights() {
		unit ret = null;
		float dist = 1000000;
		Vector2 direction = clickPos - parent.Pos();
		for(int i = 0; i < manager.numUnits; i++) {
			unit u = manager.allUnits[i];
			if(u != null) {
				if(u.gameObject.activeSelf) {
					if(parent.CanAttack(u)) {
						// A unit is tested only if it is closer than the best match so far, so the
						// loop keeps the nearest qualifying enemy, or null if none qualifies.
						if(ret == null || dist > (u.truePos - parent.truePos).magnitude) {
							float usAngle = tools.TrueAngle(direction);
							float theyAngle = tools.TrueAngle(u.truePos - parent.truePos);
							// Wrapping the angle difference into the range minus pi to pi handles
							// the seam at zero: usAngle 0.1 and theyAngle 6.2 give 0.183 rad,
							// which is inside the 0.218 rad half-width of a 25 degree cone.
							if(Mathf.Abs(Mathf.Repeat(usAngle - theyAngle + Mathf.PI, 2 * Mathf.PI) - Mathf.PI) < angle * Mathf.PI / 180 / 2) {
								if(Physics2D.Linecast(parent.truePos + origin, u.truePos, abilityPrefabs.inst.obstMask).collider == null) {
									ret = u;
									dist = (u.truePos - parent.truePos).magnitude;
								}
							}
						}
					}
				}
			}
		}
		return ret;
	}
}
