/*
 * Bow attack for a unit. While aiming, the bow sprite follows the mouse and a reticle marks where
 * the shot would end, cut short where an obstacle blocks the line, and a click stores clickPos and
 * ends aiming. StartAbility then turns the unit toward clickPos and loads the wind-up timer.
 * ActUpdate counts that timer down, calls Fire to spawn the arrow, holds the shot sprite for half
 * a second and finishes the unit's act. AI units skip aiming through AIEvaluateChild, which sets
 * clickPos on the nearest reachable enemy.
 */
using UnityEngine;

[System.Serializable]
public class shoot : ability {
    /// <summary>
    /// Set by a click outside the GUI in AimUpdate, and cleared once the shot is confirmed or on
    /// any other click.
    /// </summary>
    bool pressing = false;
    SpriteRenderer sr;
    /// <summary>
    /// Splits ActUpdate into the wind-up phase and the half-second hold after the arrow leaves.
    /// </summary>
    bool alreadyFired = false;

    float arrowVelocity = 600;
    float arrowTimer = 5f;
    /// <summary>
    /// Counts down first from fullTimer to the release, then from 0.5 to the end of the act.
    /// </summary>
    float timer = 1;
    float fullTimer = 1;
    /// <summary>
    /// Offset from the unit's true position, used both as the arrow's spawn point and as the start
    /// of the line-of-sight checks.
    /// </summary>
    Vector2 origin = new Vector2(0, 6);

    public shoot() {
        name = "Shoot";
        description = "Unit fires an \narrow in one\ndirection.";
    }

    protected override void _SetStats(man m) {
        numHits = 1;
        totalCooldown = 2;
        range = 98 + m.range * 20;
        // The 0.7 second wind-up shortens in proportion to speed, e.g. speed 30 gives 0.7 - 0.13 =
        // 0.57 seconds.
        fullTimer = 0.7f - (m.speed * (1.3f / 300));
        damage = 1 + (m.strength / 2);
        dmg_formulae = "%STR/2 + 1";
        // Each range point adds 20 units, e.g. range 2 gives 100 + 40 = 140.
        range = 100 + m.range * 20;
        rng_formulae = "%RNG*20 + 100";
        // e.g. range 2 gives 18 + 4 = 22.
        autoRadius = 18 + m.range * 2;
        adj_formulae = "%RNGx2+18";
        firesOver = true;
    }

    /// <summary>
    /// Builds the bow sprite object only once and keeps it across resets. Each reset reparents it
    /// to the draw body when there is one, else to the unit, and blanks its sprite so nothing shows
    /// until aiming starts.
    /// </summary>
    public override void Reset() {
        firesOver = true;
        alreadyFired = false;
        if (sr == null) {
            sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0,8,0);
        }
        if (parent.drawer.drawBody != null) {
            sr.transform.parent = parent.drawer.drawBody;
        } else {
            sr.transform.parent = parent.transform;
        }
        sr.sprite = null;
    }

    public override void AimUpdate() {
        SetWeaponSprite(null);
        Vector2 mouseDir = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        // The bow frame is picked from the angle from the unit to the mouse.
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mouseDir - parent.truePos), false);
        SetReticle(0, 0, 0);
        // Do adjust, chekc if they've clicked an enemy
        if (Vector2.Distance(mouseDir, parent.truePos) > 0) {
            float dist = range;
            if (reticle != null) {
                // The reticle sits a full range away along the mouse direction, pulled back to the
                // first obstacle hit by a line starting at the bow's origin.
                Vector2 checkPos = parent.truePos + (mouseDir - parent.truePos).normalized * dist;
                RaycastHit2D lc = Physics2D.Linecast(parent.truePos + origin, checkPos, abilityPrefabs.inst.justObstMask);
                if (lc.collider != null) {
                    checkPos = lc.point;
                }
                reticle.transform.position = tools.RoundVector(checkPos, -80);
            }
            if (unit.mouseClick && !uiCam.overlapGUI) {
                pressing = true;
            }
            // Confirms the shot: the mouse point becomes clickPos, the reticle is moved far off to
            // the side, and FinishAiming passes control on.
            if (unit.mouseClick && !uiCam.overlapGUI && pressing) {
                clickPos = mouseDir;
                if (reticle != null) {
                    reticle.transform.position = new Vector3(-10000f, 0, 0);
                }
                ResetWeaponSprite();
                FinishAiming();
                sr.sprite = null;
                pressing = false;
            } else if (unit.mouseClick) {
                pressing = false;
            }
        } else {
            // A mouse exactly on the unit gives no direction, so the reticle is moved away
            // instead.
            if (reticle != null) {
                reticle.transform.position = new Vector3(-10000f, 0, 0);
            }
        }
        // Facing follows whether the mouse is above the unit, and the bow's local z flips between
        // +1 and -1 with it.
        if (mouseDir.y > parent.truePos.y) {
            sr.transform.localPosition = new Vector3(0, -1, 1f);
            parent.facingUp = true;
        } else {
            sr.transform.localPosition = new Vector3(0, -1, -1f);
            parent.facingUp = false;
        }
    }

    /// <summary>
    /// Needs StartAbility to have loaded timer with fullTimer first. E.g. with fullTimer 0.57 the
    /// arrow leaves after 0.57 seconds and the act ends 0.5 seconds after that.
    /// </summary>
    public override void ActUpdate() {
        if (!alreadyFired) {
            timer -= unit.fdt();
            if (timer<0) {
                Fire();
                alreadyFired = true;
                timer = 0.5f;
            }
        } else {
            timer -= unit.fdt();
            if (timer < 0) {
                sr.sprite = null;
                parent.FinishActAbility();
                ResetWeaponSprite();
            }
        }
    }

    public override void StartAbility() {
        alreadyFired = false;
        // With auto-tracking on, the tracked unit's current position replaces the clicked point as
        // the target.
        if (useAutoTrack && tracking != null) {
            unit newtracking = tracking;
            tracking = newtracking;
            Vector2 v = newtracking != null
            ? (newtracking.queuePoints > 2 && newtracking.currentPoint < newtracking.queuePoints
            ? newtracking.truePos
            : newtracking.truePos)
            : Vector2.zero;

            clickPos = v;
        }
        parent.moving = false;
        SetWeaponSprite(null);
        Vector2 mouseDir = (clickPos) - parent.Pos();
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mouseDir), false);
        timer = fullTimer;
        // Height is 6 when the sprite hangs directly under the unit, and -1 when it hangs under
        // the draw body.
        float height = -1;
        if (sr.transform.parent.GetComponent<unit>() != null) {
            height = 6;
        }
        if (mouseDir.y > 0) {
            sr.transform.localPosition = new Vector3(0, height, 1f);
            parent.facingUp = true;
        } else {
            sr.transform.localPosition = new Vector3(0, height, -1f);
            parent.facingUp = false;
        }
    }

    /// <summary>
    /// Shoots along clickPos minus the unit's position at a fixed speed of 600, so the distance to
    /// the target sets only the direction. The arrow carries the unit's team, damage and tracked
    /// unit, and is given rangeOut = range.
    /// </summary>
    void Fire() {
        alreadyFired = true;
        Vector2 mouseDir = clickPos - parent.Pos();
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mouseDir), true);
        GameObject arrowObj = Instantiate(Resources.Load("arrow")) as GameObject;
        mouseDir = mouseDir.normalized;
        arrowObj.GetComponent<arrow>().velocity = mouseDir * arrowVelocity;
        arrowObj.GetComponent<arrow>().truePos = parent.truePos + origin;
        arrowObj.GetComponent<arrow>().team = parent.team;
        arrowObj.GetComponent<arrow>().damage = damage;
        arrowObj.GetComponent<arrow>().parent = parent;
        arrowObj.GetComponent<arrow>().tracking = tracking;
        soundPlayer.PlayFromResources("sounds/bowFire", 1, 1);
        arrowObj.GetComponent<arrow>().OverrideStart();
        arrowObj.GetComponent<arrow>().rangeOut = range;
    }

    /// <summary>
    /// Aims at the nearest enemy within 500 only if its home is inside range of the unit's current
    /// drag point and a line from there, raised by origin, meets no obstacle. spendingLeft is
    /// zeroed before FinishAiming.
    /// </summary>
    public override void AIEvaluateChild(int queuePoint) {
        unit closest = aiTools.FindClosestEnemy(parent, 500, false);
        if (closest == null) return;
        if (closest != null && Vector2.Distance(parent.GetCurrentDragPoint(), closest.GetHome()) < range) {
            if (Physics2D.Linecast(parent.GetCurrentDragPoint() + origin, closest.GetHome(), abilityPrefabs.inst.justObstMask).collider == null) {
                parent.aimingPower = this;
                clickPos = closest.GetHome();
                parent.spendingLeft = 0;
                FinishAiming();
            }
        }
    }
}
