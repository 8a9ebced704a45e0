/*
 * Thrown smoke flask. While aiming, a circular reticle follows the mouse up to maxDist from the
 * unit, stopped by obstacles, and a click stores its position as targetPos. StartAbility launches
 * a vial on an arc timed to land there, and ActUpdate moves it under the unit's knock-up gravity.
 * On landing it spawns the smoke object and smokes and stuns every unit in radius. AI use comes
 * through AIEvaluateChild for throws and AIDesiredPosition for positioning.
 */
using UnityEngine;

[System.Serializable]
public class smokescreen : ability {
    float radius = 32f;
    bool hit = false;
    public Vector2 targetPos = default(Vector2);
    float maxDist = 128;
    float minDist = 0;
    float jumpVelocity = 100;
    Vector2 vialVelocity;
    float vialY;
    float vialYVelocity;
    SpriteRenderer vial;
    SpriteRenderer vialShadow;
    Vector2 vialPos;
    float knockUpV = 35;
    float knockBackV = 25;
    int numSmoke = 10;
    int healAmount = 12;
    int initialDamage = 2;
    int damageOverTime = 2;
    unit wantToHeal;

    public smokescreen() {
        code = 13;
        totalCooldown = 2;
        radius = 24;
        name = "Smokescreen";
        description = "Unit throws a\nflask of powder\nto a location,\nconcealing all units\nwithin a circle.";
    }

    protected override void _SetStats(man m) {
        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;
    }
    
	/// <summary>
	/// Restores the ability's fixed settings; healAmount becomes 5 here instead of the field's
	/// initial 12.
	/// </summary>
	public override void Reset () {
        firesOver = true;
        hit = false;
        code = 13;
        totalCooldown = 2;
        radius = 24;
        name = "Smokescreen";
        description = "Unit throws a\nflask of powder\nto a location,\nconcealing all units\nwithin a circle.";
        healAmount = 5;
        autoRadius = 64;
        canUseAuto = false;
        isHeal = true;
    }
    /// <summary>
    /// Hides the reticle, detaches it from the unit and restores its radius.
    /// </summary>
    protected override void _CancelAim() {
        if (reticle != null) {
            reticle.gameObject.SetActive(false);
            reticle.transform.position = new Vector3(-10000f, 0, 0);
            reticle.GetComponent<radialReticle>().parent = null;
            reticle.GetComponent<radialReticle>().radius = radius;
        }
    }
    public override void AimUpdate() {
        if (reticle != null) {
            reticle.gameObject.SetActive(true);
        }
        Vector2 mouseDir = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        SetReticle(1, radius, 0);
        // Do adjust, chekc if they've clicked an enemy
        if (Vector2.Distance(mouseDir, parent.truePos) > 0) {
            // Throw distance is clamped between minDist and maxDist, e.g. a mouse 200 units away
            // puts the reticle at 128.
            float dist = Vector2.Distance(mouseDir, parent.truePos);
            if (dist > maxDist) dist = maxDist;
            if (dist < minDist) dist = minDist;
            if (reticle != null) {
                reticle.transform.position = tools.RoundVector(parent.truePos + (mouseDir - parent.truePos).normalized * dist, -80);
                reticle.GetComponent<radialReticle>().parent = parent;
                reticle.GetComponent<radialReticle>().radius = radius;
            }
            if (reticle != null) {
                // The clamped point is then pulled back to any obstacle between the unit and it.
                Vector2 checkPos = parent.truePos + (mouseDir - parent.truePos).normalized * dist;
                RaycastHit2D lc = Physics2D.Linecast(parent.truePos, checkPos, abilityPrefabs.inst.justObstMask);
                if (lc.collider != null) {
                    checkPos = lc.point;
                }
                reticle.transform.position = tools.RoundVector(checkPos, -80);
                reticle.GetComponent<radialReticle>().parent = parent;
            }
            if (unit.mouseClick && !uiCam.overlapGUI) {
                // targetPos comes from the reticle, so it is the clamped, obstacle-clipped point
                // rather than the raw mouse position.
                targetPos = reticle.transform.position;
                if (reticle != null) {
                    reticle.transform.position = new Vector3(-10000f, 0, 0);
                    reticle.GetComponent<radialReticle>().parent = null;
                }
                FinishAiming();
            }
        } else {
            if (reticle != null) {
                reticle.transform.position = new Vector3(-10000f, 0, 0);
            }
        }
    }

    public override void StartAbility() {
        // Flight time is how long gravity takes to turn the upward 100 into −100, which brings the
        // vial back to launch height. Horizontal speed is the distance over that time. E.g. with
        // gravity 400 the flight takes 0.5 s, so a 64-unit throw moves at 128 units/s.
        float gravity = (parent.status.knockUpGravity);
        float halfJumpTime = (jumpVelocity * 2) / gravity;
        float distance = Vector2.Distance(targetPos, parent.truePos);
        float firstV = distance / (halfJumpTime);
        vial = (Instantiate(Resources.Load("vialObj")) as GameObject).GetComponent<SpriteRenderer>();
        vialShadow = vial.transform.Find("vialShadow").GetComponent<SpriteRenderer>();
        vialVelocity = (targetPos - parent.truePos).normalized * firstV;
        vialYVelocity = jumpVelocity;
        vialPos = parent.truePos;
        // The vial starts at height 7 but lands only at height 1 or below, so it falls slightly
        // past launch height first.
        vialY = 7;
        soundPlayer.PlaySound(19);
    }
    public override void ActUpdate() {
        vialPos += vialVelocity * unit.fdt();

        vialYVelocity -= parent.status.knockUpGravity *unit.fdt();
        vialY += vialYVelocity * unit.fdt();

        vial.transform.position = tools.RoundVector(vialPos + new Vector2(0, vialY), 0.01f * vialPos.y);
        vialShadow.transform.position = tools.RoundVector(vialPos, 0.01f * vialPos.y);
        // Landing affects every unit whose hitbox lies in radius, with no team check: each is
        // marked as in smoke and takes a 0-damage hit that carries a stun.
        if (vialY <= 1f) {
            GameObject nade = Instantiate(Resources.Load("smokescreen")) as GameObject;
            nade.GetComponent<smokecircle>().parent = parent;
            nade.transform.position = vialPos;
            Collider2D[] hits = Physics2D.OverlapCircleAll(vialPos, radius, abilityPrefabs.inst.justHitBoxMask);
            bool app = false;
            for (int x = 0; x < hits.Length; x++) {
                unit un = hits[x].transform.parent.GetComponent<unit>();
                if (un != null) {
                    un.InSmoke();
                    un.Damage(this, 0, HitActions.MakeStun(1), parent, default(Vector2), false, false);
                }
            }
            vial.GetComponent<anim2D>().Die();
            parent.FinishActAbility();
        }
    }
    /// <summary>
    /// Throws at the nearest enemy's home only if three checks pass. The home must be within 0.9 ×
    /// maxDist (115.2) of the drag point, the raised line to it must be clear, and no obstacle may
    /// lie in the 16-unit box around the drag point.
    /// </summary>
    public override void AIEvaluateChild(int queuePoint) {
        unit closest = aiTools.FindClosestEnemy(parent, 500, false);
        if (closest != null && Vector2.Distance(parent.GetCurrentDragPoint(), closest.GetHome()) < maxDist * 0.9f) {
            if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), closest.GetHome(), abilityPrefabs.inst.justObstMask).collider == null) {
                Vector2 marg = new Vector2(8, 8);
                if (Physics2D.OverlapArea(parent.GetCurrentDragPoint() - marg, parent.GetCurrentDragPoint() + marg, abilityPrefabs.inst.justObstMask) == null) {
                    parent.aimingPower = this;
                    targetPos = closest.GetHome();
                    parent.spendingLeft = 0;
                    FinishAiming();
                }
            }
        }
    }
    /// <summary>
    /// Returns the home of the unit the commander picks to heal, or the zero vector when there is
    /// no commander or no target.
    /// </summary>
    public override Vector2 AIDesiredPosition() {
        Debug.Log(name);
        wantToHeal = null;
        if (parent.commander==null) {
            return default(Vector2);
        }
        unit u = parent.commander.FindHealTarget(parent);
        if (u != null) {
            return u.GetHome();
        }

        return default(Vector2);
    }
}
