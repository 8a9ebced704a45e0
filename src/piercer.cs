/*
 * Implements a piercing bow shot. AimUpdate shows the bow and puts a reticle at the first obstacle
 * along the mouse direction, and a click fixes direction and ends aiming. StartAbility takes
 * direction from clickPos, or leads a tracked target when auto-tracking, and starts a wind-up.
 * ActUpdate fires one piercing arrow when the wind-up ends, waits 0.5 seconds and then finishes
 * the ability. AIEvaluateChild sets the aim itself, targeting the closest enemy in clear view.
 */
using System;
using UnityEngine;

[Serializable]
public class piercer : ability {
	private bool pressing = false;
	
	public piercer() {
		code = 17;
		name = "Piercer";
		description = "Unit fires an\narrow that\npierces enemies.";
	}
	
	override protected void _SetStats(man m) {
		totalCooldown = 3;
		numHits = -1;
		damage = 1 + m.strength;
		firesOver = true;
	}
	
	private float arrowVelocity = 1600;
	private float arrowTimer = 5;
	
	public Vector2 direction = Vector2.one;
	
	private float timer = 1;
	private float fullTimer = 1f;
	
	override public void Reset() {
		firesOver = true;
		alreadyFired = false;
		autoRadius = 48;
		// The wind-up shortens with speed: speed 30 gives 0.7 - 0.13 = 0.57 seconds.
		fullTimer = 0.7f - (float)GetParentMan().speed * 0.0043333333f;
		if(sr != null) {
			sr.sprite = null;
		}
	}
	
	private SpriteRenderer sr;
	private bool alreadyFired = false;
	
	private Vector2 origin = new Vector2(0, 6);
	
	override public void AimUpdate() {
		if(sr == null) {
			sr = spriteRef.GetSpriteObject("annihilateSR").GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
		}
		if(parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		}
		else {
			sr.transform.parent = parent.transform;
		}
		SetWeaponSprite(null);
		Vector2 mousePos = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mousePos - parent.truePos), false);
		SetReticle(0, 0, 0);
		
		if(Vector2.Distance(mousePos, parent.truePos) > 0) {
			float dist = 2000;
			if(reticle != null) {
				Vector2 pos = parent.truePos + (mousePos - parent.truePos).normalized * dist;
				// The reticle stops at the first collider on justObstMask within 2000 units, or
				// sits at the full distance when nothing is hit.
				RaycastHit2D hit = Physics2D.Linecast(parent.truePos + origin, pos, abilityPrefabs.inst.justObstMask);
				
				if(hit.collider != null) {
					pos = hit.point;
				}
				
				reticle.transform.position = tools.RoundVector(pos, -80);
			}
			
			// A click that is not over the GUI sets pressing and also passes the next test in the
			// same frame, so it ends aiming at once.
			if(unit.mouseClick && !uiCam.overlapGUI) {
				pressing = true;
			}
			
			if(unit.mouseClick && !uiCam.overlapGUI && pressing) {
				direction = (mousePos - parent.truePos).normalized;
				if(reticle != null) {
					reticle.transform.position = new Vector3(-10000, 0, 0);
				}
				ResetWeaponSprite();
				FinishAiming();
				sr.sprite = null;
				pressing = false;
			}
			else if(unit.mouseClick) {
				pressing = false;
			}
		}
		else {
			if(reticle != null) {
				reticle.transform.position = new Vector3(-10000, 0, 0);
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
	
	override public void ActUpdate() {
		if(!alreadyFired) {
			timer -= unit.fdt();
			// Two phases share timer: first the wind-up counted from fullTimer, then 0.5 seconds
			// after the shot before the ability ends.
			if(timer < 0) {
				Fire();
				alreadyFired = true;
				timer = 0.5f;
			}
		}
		else {
			timer -= unit.fdt();
			if(timer < 0) {
				sr.sprite = null;
				parent.FinishActAbility(false);
				ResetWeaponSprite();
			}
		}
	}

	override public void StartAbility() {
		// StartAbility can run before AimUpdate has created sr, as on the AI path, so it builds
		// one here.
		if(sr == null) {
			sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
		}
		if(useAutoTrack && tracking != null) {
			unit target = tracking;
			if(target != null) {
				Vector2 shootPos = target.truePos;
				// The target is led by its last-frame velocity over the arrow's flight time plus
				// the wind-up: a target 800 units away moving at 100 units per second, with
				// fullTimer 0.6, is aimed 100 * (0.5 + 0.6) = 110 units ahead.
				Vector2 velo = (target.truePos - target.prevPos) / unit.fdt();
				float dist = (target.truePos - parent.truePos).magnitude;
				shootPos += velo * (dist / arrowVelocity + fullTimer);
				this.direction = (shootPos - parent.truePos).normalized;
			}
		}
		else {
			this.direction = (clickPos - parent.truePos).normalized;
		}
		parent.moving = false;
		SetWeaponSprite(null);
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
		timer = fullTimer;
		
		float off = -1;
		if(sr != null && sr.transform.parent != null) {
			if(sr.transform.parent.GetComponent<unit>() != null) {
				off = 6;
			}
		}
		if(direction.y > 0) {
			sr.transform.localPosition = new Vector3(0, off, 1);
			parent.facingUp = true;
		}
		else {
			sr.transform.localPosition = new Vector3(0, off, -1);
			parent.facingUp = false;
		}
	}

	private void Fire() {
		alreadyFired = true;
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);
		GameObject g = UnityEngine.Object.Instantiate(abilityPrefabs.inst.marksmanArrow);
		g.GetComponent<arrow>().velocity = direction * arrowVelocity;
		g.GetComponent<arrow>().truePos = parent.truePos + origin;
		g.GetComponent<arrow>().team = parent.team;
		g.GetComponent<arrow>().damage = damage;
		g.GetComponent<arrow>().parent = parent;
		g.GetComponent<arrow>().pierceEnemies = true;
		
		g.GetComponent<arrow>().OverrideStart();
		
		soundPlayer.PlaySound(29); soundPlayer.PlaySound(30);
	}
	
	override public void AIEvaluateChild(int queuePoint) {
		unit u = aiTools.FindClosestEnemy(parent, 500);
		// The enemy must lie within arrowVelocity * arrowTimer = 8000 units of the current drag
		// point and be in clear view of it.
		if(u != null && Vector2.Distance(parent.GetCurrentDragPoint(), u.GetHome()) < arrowVelocity * arrowTimer) {
			if(Physics2D.Linecast(parent.GetCurrentDragPoint(), u.GetHome(), abilityPrefabs.inst.justObstMask).collider == null) {
				// aimingPower, direction and clickPos are set as a player's aim would set them
				// before FinishAiming is called.
				parent.aimingPower = this;
				direction = (u.GetHome() - parent.GetCurrentDragPoint()).normalized;
				clickPos = u.GetHome();
				parent.spendingLeft = 0;
				FinishAiming();
			}
		}
	}
}
