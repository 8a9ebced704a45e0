/*
 * Fires a burst of bullets in one fixed direction. Aiming or tracking sets direction, and
 * StartAbility shows a bow frame on a child sprite object and resets the shot count. ActUpdate
 * fires one bullet each time timer runs out until numToFire have gone, then waits one more
 * interval before ending. Reset needs parent and its drawer, because it creates and parents the
 * sprite object that the other methods use. AIEvaluateChild aims at the nearest enemy in range and
 * fills clickPos and direction as a click would.
 */
using UnityEngine;


[System.Serializable]
public class rapidBlast : ability {
    
    private bool pressing;
    public Vector2 direction = Vector2.one;
    private float timer = 1;
    private float fullTimer = 1;
    private float arrowVelocity = 600;
    private float arrowTimer = 5;
    private SpriteRenderer sr;
    private Vector2 origin = new Vector2(0, 6);
    private bool alreadyFired;
    private int numFired;
    private int numToFire = 5;
    private float timeBetweenFire = 0.35f;

    public rapidBlast() {
        code = 5;
        totalCooldown = 5;
        autoRadius = 64;
        name = "Rapidblast";
        description = "Unit fires a several slugs a short distance.";

        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;
        noMoveDuringCast = false;
    }

    /// <summary>
    /// Reset replaces the constructor's values. After it runs, the burst is 15 shots 0.15 s apart
    /// with cooldown 3.
    /// </summary>
    public override void Reset() {
    firesOver = true;
        alreadyFired = false;
    // The sprite object is created once and kept; later resets only reparent it, to drawBody when
    // that exists.
    if(sr == null) {
      sr =  spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
        sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
    }
    if(parent.drawer.drawBody != null) {
      sr.transform.parent = parent.drawer.drawBody;
    } else {
      sr.transform.parent = parent.transform;
    }
      
        sr.sprite = null; 
        code = 5;
        totalCooldown = 3;
        autoRadius = 64;
        damage = 1;
        // A zero fullTimer makes the first shot fire on the first ActUpdate, since timer goes
        // negative at once.
        fullTimer = 0;
        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;

        name = "Rapid Blast";
        description = "Unit fires a several slugs a short distance.";

        numToFire = 15;
        timeBetweenFire = 0.15f;
        
    }

    public override void AimUpdate() {
        SetWeaponSprite(null); 
        Vector2 targetLoc = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

            // While aiming, the bow frame follows the angle to the cursor.
            sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(targetLoc - parent.truePos), false); 

        SetReticle(0, 0, 0);
        if(Vector2.Distance(targetLoc, parent.truePos) > 0) {
            // The reticle sits range units toward the cursor, clipped by justObstMask. The cast
            // starts from origin, 6 units up.
            float thisDist =  range;
            if(reticle != null) {
              Vector2 target = parent.truePos + (targetLoc-parent.truePos).normalized * thisDist;
              RaycastHit2D rh = Physics2D.Linecast(parent.truePos + origin, target, abilityPrefabs.inst.justObstMask);
              if(rh.collider != null) {
                  target = rh.point;
              }
                reticle.transform.position = tools.RoundVector(target, -80);
            }
        
            // As in the other aims, setting and testing pressing on one frame makes a single click
            // off the GUI finish aiming.
            if(unit.mouseClick && !uiCam.overlapGUI) {
                pressing = true;
            }
            if(unit.mouseClick && !uiCam.overlapGUI && pressing) {
            direction = (targetLoc - parent.truePos).normalized;
                if(reticle != null) {
                    reticle.transform.position = new Vector3(-10000, 0, 0);
                }
              ResetWeaponSprite();
            FinishAiming();
        sr.sprite = null;
        pressing = false;
        } else if(unit.mouseClick) {
                pressing = false;
            }
        } else {
            if(reticle != null) {
                reticle.transform.position = new Vector3(-10000, 0, 0);
            }
        }

        // The sprite's local z is +1 when the cursor is above the unit and -1 otherwise, set
        // together with the facing flag.
        if(targetLoc.y > parent.truePos.y) {
            sr.transform.localPosition = new Vector3(0, -1, 1);
            parent.facingUp = true;
        } else {
            sr.transform.localPosition = new Vector3(0, -1, -1);
            parent.facingUp = false;
        }
    }

    public override void ActUpdate() {
            // Example after Reset: 15 shots 0.15 s apart, the first at once and the last near 2.1
            // s. The ability ends after one more 0.15 s wait.
            if(numFired < numToFire) {
                timer -= unit.fdt();
                if(timer < 0) {
                    Fire();
                    alreadyFired = true;
                    timer = timeBetweenFire;
                }
            } else {
                timer -= unit.fdt();
                if(timer < 0) {
                    sr.sprite = null;
                    parent.FinishActAbility();
              ResetWeaponSprite();
                }
            }
    }

    public override void StartAbility() {
        alreadyFired = false;
        numFired = 0;
        if(useAutoTrack && tracking != null) {
            unit tempTrack = tracking;
            tracking = tempTrack;
            if(tempTrack != null) {
                Vector2 target;
                // Both branches aim at the tracked unit's current position, with no lead.
                if(tempTrack.queuePoints > 2 && tempTrack.currentPoint < tempTrack.queuePoints) {
                    target = tempTrack.truePos;
                } else {
                    target = tempTrack.truePos;
                }
                direction = (target - parent.truePos).normalized;
            }
        } else {
            direction = (clickPos - parent.truePos).normalized;
        }


        SetWeaponSprite(null);  

            sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false); 

        timer = fullTimer;
        float offs = -1;
        // The sprite sits 6 up when its parent object carries a unit component, and 1 down
        // otherwise.
        if(sr.transform.parent.GetComponent<unit>() != null) {
            offs = 6;
        }
        if(direction.y > 0) {
            sr.transform.localPosition = new Vector3(0, offs, 1);
            parent.facingUp = true;
        } else {
            sr.transform.localPosition = new Vector3(0, offs, -1);
            parent.facingUp = false;
        }
    }

    void Fire() {
    alreadyFired = true;
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);

        // Create the arrow!
        GameObject thisArrow = GameObject.Instantiate(Resources.Load("blastBullet")) as GameObject;
        // numFired counts bullets for ActUpdate's stop check.
        numFired ++;

        // Each bullet starts at the unit's position and moves 600 units per second along
        // direction. It carries the team, damage and tracking target, collides within radius 3,
        // and is limited to range.
        thisArrow.GetComponent<arrow>().velocity = direction * arrowVelocity;
        thisArrow.GetComponent<arrow>().truePos = parent.truePos;
        thisArrow.GetComponent<arrow>().team = parent.team;
        thisArrow.GetComponent<arrow>().damage = damage;
        thisArrow.GetComponent<arrow>().parent = parent;
        thisArrow.GetComponent<arrow>().tracking = tracking;
        soundPlayer.PlayFromResources("sounds/gunshot");
        thisArrow.GetComponent<arrow>().radiusForCollision = 3;

        GameObject flash = GameObject.Instantiate(Resources.Load("blastFire")) as GameObject;
        // The muzzle flash sits 3 units along direction from the drawn body, or from the unit's
        // transform when there is no drawn body.
        flash.transform.position = (parent.drawer.drawBody != null ? parent.drawer.drawBody.position : parent.transform.position) + (Vector3)direction.normalized * 3;
        flash.transform.forward = direction;
        thisArrow.GetComponent<arrow>().OverrideStart();
        thisArrow.GetComponent<arrow>().rangeOut = range;
    }

      public override void AIEvaluateChild(int queuePoint) {
        // Figure out who to aim at.
        unit target = aiTools.FindClosestEnemy(parent, 500, false);
        if(target == null) {
            return;
        }
        // Aim at the nearest target
        if(target != null && Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < range) {
          // The line is tested from 6 units above the drag point with justObstMask, matching
          // AimUpdate's reticle cast.
          if(Physics2D.Linecast(parent.GetCurrentDragPoint() + origin, target.GetHome(), abilityPrefabs.inst.justObstMask).collider == null) {
            parent.aimingPower = this;
            direction = (target.GetHome() - parent.GetCurrentDragPoint()).normalized;
            // clickPos is set because StartAbility aims at it when not auto-tracking.
            clickPos = target.GetHome();
            parent.spendingLeft = 0;
            FinishAiming();
          }
        }
      }

    protected override void _SetStats(man m) {
        // range is 64 plus 64 per point of the parent's range stat, so a range stat of 2 gives
        // 192. The stat is read from GetParentMan() rather than from m.
        range = 64 + GetParentMan().range * 64;
    }
}
