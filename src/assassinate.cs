/*
 * Dash attack. While aiming, a reticle shows the charge line of chargeSpeed times fullTimer, 100
 * units, cut short by obstacles, and one click commits the direction. StartAbility stealths the
 * unit, extends its stealth by two turns, and aims either at a tracked target's predicted position
 * or at the click point. ActUpdate accelerates the unit while the timer runs, then decelerates it.
 * A raycast each frame damages each enemy once per dash and stops the dash on hitting an obstacle.
 * The AI path aims the same dash at a projected target position.
 */
using System;
using UnityEngine;

[Serializable]
public class assassinate : ability {
    /// <summary>
    /// Acceleration phase length; with chargeSpeed 400 it gives the 100-unit range.
    /// </summary>
    private float fullTimer = 0.25f;
    private bool hitYet;
    private unit hit;
    private Vector2 swordOrigin = new Vector2(0, 6);
    
    private float chargeSpeed = 400f;
    public Vector2 velocity;
    private float timer;
    /// <summary>
    /// From rest, the dash reaches 400 after about 0.11 seconds.
    /// </summary>
    private float acceleration = 3500f;
    private bool pressing;
    private float currentSpeed;
    
    private float smokeTimer;
    private float stepTimer;
    private float hitVelocity;
    
    /// <summary>
    /// Set after a dodge to suppress damage for 0.5 seconds, counted down only while RayTest runs.
    /// </summary>
    private float noDamageTimer;

    private int numHit;
    /// <summary>
    /// Array of 100 slots, reallocated at each StartAbility; numHit counts the filled ones.
    /// </summary>
    private unit[] enemiesHit;


    public assassinate() {
        code = 4;
        totalCooldown = 5;

        name = "Assassinate";
        description = "Unit does massive \n damage in a line, \n then stealths.";
    }

    /// <summary>
    /// Restores per-cast state and recomputes range as 400 times 0.25, which is 100. unstealths
    /// false keeps the unit hidden while it strikes.
    /// </summary>
    public override void Reset() {
        swordOrigin = new Vector2(0, 6);
        code = 4;
        totalCooldown = 5;

        name = "Assassinate";
        hitYet = false;
        hit = null;
        timer = fullTimer;
        smokeTimer = 0f;
        autoRadius = 32f;
        noDamageTimer = 0f;
        
        range = chargeSpeed * fullTimer;
        


        description = "Unit does massive \n damage in a line, \n then stealths.";
        unstealths = false;
    }

    /// <summary>
    /// Damage equals the man's strength.
    /// </summary>
    protected override void _SetStats(man m) {
        damage = m.strength;
    }

    public override void AimUpdate() {
        Vector2 mousePoint = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        
        
        SetReticle();
        
        // determines direction
        if (Vector2.Distance(mousePoint, parent.truePos) > 0f) {
            float range = chargeSpeed * fullTimer;
            if (reticle != null) {
                // The reticle is measured from swordOrigin, the same point the dash's raycast
                // starts from.
                Vector2 targetPos = (parent.truePos + swordOrigin) + ((mousePoint - (parent.truePos + swordOrigin)).normalized * range);
                
                RaycastHit2D ray = Physics2D.Linecast(parent.truePos + swordOrigin, targetPos,
                    abilityPrefabs.inst.obstMask);
                if (ray.collider != null) {
                    targetPos = ray.point;
                }
                
                reticle.transform.position = tools.RoundVector(targetPos, -80f);
                
            }


            
            // A single click outside the GUI commits the direction in the same frame, and it also
            // hides the reticle.
            if (unit.mouseClick && ! uiCam.overlapGUI) {
                pressing = true;
            }
            
            if (unit.mouseClick && !uiCam.overlapGUI && pressing) {
                velocity = (mousePoint - (parent.truePos)).normalized;
                if (reticle != null) {
                    reticle.transform.position = new Vector3(-10000f, 0, 0);
                }

                FinishAiming();
                pressing = false;
            } else if (unit.mouseClick) {
                pressing = false;
            }

        } else {
            if (reticle != null) {
                reticle.transform.position = new Vector3(-10000f, 0, 0);
            }
        }
        
    }

    public override void StartAbility() {
        enemiesHit = new unit[100];
        numHit = 0;
        GameObject g = Instantiate(Resources.Load("sneakSmoke")) as GameObject;
        g.transform.position = parent.drawer.drawBody.position + new Vector3(0, 4f, 0);
        
        soundPlayer.PlayFromResources("sounds/sneak", 1f, 1f);
        parent.stealthed = true;
        
        timer = fullTimer;
        
        // Adds to the remaining stealth turns rather than replacing them.
        parent.turnsToUnstealth += 2;

        if (useAutoTrack && tracking != null) {
            unit t = tracking;
            if (t != null) {
                // The lead comes from the target's last-frame velocity times the dash travel time.
                // A target 200 away moving at 100 per second is led by 0.5 seconds, so the aim
                // point is 50 units ahead.
                Vector2 tPos = t.truePos + ((t.truePos - t.prevPos) / unit.fdt()) * ((t.truePos - parent.truePos).magnitude / chargeSpeed);
                velocity = (tPos - parent.truePos).normalized;
            }
        } else {
            velocity = (clickPos - (parent.truePos)).normalized;
        }
        
        soundPlayer.PlaySound(25);
        // The facing and walk animation follow the dash direction, and displacement is frozen for
        // the dash.
        if (velocity.y > 0f) {
            parent.facingUp = true;

            parent.drawer.currentState = (int)drawerAnim.animState.walkUp;
        } else {
            parent.facingUp = false;

            parent.drawer.currentState = (int)drawerAnim.animState.walkDown;
        }

        if (velocity.x > 0f) {
            parent.facingLeft = false;
        } else {
            parent.facingLeft = true;
        }

        parent.drawer.SetDisplacement();

        parent.drawer.stopDisplacing = true;

        parent.drawer.animScale = 4f;


        if (GetParentMan().currentWeapon != null) {
            SetSword();
        }

        // The dash starts from the current move speed when the unit is already moving, otherwise
        // from zero.
        if (parent.moving) {
            currentSpeed = parent.moveSpeed;
        } else {
            currentSpeed = 0f;
        }
    }

    private void SetSword() {
        parent.drawer.wep.transform.localScale = Vector3.one;
        parent.drawer.dontSetWeapon = true;
        Sprite useSprite;

        if (Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y)) {
            if (velocity.x > 0f) {
                useSprite = abilityPrefabs.inst.chargeWeapons[0];
            } else {
                useSprite = abilityPrefabs.inst.chargeWeapons[2];
            }
        } else if (velocity.y > 0f) {
            useSprite = abilityPrefabs.inst.chargeWeapons[1];
        } else {
            useSprite = abilityPrefabs.inst.chargeWeapons[3];
        }

        parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = useSprite;
    }

    public override void ActUpdate() {
        // hitYet is set only by obstacle contact in RayTest, so the dash ends on the frame after
        // it hits a wall.
        if (hitYet) {
            Finish();
            return;
        }
        
        timer -= unit.fdt();
        
        // Speed builds only while the timer runs and is clamped at chargeSpeed.
        if (currentSpeed < chargeSpeed && timer > 0f) {
            currentSpeed += unit.fdt() * acceleration;
        }

        if (currentSpeed > chargeSpeed) {
            currentSpeed = chargeSpeed;
        }
        
        
        // Above 65 percent of chargeSpeed (260), the walk animation plays at double scale.
        if (currentSpeed > (chargeSpeed * 0.65f)) {
            parent.drawer.animScale = 2f;
        } else {
            parent.drawer.animScale = 1f;    
        }
        
        smokeTimer -= unit.fdt();
        
        // Smoke spawns every 0.05 seconds and a step sound plays every 0.16 seconds.
        if (smokeTimer < 0f) {
            GameObject g = Instantiate(abilityPrefabs.inst.kickSmoke);
            g.transform.position = 
                tools.RoundVector((UnityEngine.Random.insideUnitCircle * 5f) + parent.truePos, parent.truePos.y * 0.01f);
            smokeTimer = 0.05f;
        }
        
        stepTimer -= unit.fdt();
        
        if (stepTimer < 0f) {
            soundPlayer.PlaySound(16);
            stepTimer = 0.16f;
        }
        
        
        RayTest(parent.truePos + new Vector2(0, 6));
        
        parent.truePos += velocity * currentSpeed * unit.fdt();
        
        // After the timer, speed drops at the same rate it built up, and the dash finishes at
        // zero.
        if (timer <= 0f) {
            currentSpeed -= unit.fdt() * acceleration;
            if (currentSpeed <= 0f) {
                Finish();
            }
        }
    }
    
    
    /// <summary>
    /// Casts ahead by this frame's travel plus 5, so a contact is found before the unit passes
    /// through it. Only the first collider that qualifies is acted on. Returns true after hitting a
    /// unit that did not dodge, or after hitting an obstacle.
    /// </summary>
    private bool RayTest(Vector2 origin) {
        bool noDamage = noDamageTimer > 0f;
        if (noDamage) {
            noDamageTimer -= unit.fdt();
        }
        
        RaycastHit2D[] hitList = Physics2D.RaycastAll((parent.truePos ) + (swordOrigin), velocity.normalized, (currentSpeed * unit.fdt()) + 5f, abilityPrefabs.inst.obstHitboxMask);
        
        if (hitList.Length > 0) {
            for (int i = 0; i < hitList.Length; i++) {
                // Colliders without a parent are skipped; a collider whose parent has no unit
                // counts as an obstacle.
                if (hitList[i].collider.transform.parent == null) continue;
                unit targetU = hitList[i].collider.transform.parent.GetComponent<unit>();
                
                bool alreadyHit = false;
                int j;
                for (j = 0; j < numHit; j++) {
                    if (enemiesHit[j] == targetU) {
                        alreadyHit = true;
                        break;
                    }
                }
                
                unit.DamageReturn targetRet;
                // Only attackable units not yet struck, outside the no-damage window, take damage.
                // They are recorded before the dodge check, so a unit that dodged is not retried
                // in the same dash.
                if (targetU != null && parent.CanAttack(targetU) && ! alreadyHit && !noDamage) {
                    targetRet = targetU.Damage(this, damage, parent);
                    enemiesHit[numHit] = targetU;
                    numHit += 1;
                    
                    if (targetRet == unit.DamageReturn.damaged) {
                        abilityPrefabs.SpawnHitEffect(abilityPrefabs.HitEffectType.slashHit, targetU);
                    }
                    
                    // A dodge opens the no-damage window, but the dash keeps going, because hit
                    // does not stop it.
                    if (targetRet != unit.DamageReturn.dodged) {
                        hit = targetU;
                    } else {
                        noDamageTimer = 0.5f;
                        return false;
                    }
                    
                    return true;
                }

                // An obstacle bounces the unit back 50 and up 70, and ends the dash.
                if (targetU == null) {
                    hitYet = true;
                    parent.AddKnockBackVelocity((-velocity).normalized * 50f);
                    parent.AddKnockUpVelocity(70);
                    return true;
                }
            }
                
        }

        return false;
    }

    /// <summary>
    /// The first lookup finds a target at this queue point. The second, described by the comment
    /// below, projects further along the queue: a point 200 away with a target moveSpeed of 50
    /// gives 200 times 50 over 2000, which is 5 extra queue steps.
    /// </summary>
    public override void AIEvaluateChild(int queuePoint) {
        // see where i'll be after doing this ability...
        unit firstTarget;
        Vector2 pos = aiTools.TargetForAbility(parent, queuePoint, out firstTarget, 5f, false);
        if (firstTarget == null) return;
        // The second lookup projects the target further along the queue, by how far it moves while
        // the dash covers the distance.
        pos = aiTools.TargetForAbility(parent, 1 + queuePoint +  Mathf.RoundToInt((pos - parent.GetCurrentDragPoint()).magnitude * firstTarget.moveSpeed/ (5f * chargeSpeed)), out firstTarget, 5f, false);
        
        // The dash is committed only for a target within 80 percent of its range (80 units) with
        // no obstacle on the line.
        if (pos != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(),pos ) < (chargeSpeed * fullTimer * 0.8f)) {
            if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), pos, abilityPrefabs.inst.obstMask).collider == null) {
                parent.aimingPower = this;

                velocity = (pos - parent.GetCurrentDragPoint()).normalized;
                
                // Clearing spendingLeft leaves no movement before the dash.
                parent.spendingLeft = 0;

                FinishAiming();
            }
        }
    }

    /// <summary>
    /// Restores the animation scale and displacement, ends the act phase, and puts back the normal
    /// weapon sprite.
    /// </summary>
    private void Finish() {
        parent.drawer.animScale = 1f;
        parent.FinishActAbility(false);
        parent.drawer.stopDisplacing = false;
        if (GetParentMan().currentWeapon != null) {
            parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = 
                spriteRef.GetWeapon(false, false, GetParentMan().currentWeapon.wepType);
        }
    }
}
