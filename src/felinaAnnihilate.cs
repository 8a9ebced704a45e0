/*
 * A charged bow shot. While aiming, the bow sprite and a line reticle follow the mouse, and a
 * click records the unit direction. StartAbility takes that direction, or one from auto-tracking
 * with lead or from the AI, shows the bow and starts a wind-up. ActUpdate counts the wind-up down,
 * calls Fire to launch one arrow, then holds briefly before handing control back through
 * FinishActAbility. The bow renderer, direction and timer are shared across these calls. Reset
 * must run first, because it fetches the renderer and computes the wind-up length from the owner's
 * speed.
 */
using UnityEngine;
[System.Serializable]
public class felinaAnnihilate:ability{
    bool pressing;
    SpriteRenderer sr;
    bool alreadyFired;
    /// <summary>
    /// Arrow speed in units per second. Fire scales the unit direction by it, StartAbility divides
    /// by it to get the lead time, and AIEvaluateChild multiplies it to get the range.
    /// </summary>
    float arrowVelocity = 1600;
    float arrowTimer = 5;
    /// <summary>
    /// Offset from the owner's truePos, 6 units up, where arrows spawn and where the aim ray
    /// starts.
    /// </summary>
    Vector2 origin = new Vector2(0,6);
    public Vector2 direction = Vector2.one;
    float timer = 1;
    float fullTimer = 1;
    int damage = 15;
	public override void Reset(){
        alreadyFired = false;
        // The bow renderer is fetched once and then reused. Later resets only reparent it, to the
        // drawn body when one exists and otherwise to the unit itself.
        if(sr == null) {
            sr = spriteRef.GetSpriteObject("felinaAnnihilateSR").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0,8,0);
        }
        if(parent.drawer.drawBody != null) {
            sr.transform.parent = parent.drawer.drawBody;
        } else {
            sr.transform.parent = parent.transform;
        }
        sr.sprite = null;
        code = 17;
        totalCooldown = 3;
        autoRadius = 16*3;
        name = "Piercer";
        damage = 5;
        // The wind-up starts at 0.7 and shortens in proportion to the owner's speed.
        fullTimer = 0.7f-GetParentMan().speed * (0.013f/3f);
        description = "Unit fires an\narrow that\npierces enemies.";
        noMoveAfterCast = false;
        overrideNoMove = true;
    }
    
    public override void AimUpdate() {
        SetWeaponSprite(null);
        parent.mobStats.hasWeapon = false;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        // The bow sprite is chosen from the angle of the mouse relative to the owner, so it turns
        // to follow the cursor every aiming frame.
        sr.sprite = abilityPrefabs.inst.GetBow((mousePos - parent.truePos).TrueAngle(),false);
        sr.transform.localScale = Vector3.one * 4;
        SetReticle(0,0);

        if(Vector2.Distance(mousePos,parent.truePos) > 0) {
            float maxDist = 2000f;


            if(reticle != null) {
                // The reticle is placed 2000 units out along the aim line, or at the first
                // obstacle on justObstMask when the line hits one.
                Vector2 finalPos = parent.truePos + (mousePos - parent.truePos).normalized * maxDist;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos + origin, finalPos, abilityPrefabs.inst.justObstMask);
                if(hit.collider != null) {
                    finalPos = hit.point;
                }
                reticle.transform.position = (finalPos).RoundVector(-80);
            }

            // A click off the GUI sets pressing and then passes the next check in the same frame,
            // so one click commits the aim; a click over the GUI clears pressing instead.
            if(unit.mouseClick && !uiCam.overlapGUI) {
                pressing = true;
            }
            if(unit.mouseClick && !uiCam.overlapGUI&&pressing) {
                direction = (mousePos - parent.truePos).normalized;
                if(reticle != null) {
                    // Moving the reticle to x = -10000 puts it off screen instead of disabling it.
                    reticle.transform.position = new Vector3(-10000,0,0);
                }
                ResetWeaponSprite();
                FinishAiming();
                sr.sprite = null;
                pressing = false;
            } else {
                if(unit.mouseClick) {
                    pressing = false;
                }
            }
        } else {
            if(reticle != null) {
                reticle.transform.position = new Vector3(-10000,0,0);
            }
        }
        // The bow goes to z +1 or -1 depending on whether the cursor is above the owner, and
        // facingUp is set to match.
        if(mousePos.y > parent.truePos.y) {
            sr.transform.localPosition = new Vector3(0,6,1);
            parent.facingUp = true;
        } else {
            sr.transform.localPosition = new Vector3(0,6,-1);
            parent.facingUp = false;
        }
    }
    public override void ActUpdate() {
        // Two phases share timer. It first counts down the wind-up set in StartAbility; after Fire
        // it is reset to 0.5 seconds of hold, after which the ability ends and the normal weapon
        // returns.
        if(!alreadyFired) {
            timer -= unit.fdt();
            if(timer < 0) {
                Fire();
                alreadyFired = true;
                timer = 0.5f;
            }
        } else {
            timer -= unit.fdt();
            if(timer < 0) {
                sr.sprite = null;
                parent.FinishActAbility();
                ResetWeaponSprite();
                parent.mobStats.hasWeapon = true;
            }
        }
    }

    public override void StartAbility() {
        if(useAutoTrack && tracking != null) {
            unit u = tracking;
            if(u != null) {
                // Leads a moving target: its velocity is last frame's displacement divided by fdt,
                // multiplied by arrow flight time plus wind-up. Example: 2 units per frame at fdt
                // 1/60 is 120 units/s. At 320 units away the flight takes 0.2 s, so with a 0.57 s
                // wind-up the aim point is 92.4 units ahead.
                Vector2 finalPos = u.truePos + (u.truePos - u.prevPos) / unit.fdt() * ((u.truePos - parent.truePos).magnitude/arrowVelocity + fullTimer);
                direction =(finalPos - parent.truePos).normalized;
            }
        } else {
            direction =(clickPos - parent.truePos).normalized;
        }
        parent.moving = false;
        SetWeaponSprite(null);
        parent.mobStats.hasWeapon = false;
        sr.sprite = abilityPrefabs.inst.GetBow(direction.TrueAngle() , false);
        sr.transform.localScale = Vector3.one * 4;
        timer = fullTimer;
        float heightOffset = -1;
        // The bow's local height depends on where Reset parented it: 6 under the unit's own
        // transform, -1 under the drawn body.
        if(sr.transform.parent.GetComponent<unit>() != null) {
            heightOffset = 6;
        }
        if(direction.y > 0) {
            sr.transform.localPosition = new Vector3(0,heightOffset,1);
            parent.facingUp = true;
        } else {
            sr.transform.localPosition = new Vector3(0,heightOffset,-1);
            parent.facingUp = false;
        }
    }

    void Fire() {
        alreadyFired = true;
        sr.sprite = abilityPrefabs.inst.GetBow(direction.TrueAngle() , true);
        // Each shot spawns a new arrow, and all its fields are set before OverrideStart is called.
        GameObject obj = GameObject.Instantiate(abilityPrefabs.inst.marksmanArrow) as GameObject;
        obj.GetComponent<arrow>().velocity = direction * arrowVelocity;
        obj.GetComponent<arrow>().truePos = parent.truePos + origin;
        obj.GetComponent<arrow>().team = parent.team;
        obj.GetComponent<arrow>().damage = damage;
        obj.GetComponent<arrow>().parent = parent;
        obj.GetComponent<arrow>().OverrideStart();
        soundPlayer.PlaySound(29);
        soundPlayer.PlaySound(30);
    }
    public override void AIEvaluateChild(int queuePoint) {
        unit enemy = aiTools.FindClosestEnemy(parent,500);
        if(enemy != null) {
            // This range is 1600 × 5 = 8000 units, far more than the 500 passed to
            // FindClosestEnemy. The shot is committed only when no obstacle lies between the drag
            // point and the enemy's home.
            if(Vector2.Distance(parent.GetCurrentDragPoint(), enemy.GetHome()) < arrowVelocity * arrowTimer ) {
                if(Physics2D.Linecast(parent.GetCurrentDragPoint(),enemy.GetHome(),abilityPrefabs.inst.justObstMask).collider == null) {
                    parent.aimingPower = this;
                    direction = (enemy.GetHome() - parent.GetCurrentDragPoint()).normalized;
                    parent.spendingLeft = 0;
                    FinishAiming();
                }
            }
        }
    }
}
