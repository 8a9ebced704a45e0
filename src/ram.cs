/*
 * Performs a straight-line charge. Aiming or auto-tracking stores a unit direction in velocity,
 * and StartAbility faces the unit and sets up a short hop. ActUpdate plays the hop for hopLength
 * seconds, then accelerates along velocity while RayTest casts ahead each frame. The first
 * attackable unit that does not dodge, or the first obstacle, ends the charge with knock-back on
 * both sides. Otherwise the unit slows once timer runs out and stops at zero speed. _SetStats
 * derives range and chargeSpeed and also resets the timer and hit state for each use.
 */
using UnityEngine;

[System.Serializable]
public class ram : ability {
    private bool hitYet;
    private float chargeSpeed = 250f;
    private float acceleration = 1000f;
    public Vector2 velocity;
    private unit hit;
    /// <summary>
    /// Seconds of charging before deceleration begins. Because chargeSpeed is range / fullTimer, a
    /// charge at full speed covers range in this time.
    /// </summary>
    private float fullTimer = 0.35f;
    private float timer;
    private bool pressing;
    private float currentSpeed;
    private float noDamageTimer;
    private Vector2 swordOrigin = new Vector2(0, 6);
    private float drawBodyBaseHeight;
    private float drawBodyBaseVelocity = 90;
    private float drawBodyHeight;
    private float drawBodyVelocity;
    private float drawBodyAcceleration;
    private float hopLength = 0.3f;
    private float smokeTimer;
    private float stepTimer;
    public float hitVelocity;
    private bool b;

    public ram() {
        name = "Ram";
    }

    public override void Reset() {
        swordOrigin = new Vector2(0, 6);
        code = 21;
    }

    protected override void _SetStats(man m) {
        totalCooldown = 3;
        name = "Ram";
        hitYet = false;
        hit = null;
        // timer counts down from 0.65: the first 0.3 s is the hop and the remaining 0.35 s is the
        // charge. StartAbility does not reset it, so its start value comes from here.
        timer = fullTimer + hopLength;
        smokeTimer = 0;

        autoRadius = 48f;
        // For range 2 and speed 3 this gives 30 + 21 + 100 = 151, and chargeSpeed = 151 / 0.35 ≈
        // 431 units per second.
        range = m.range * 15 + m.speed * 7 + 100;
        rng_formulae = "%RNGx15 + %SPDx7+100";
        chargeSpeed = range / fullTimer;
        damage = 1 + m.strength/2;
        description = "Ram.";
    }

    public override void AimUpdate() {
        Vector2 targetLoc = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle(0, 0, 0);
        if(Vector2.Distance(targetLoc, parent.truePos) > 0) {
            // chargeSpeed * fullTimer equals range, so the reticle sits range units out from the
            // sword origin, clipped at the first obstacle.
            float thisDist = chargeSpeed * fullTimer;

            if(reticle != null) {
                Vector2 startPoint = parent.truePos + swordOrigin;
              Vector2 target = startPoint + (targetLoc-(parent.truePos + swordOrigin)).normalized * thisDist;
              RaycastHit2D rh = Physics2D.Linecast(parent.truePos + swordOrigin, target, abilityPrefabs.inst.obstMask);
              if(rh.collider != null) {
                  target = rh.point;
              }
                reticle.transform.position = tools.RoundVector(target, -80);
            }

            // pressing is set and tested on the same frame, so one click off the GUI finishes
            // aiming; a click over the GUI only clears it.
            if(unit.mouseClick && !uiCam.overlapGUI) {
                pressing = true;
            }
            if(unit.mouseClick && !uiCam.overlapGUI && pressing) {
              velocity = (targetLoc - parent.truePos).normalized;
                FinishAiming();
                pressing = false;
            } else if(unit.mouseClick) {
                pressing = false;
            }
        } else {
            if(reticle != null) {
                reticle.transform.position = new Vector3(-10000, 0, 0);
            }
        }
    }

    public override void StartAbility() {
        b = false;
        if(useAutoTrack && tracking != null) {
            unit tempTrack = tracking;
            if(tempTrack != null) {
                Vector2 target;
                // The lead time is distance over chargeSpeed: a target 200 units away with
                // chargeSpeed 400 is led by 0.5 s. With more than two queued points the lead
                // follows the heading to the current queue point; otherwise it follows the last
                // frame's displacement divided by the frame time.
                if(tempTrack.queuePoints > 2 && tempTrack.currentPoint < tempTrack.queuePoints) {
                    target = tempTrack.truePos + (tempTrack.queue[tempTrack.currentPoint].position - tempTrack.truePos).normalized * tempTrack.moveSpeed * ((tempTrack.truePos - parent.truePos).magnitude/chargeSpeed);
                } else {
                    target = tempTrack.truePos + (tempTrack.truePos - tempTrack.prevPos) / unit.fdt() * ((tempTrack.truePos - parent.truePos).magnitude/chargeSpeed);
                }
                velocity = (target - parent.truePos).normalized;
            }
        } else {
            velocity = (clickPos - parent.truePos).normalized;
        }
        if(velocity.y > 0) {
            parent.facingUp = true;
            parent.drawer.currentState = 1;
        } else {
            parent.facingUp = false;
            parent.drawer.currentState = 0;
        }
        if(velocity.x > 0) {
            parent.facingLeft = false;
        } else {
            parent.facingLeft = true;
        }
        parent.drawer.SetDisplacement();
        parent.drawer.animScale = 4;
        // These two lines give the final facing. With velocity.x exactly zero, facingLeft ends
        // false.
        parent.facingUp = velocity.y > 0;
        parent.facingLeft = velocity.x < 0;
        if(GetParentMan().currentWeapon != null) {
            SetSword();
        }
        drawBodyBaseHeight = parent.drawer.drawBody.localPosition.y;
        drawBodyHeight = drawBodyBaseHeight;
        drawBodyVelocity = drawBodyBaseVelocity;
        // With base velocity 90 and hopLength 0.3, the acceleration is -600. The body rises for
        // 0.15 s and is back at its base height at 0.3 s, when the charge begins.
        drawBodyAcceleration = -drawBodyVelocity * (2 / hopLength);

        // A moving unit starts the charge at its move speed rather than from rest.
        if(parent.moving) {
            currentSpeed = parent.moveSpeed;
        } else {
            currentSpeed = 0;
        }
    }

    void SetSword() {
    }

    public override void ActUpdate() {
        if(hitYet) {
            BounceUpdate();
        } else {
            timer -= unit.fdt();
            // Once timer drops below fullTimer the hop is over and the charge runs; before that,
            // only the body hop advances.
            if(timer < fullTimer) {
                if(!b) {
                  b = true;
                }
                drawBodyHeight = drawBodyBaseHeight;
                // Speed grows by 1000 per second only while timer is positive. From rest it gains
                // at most 350 over the 0.35 s charge, and it is capped at chargeSpeed.
                if(currentSpeed < chargeSpeed && timer > 0) {
                    currentSpeed += unit.fdt() * acceleration;
                }
                if(currentSpeed > chargeSpeed) {
                    currentSpeed = chargeSpeed;
                }
                if(currentSpeed > currentSpeed * 0.65f) {
                    parent.drawer.animScale = 2f;
                } else {
                    parent.drawer.animScale = 1f;
                }
                smokeTimer -= unit.fdt();
                // A smoke puff spawns every 0.05 s within 5 units, and a step sound plays every
                // 0.16 s below.
                if(smokeTimer < 0) {
                    GameObject smoke = GameObject.Instantiate(abilityPrefabs.inst.kickSmoke);
                    smoke.transform.position = tools.RoundVector(UnityEngine.Random.insideUnitCircle * 5 + parent.truePos, parent.truePos.y * 0.01f);
                smokeTimer = 0.05f;
                }
                stepTimer -= unit.fdt();
                if(stepTimer < 0) {
                    soundPlayer.PlaySound(16);
                    stepTimer = 0.16f;
                }
                // The cast runs before the move, so the unit stops short of whatever it would
                // reach this frame.
                if(RayTest(parent.truePos + new Vector2(0, 6))) {
                    Finish();
                } else {
                    parent.truePos += velocity * currentSpeed * unit.fdt();
                    if(timer <= 0) {
                        // After the charge time, speed falls by 1000 per second; from 431 units
                        // per second that takes about 0.43 s of further travel.
                        currentSpeed -= unit.fdt() * acceleration;
                        if(currentSpeed <= 0) {
                          Finish();
                        }
                    }
                }
            } else {
                drawBodyVelocity += drawBodyAcceleration * unit.fdt();
                drawBodyHeight += drawBodyVelocity * unit.fdt();
            }
            // The hop height is passed to the drawer each frame; during the charge it stays at the
            // base height.
            parent.drawer.drawBodyHeight = drawBodyHeight;
        }
    }

    /// <summary>
    /// Returns true when the charge must stop, either at an attackable unit that did not dodge or
    /// at an obstacle. It also counts down noDamageTimer.
    /// </summary>
    bool RayTest(Vector2 origin) {
        // After a dodge, unit collisions are ignored for half a second so the same unit is not
        // retested every frame; walls still stop the ram.
        if(noDamageTimer > 0) {
            noDamageTimer -= unit.fdt();
        }
        {
            // The cast reaches this frame's travel plus 5 units from the sword origin, for example
            // 431 / 60 + 5 ≈ 12.2 units at 60 frames per second.
            RaycastHit2D[] hits = Physics2D.RaycastAll(parent.truePos + swordOrigin, velocity.normalized, currentSpeed * unit.fdt() + 5, abilityPrefabs.inst.obstHitboxMask);
            Vector2 testPos = Vector2.one;
            if(hits.Length > 0) {
                for(int i = 0; i < hits.Length; i++) {
                    testPos = hits[i].point;
                    // See if ramming into a unit
                    unit thisUnit = null;
                    // Colliders with no parent transform have no unit and are handled as
                    // obstacles.
                    if(hits[i].collider.transform.parent != null) {
                        thisUnit = hits[i].collider.transform.parent.GetComponent<unit>();
                    }
                    // During the half-second window unit colliders are skipped, so the cast can
                    // still reach an obstacle behind them.
                    if(thisUnit != null && noDamageTimer > 0) {
                        continue;
                    }
                    if(thisUnit != null && parent.CanAttack(thisUnit)) {
                        soundPlayer.PlayFromResources("sounds/impact1");

                        unit.DamageReturn damageResult = thisUnit.Damage(this, damage, parent);
                        if(damageResult == unit.DamageReturn.normal) {
                            abilityPrefabs.SpawnHitEffect(1, thisUnit);
                        }
                        // Any result other than a dodge counts as a hit. The target is pushed away
                        // by 20 and by 90, since both expressions point the same way, and up by
                        // 130. The rammer bounces back 5 and up 20.
                        if(damageResult != unit.DamageReturn.dodged) {
                            hitYet = true;
                            hit = thisUnit;
                            drawBodyHeight = drawBodyBaseHeight;

                            if(thisUnit.status != null) {
                                thisUnit.AddKnockBackVelocity((hit.truePos - parent.truePos).normalized * 20f);
                            }

                            thisUnit.AddKnockBackVelocity(-(parent.truePos - hit.truePos).normalized * 90f);
                            thisUnit.AddKnockUpVelocity(130f);
                            parent.AddKnockBackVelocity((parent.truePos - hit.truePos).normalized * 5f);
                            parent.AddKnockUpVelocity(20f);

                        } else {
                            // A dodge returns false, so the charge carries on past the dodger.
                            noDamageTimer = 0.5f;
                            return false;
                        }

                        return true;
                    } else if(thisUnit == null) {
                        hitYet = true;
                        camScript.inst.StartRumble(1f, 0.2f, 30f);
                        HitObstacle(hits[i].collider.gameObject, damage);
                        parent.AddKnockBackVelocity((parent.truePos - testPos).normalized * 10f);
                        parent.AddKnockUpVelocity(30f);

                        drawBodyHeight = drawBodyBaseHeight;
                        return true;
                    }
                }
            }

            return false;
        }

    }

    public override void AIEvaluateChild(int queuePoint) {
        unit target;

        // For the re-query below: a target 200 units away with moveSpeed 50 and chargeSpeed 400
        // gives round(200 * 50 / 2000) = 5, so the queue point 6 past queuePoint is used.
        Vector2 targetPos = aiTools.TargetForAbility(parent, queuePoint, out target, 5);
        if(target == null) {
            return;
        }

        // Re-aims at the target's predicted queue point further ahead, the lookahead growing with
        // distance and target speed and shrinking with charge speed.
        targetPos = aiTools.TargetForAbility(parent, 1 + queuePoint + Mathf.RoundToInt((targetPos - parent.GetCurrentDragPoint()).magnitude * target.moveSpeed/(5 * chargeSpeed)), out target, 5);

        // Vector2.zero is treated as no target, and the point must lie within charge reach, which
        // equals range.
        if(targetPos != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(), targetPos) < chargeSpeed*fullTimer) {
          if(Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), targetPos, abilityPrefabs.inst.obstMask).collider == null) {
            Vector2 checkSize = new Vector2(8, 8);

            parent.aimingPower = this;
            velocity = (targetPos - parent.GetCurrentDragPoint()).normalized;
            parent.spendingLeft = 0;
            FinishAiming();
          }
        }
    }

    /// <summary>
    /// Ends the ability at once.
    /// </summary>
    void BounceUpdate() {
      Finish();
    }

    /// <summary>
    /// This is the shared exit for hits and stops. It restores the normal animation speed and
    /// displacement, ends the act, and resets the weapon sprite.
    /// </summary>
    private void Finish() {
        parent.drawer.animScale = 1;
        parent.FinishActAbility();
        parent.drawer.stopDisplacing = false;
        ResetWeaponSprite();
    }
}
