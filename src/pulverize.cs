/*
 * Carries out a leap attack. AimUpdate picks a landing point between minDist and maxDist from the
 * unit, cut short at the first obstacle, and stores it in targetPos. StartAbility launches the
 * unit toward that point with knock-up and knock-back velocity. ActUpdate then waits each frame
 * for the unit to touch down. Each landing damages and scatters attackable units within radius
 * and, while hitsLeft remains, starts a smaller follow-up hop. AIEvaluateChild fills targetPos
 * directly and finishes aiming for computer-controlled units.
 */
using UnityEngine;

[System.Serializable]
public class pulverize : ability {
    private bool hit;
	  public Vector2 targetPos;
    private GameObject aerialParticles;
    private float speed;
    private bool firstHop;
    /// <summary>
    /// Radius of the landing damage circle; the launch smoke spawns within 30% of it.
    /// </summary>
    private float radius = 8;
    /// <summary>
    /// Aim distance is clamped into the range minDist to maxDist: a cursor 200 units away aims 96
    /// units out, and one 4 units away aims 10 units out.
    /// </summary>
    private float minDist = 10;
    private float maxDist = 96;
    /// <summary>
    /// Upward launch speed; with the gravity set in StartAbility it fixes the time spent in the
    /// air.
    /// </summary>
    private float jumpVelocity = 150;
    private float knockUpV = 75;
    private float knockBackV = 17;
    private int numSmoke = 10;
    private int hitsLeft = 2;

    public pulverize() {
        code = 13;
        totalCooldown = 2;
        name = "Pulverize";
        description = "Unit leaps to \ntarget, crushing nearby enemies.";
    }

    public override void Reset() {
        hit = false;
        code = 13;
        totalCooldown = 2;
        name = "Pulverize";
        description = "Unit leaps to \ntarget, crushing nearby enemies.";

        damage = 4;
        autoRadius = 64;
        canUseAuto = false;
    }

    protected override void _SetStats(man m) {
        damage = 4;
    }

    protected override void _CancelAim() {
        reticle = abilityPrefabs.inst.leapReticle;
        if(reticle != null) {
            reticle.transform.position = new Vector3(-10000, 0, 0);
            reticle.GetComponent<radialReticle>().parent = null;
        }
    }

    public override void AimUpdate() {

        Vector2 targetLoc = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle(1, 0, 0);
        // At exactly zero distance there is no direction to normalize, so the reticle is hidden
        // instead.
        if(Vector2.Distance(targetLoc, parent.truePos) > 0) {
            float thisDist = Vector2.Distance(targetLoc, parent.truePos);
            if(thisDist > maxDist) {
                thisDist = maxDist;
            }
            if(thisDist < minDist) {
                thisDist = minDist;
            }
            if(reticle != null) {
                reticle.transform.position = tools.RoundVector(parent.truePos + (targetLoc-parent.truePos).normalized * thisDist, -80);
                reticle.GetComponent<radialReticle>().parent = parent;
            }
            if(reticle != null) {

                Vector2 myground = parent.truePos;
                Vector2 target = myground + (targetLoc-parent.truePos).normalized * thisDist;
              // The reticle stops at the first obstacle on the line, and targetPos set on click
              // below stops there too.
              RaycastHit2D rh = Physics2D.Linecast(parent.truePos, target, abilityPrefabs.inst.obstMask);
              if(rh.collider != null) {
                  target = rh.point;
              }
                reticle.transform.position = tools.RoundVector(target, -80);
                reticle.GetComponent<radialReticle>().parent = parent;
            }

            if(unit.mouseClick && !uiCam.overlapGUI) {
                // The click recomputes the same clamped, obstacle-clipped point the reticle shows,
                // so the jump heads where the reticle stood.
                targetPos = parent.truePos + (targetLoc - parent.truePos).normalized * thisDist;
                RaycastHit2D clickHit = Physics2D.Linecast(parent.truePos, targetPos, abilityPrefabs.inst.obstMask);
                if(clickHit.collider != null) {
                    targetPos = clickHit.point;
                }
                if(reticle != null) {
                    reticle.transform.position = new Vector3(-10000, 0, 0);
                  reticle.GetComponent<radialReticle>().parent = null;
                }
                FinishAiming();
            }
        } else {
            if(reticle != null) {
                reticle.transform.position = new Vector3(-10000, 0, 0);
            }
        }
    }

    public override void StartAbility() {
        firstHop = true;
        // This is set before the flight time is derived below, which reads it back.
        parent.status.knockUpGravity = 300;
        Debug.Log(targetPos);
        // Two landings per use; hitsLeft is decremented on each landing and the ability ends
        // once it reaches zero.
        hitsLeft = 2;

        float gravity = parent.status.knockUpGravity;
        // With gravity 300 and launch speed 150, accelTime = 300 / 300 = 1 s, the rise-and-fall
        // time. A target 96 units away then gives speed 96, or 62.4 after the 0.65 factor.
        float accelTime = jumpVelocity*2 / gravity;
        speed = Vector2.Distance(targetPos, parent.truePos) / accelTime;
        speed *= 0.65f;
        parent.AddKnockBackVelocity((targetPos - parent.truePos).normalized * speed);
        parent.AddKnockUpVelocity(jumpVelocity);

        // Create smokes
        for(int i = 0; i < numSmoke/2; i++) {
            GameObject thisObj = GameObject.Instantiate(abilityPrefabs.inst.kickSmoke);
            thisObj.transform.position = parent.truePos + UnityEngine.Random.insideUnitCircle * radius * 0.3f;
            float height = Random.Range(0f, 12f);
            thisObj.transform.position = thisObj.transform.position + new Vector3(0, height, 0.01f*thisObj.transform.position.y);
            thisObj.transform.parent = spriteRef.GetTransform();
        }

        soundPlayer.PlaySound(19);
    }

    public override void ActUpdate() {
        // The knocked-up flag clears on touchdown, so all landing work runs on the first frame the
        // unit is no longer airborne.
        if(!parent.status.knockedUp) {
            if(aerialParticles != null) {
                GameObject.Destroy(aerialParticles);
            }
            // Each hit box collider's parent transform carries the unit that is checked and
            // damaged.
            Collider2D[] cols = Physics2D.OverlapCircleAll(parent.truePos, radius, abilityPrefabs.inst.justHitBoxMask);
            bool stompedSmth = false;
            for(int i = 0; i < cols.Length; i++) {
                unit thisUnit = cols[i].transform.parent.GetComponent<unit>();
                if(thisUnit != null && parent.CanAttack(thisUnit)) {
                    int damage = this.damage;
                    // Only the first landing deals the full damage value; the follow-up hop's
                    // landing deals 1.
                    if(!firstHop) {
                        damage = 1;
                    }
                    thisUnit.Damage(this, damage, parent);
                    thisUnit.AddKnockBackVelocity((thisUnit.truePos - parent.truePos).normalized * knockBackV);
                    thisUnit.AddKnockUpVelocity( knockUpV );
                    if(!stompedSmth) {
                        stompedSmth = true;
                    }
                }
            }

            GameObject explo = GameObject.Instantiate(Resources.Load("pulverizeSplode"), parent.truePos, Quaternion.identity) as GameObject;
            camScript.inst.StartRumble(5f, 0.7f, 30f);
            soundPlayer.PlaySound(18);
            soundPlayer.PlayFromResources("sounds/cannonhit");
            // The remaining slide is halved before the follow-up push is added on top of it.
            parent.status.knockBackVelocity = parent.status.knockBackVelocity / 2;
            firstHop = false;
            hitsLeft--;
            if(hitsLeft > 0) {
              // After the first landing hitsLeft is 1, so shortened is 3. The follow-up hop gets a
              // third of the horizontal speed and 50 upward instead of 150.
              float shortened = 4-hitsLeft;
                parent.AddKnockBackVelocity((targetPos - parent.truePos).normalized * speed/shortened);
                parent.AddKnockUpVelocity(jumpVelocity/shortened);
            } else {
                parent.FinishActAbility();
            }
        }
    }

    public override void AIEvaluateChild(int queuePoint) {
        unit target = aiTools.FindClosestEnemy(parent, 500, false);

        // Aim at the nearest target
        if(target != null && Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < maxDist*0.9f) {
          if(Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), target.GetHome(), abilityPrefabs.inst.obstMask).collider == null) {
            Vector2 checkSize = new Vector2(8, 8);
            // A 16 by 16 box around the drag point must be free of obstacles, as well as the line
            // to the target.
            if(Physics2D.OverlapArea(parent.GetCurrentDragPoint()-checkSize, parent.GetCurrentDragPoint()+checkSize, abilityPrefabs.inst.obstMask) == null) {
              parent.aimingPower = this;
              // The target's home is used as is, without the minDist and maxDist clamp or the
              // obstacle clipping that AimUpdate applies.
              targetPos = target.GetHome();
              parent.spendingLeft = 0;
              FinishAiming();
            }
          }
        }
    }



}
