/*
 * Stationary cannon that a selected unit can operate. The player aims it with the mouse inside a
 * cone of angleRange either side of mainDirection, and a click queues the interaction on the
 * selected unit if it stands within range. When that unit acts, Use stores the direction and Fire
 * spawns a cannonball. UseUpdate steps the ball forward each frame with a raycast as long as that
 * frame's travel, and it explodes on the first obstacle or unit other than the cannon and its
 * user. VectorInSights, SuitableForAI and Claim let AI units pick a cannon once per turn, and
 * Detonate blows the cannon itself up.
 */
using UnityEngine;

[System.Serializable]
public class smallCannon : interactable {
    public cannonReticle reticle;
    Vector2 direction;
    /// <summary>
    /// Half-width of the aiming cone in radians: π/8, or 22.5 degrees.
    /// </summary>
    float angleRange = (Mathf.PI) / 8;

    /// <summary>
    /// Splash radius of a cannonball hit; units within half of it take full damage.
    /// </summary>
    float blastRadius = 32;
    public Vector2 mainDirection = default(Vector2);
    bool initial;
    public bool destructible = false;
    int damage = 20;
    /// <summary>
    /// Cannonball speed in units per second.
    /// </summary>
    float speed = 1500;
    float defaultAngle;
    float angMax;
    float angMin;

    GameObject cannonball;
    /// <summary>
    /// The cannonball's own position, kept apart from its transform, which only ever gets the
    /// rounded value.
    /// </summary>
    Vector2 ctruepos;
    bool fired;
    public override void DoStart() {
        // Picks one of eight direction sprites from mainDirection.
        int a = tools.TrueAngleInt(mainDirection, 8);
        Sprite[] allSprites = Resources.LoadAll<Sprite>("cannons");
        GetComponent<SpriteRenderer>().sprite = allSprites[a];
        // Create the reticle if non exists.
        if (reticle == null) {
            reticle = Instantiate<GameObject>(Resources.Load<GameObject>("cannonReticle")).GetComponent<cannonReticle>();
            reticle.parent = gameObject;
            reticle.gameObject.SetActive(false);
        }
        transform.position = tools.RoundVector(transform.position, transform.position.y * 0.01f);
    }
    /// <summary>
    /// Needs a clear line first, then compares angles with wrap-around: the difference is shifted
    /// by 2π whenever that brings it nearer zero. E.g. with mainDirection at 0.1 rad and the target
    /// at 6.2 rad, the difference 6.1 becomes 6.1 − 2π ≈ −0.18, which is inside ±0.39, so it
    /// returns true.
    /// </summary>
    public bool VectorInSights(Vector2 v) {
        if (!ClearLineCast(v)) {
            return false;
        }
        defaultAngle = tools.TrueAngle(mainDirection);
        float ang = tools.TrueAngle(v - (Vector2)transform.position);
        float dAng = ang - defaultAngle;

        if (Mathf.Abs(dAng) > Mathf.Abs(dAng + Mathf.PI * 2)) {
            dAng = dAng + Mathf.PI * 2;
        } else if (Mathf.Abs(dAng) > Mathf.Abs(dAng - Mathf.PI * 2)) {
            dAng = dAng - Mathf.PI * 2;
        }
        if (Mathf.Abs(dAng) < Mathf.Abs(angleRange) ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts a cannon only if it is unclaimed and can hit enemySpot. The unit must also be nearer
    /// the cannon than the enemy is, and closer to it than u.TotalSpending().
    /// </summary>
    public bool SuitableForAI(unit u, Vector2 enemySpot) {
        if (claimedByAIThisTurn) return false;
        if (!VectorInSights(enemySpot)) {
            return false;
        }
        Vector2 betweenEnemy = u.truePos - (Vector2)transform.position;
        if (betweenEnemy.magnitude < (u.truePos - enemySpot).magnitude) {
            if ((u.truePos - (Vector2)transform.position).magnitude < u.TotalSpending()) {
                return true;
            }
        }
        return false;
    }
    public void Claim() {
        claimedByAIThisTurn = true;
    }
    /// <summary>
    /// initial stops the click that started aiming from also firing, because DoUpdate clears it
    /// only at the end of the frame.
    /// </summary>
    public override void PlanUse(unit u) {
        initial = true;
        if (reticle == null) {
            reticle = Instantiate<GameObject>(Resources.Load<GameObject>("cannonReticle")).GetComponent<cannonReticle>();
            reticle.parent = gameObject;
            reticle.gameObject.SetActive(false);
        }
        aiming = true;
        reticle.gameObject.SetActive(true);
        defaultAngle = tools.TrueAngle(mainDirection);
        // The cone limits are wrapped back into the range 0 to 2π.
        angMax = defaultAngle + angleRange;
        if (angMax > Mathf.PI * 2) {
            angMax -= Mathf.PI * 2;
        }
        angMin = defaultAngle - angleRange;
        if (angMin < 0) {
            angMin = angMin + Mathf.PI * 2;
        }
    }
    public override void DoUpdate() {
        if (aiming) {
            // Aiming is dropped when nothing is selected, when the selected unit is aiming an
            // ability of its own, or when it is being dragged.
            if (player.inst.selected == null || player.inst.selected.aimingPower != null || player.inst.selected.dragging) {
                CancelAim();
                return;
            } else {
                reticle.gameObject.SetActive(true);
                Vector2 mouseDir = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
                float ang = tools.TrueAngle(mouseDir - (Vector2)transform.position);
                // The mouse angle becomes an offset in −π..π from the default angle, is clamped to
                // the cone, then is wrapped back to 0..2π. E.g. an offset of 0.6 rad is cut to
                // 0.39, so the shot leaves at the cone's edge.
                float dAng = ang - defaultAngle;
                if (dAng > Mathf.PI) {
                    dAng = dAng - Mathf.PI * 2;
                } else if (dAng < -Mathf.PI) {
                    dAng = dAng + Mathf.PI * 2;
                }
                if (dAng > angleRange) {
                    dAng = angleRange;
                } else if (dAng < -angleRange) {
                    dAng = -angleRange;
                }
                ang = defaultAngle + dAng;
                if (ang > Mathf.PI * 2) {
                    ang = ang - Mathf.PI * 2;
                } else if (ang < 0) {
                    ang = ang + Mathf.PI * 2;
                }
                Vector2 v = tools.AngleToVector(ang);
                Vector2 newDirection;
                newDirection = v.normalized;
                RaycastHit2D ray = AimCast(newDirection);

                // With no obstacle ahead, the reticle is placed 10000 units down the line.
                if (ray.collider != null) {
                    reticle.transform.position = tools.RoundVector(ray.point, 0);
                } else {
                    reticle.transform.position = (Vector2)transform.position + newDirection * 10000f;
                }
                // The interaction is queued only if the selected unit is within range of the
                // cannon, but any click ends aiming either way.
                if (FInput.GetMouseButtonDown(0) && !initial) {
                    player.PermitClick();
                    if (player.inst.selected != null) {
                        if ((player.inst.selected.truePos - (Vector2)transform.position).magnitude <= range) {
                            player.inst.selected.AddInteract(this, newDirection);
                        }
                    }
                    aiming = false;
                    reticle.gameObject.SetActive(false);
                }
            }
        } else {
            reticle.gameObject.SetActive(false);
        }


        initial = false;
        // Leaving the player's phase always hides the reticle and ends aiming.
        if (manager.GetCurrentState() != manager.GameState.Player) {
            reticle.gameObject.SetActive(false);
            aiming = false;
        }
    }
    public override void CancelAim() {
        player.PermitClick();
        aiming = false;
        reticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the nearest hit along the ray that is not one of the cannon's own child colliders,
    /// or an empty hit with a null collider when there is none.
    /// </summary>
    public RaycastHit2D AimCast(Vector2 mouseDir) {
        RaycastHit2D[] r = Physics2D.RaycastAll(transform.position, mouseDir, 10000, abilityPrefabs.inst.fullObstMask);
        foreach (RaycastHit2D ray in r) {
            if (ray.collider.transform.parent != transform) {
                return ray;
            }
        }
        return new RaycastHit2D();
    }
    /// <summary>
    /// Any obstacle on the line other than the cannon's own children counts as blocking.
    /// </summary>
    public bool ClearLineCast(Vector2 to) {
        RaycastHit2D[] r = Physics2D.LinecastAll(transform.position, to, abilityPrefabs.inst.justObstMask);
        foreach (RaycastHit2D ray in r) {
            if (ray.collider.transform.parent != transform) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Clears the AI claim and takes the acting unit as parent, so damage credit and
    /// FinishActAbility go to that unit.
    /// </summary>
    public override void Use(unit u, Vector2 d) {
        claimedByAIThisTurn = false;
        parent = u;
        direction = d;
        Fire();
    }
    public override void UseUpdate() {
        if (cannonball != null) {
            mob.mobActing = true;
            // Casting only as far as the ball will travel this frame lets a fast ball hit thin
            // colliders it would otherwise step past.
            RaycastHit2D[] visibleObjects = Physics2D.RaycastAll(ctruepos, direction, speed * unit.fdt(), abilityPrefabs.inst.fullObstHitMask);
            for (int t = 0; t < visibleObjects.Length; t++) { 
                RaycastHit2D ray = visibleObjects[t];
                if (ray.collider != null && ray.collider.transform.parent != transform) {
                    unit col = ray.collider.transform.parent.GetComponent<unit>();
                    // The firing unit is never hit, and the first other hit ends the search
                    // through the break below.
                    if (col == null || col != parent) {
                        // Reaching the map edge stops the ball's particles and ends the act
                        // without any damage.
                        if (ray.collider.tag == "edgeOfMap") {
                                cannonball.GetComponent<ParticleSystem>().Stop();
                                parent.FinishActAbility();
                        } else
                        if (col != null && col.behavior != null && col.behavior.dodgeCannons) {
                            col.behavior.CannonHit();
                        } else {
                            camScript.inst.StartRumble(7f, 0.3f, 30);
                            Debug.Log("1");
                            if (ray.collider.GetComponent<damageable>() != null) {
                                ray.collider.GetComponent<damageable>().CannonHit(this);
                            } else if (ray.collider.transform.parent.GetComponent<damageable>() != null) {
                                ray.collider.transform.parent.GetComponent<damageable>().CannonHit(this);
                            }
                            GameObject splode = Instantiate<GameObject>(Resources.Load<GameObject>("cannonSplode"), visibleObjects[t].point, Quaternion.identity);
                            soundPlayer.PlayFromResources("sounds/cannonhit", 1, 1);
                            splode.transform.localScale = Vector2.one * 2;
                            splode.transform.position = visibleObjects[t].point;
                            cannonball.transform.position = visibleObjects[t].point;

                            // Splash damage depends on distance from the impact: within 16 units a
                            // unit takes the full 20, otherwise RoundToInt(20 / 2) = 10. E.g. a
                            // unit 20 units away takes 10.
                            foreach (Collider2D c in Physics2D.OverlapCircleAll(visibleObjects[t].point, blastRadius, abilityPrefabs.inst.justHitBoxMask)) {
                                unit u = c.transform.parent.GetComponent<unit>();
                                if (u != null) {
                                    Vector2 dist = u.truePos - visibleObjects[t].point;
                                        if (dist.magnitude < blastRadius / 2) {
                                            u.Damage(this, damage, parent, default(Vector2), false, false);
                                        } else {
                                            u.Damage(this, Mathf.RoundToInt(damage / 2f), parent, default(Vector2), false, false);
                                        }
                                }
                            }
                            cannonball.GetComponent<ParticleSystem>().Stop();
                            parent.FinishActAbility();
                        }
                        break;
                    }
                }
            }
            // Position advances only after the check, so each frame's ray covers exactly the
            // segment about to be crossed.
            ctruepos += direction * unit.fdt() * speed;
            cannonball.transform.position = tools.RoundVector(ctruepos, 0.01f * ctruepos.y);
        }
    }
    /// <summary>
    /// A cannon already used this turn ends the act at once. Otherwise the ball starts one frame's
    /// travel ahead of the cannon, and a flash appears 18 units out along the firing direction.
    /// </summary>
    void Fire() {
        if (interactedThisTurn) {
            parent.FinishActAbility();
            return;
        }
        mob.mobActing = true;
        camScript.inst.StartRumble(1f, 0.1f, 30);
        interactedThisTurn = true;
        soundPlayer.PlayFromResources("sounds/cannonshot", 1, 1);
        fired = true;
        cannonball = Instantiate<GameObject>(Resources.Load<GameObject>("cannonballparticles"), transform.position, Quaternion.identity);
        ctruepos = transform.position + (Vector3)direction * unit.fdt() * speed;
        cannonball.transform.position = tools.RoundVector(ctruepos, 0.01f * ctruepos.y);
        
        GameObject s1 = Instantiate<GameObject>(Resources.Load<GameObject>("valkyrieSplode"), tools.RoundVector((Vector2)transform.position + (direction.normalized * 18), 0.01f * ctruepos.y), Quaternion.identity);
        s1.transform.localScale = Vector2.one * 1;
    }
    /// <summary>
    /// Destroys the cannon with three explosions scattered within 10 units and a 0.1 pause. The
    /// sound and camera shake depend on whether the camera is more than 250 units away.
    /// </summary>
    public void Detonate() {
        GameObject splode;
        for (int x = 0; x < 3; x++) {
            splode = Instantiate(Resources.Load("massiveSplode")) as GameObject;
            splode.transform.position = tools.RoundVector((Vector2)transform.position + (Vector2)(UnityEngine.Random.insideUnitCircle * 10f), 0.01f * transform.position.y);
        }
        float dist = ((Vector2)Camera.main.transform.position - (Vector2)transform.position).magnitude;
        manager.Pause(0.1f);
        if (dist > 250f) {
            soundPlayer.PlayFromResources("sounds/golemSplodeFar", 1, 1);
            camScript.inst.StartRumble(3f, 1f, 30);
        } else {
            soundPlayer.PlayFromResources("sounds/golemSplode", 1, 1);
            camScript.inst.StartRumble(8f, 1.5f, 30);
        }

        // Child particle systems are paused and detached so they outlive the Destroy at the end.
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
            ps.Pause();
            ps.transform.parent = null;
        }
        float blastRadius = 58;
        float forceMax = (6f);
        float jumpMax = 7f;
        float delay = 0.5f;
        int hitstop = 40;
        // Units inside the 58-unit radius that don't dodge cannons take delayed damage and are
        // knocked back along their offset times 6. Their knock-up is 7 × (64 − distance), e.g. 7 ×
        // (64 − 58) = 42 at the edge and 448 at the centre.
        foreach (Collider2D c in Physics2D.OverlapCircleAll(transform.position, blastRadius, abilityPrefabs.inst.justHitBoxMask)) {
            unit col = c.transform.parent.GetComponent<unit>();
            if (col != null) {
                if (col.behavior != null && col.behavior.dodgeCannons) {
                    col.behavior.CannonHit();
                } else {
                    col.DelayDamage(delay, hitstop, null, Vector2.zero, true);
                    col.AddKnockBackVelocity((col.truePos - (Vector2)transform.position) * forceMax);
                    col.AddKnockUpVelocity(jumpMax * (64 - ((Vector2)transform.position - col.truePos).magnitude));
                    GameObject a = Instantiate(Resources.Load("blockadeParticles")) as GameObject;
                    a.transform.parent = col.drawer.drawBody;
                    a.transform.localPosition = new Vector3(0, 0, 0.1f);
                    col.blockadeParticlesOnMe = a.GetComponent<ParticleSystem>();
                }
            }
        }
        Destroy(gameObject);
    }
}
