/*
 * Spear-holding ability. While aiming, the spear sprite follows the mouse and a reticle marks its
 * reach, cut short by obstacles. One click commits the direction and halves the unit's remaining
 * spend. During the action, a short delay passes, then a narrow circle cast along the spear
 * strikes enemies with damage, stun and knockback, then waits timeBetweenHits before striking
 * again. Meanwhile OnDamage deflects close attacks that come from within degreesToBlock of the
 * spear direction.
 */
using System;
using UnityEngine;

[Serializable]
public class advance : ability {
    /// <summary>
    /// Multiplies parent.spendingLeft when aiming finishes, so a remaining 40 becomes 20.
    /// </summary>
    private static readonly float SPEED_SLOWDOWN = 0.5f;

    public Vector2 direction = Vector2.one;

    private float timer = 1f;
    private float fullTimer = 1f;
    private bool pressing;

    /// <summary>
    /// Offset added to the unit position as the start of the aiming linecast.
    /// </summary>
    private Vector2 origin = new Vector2(0, 6);
    
    /// <summary>
    /// Reach of the strike cast and the maximum distance at which OnDamage can deflect.
    /// </summary>
    private float spearRange = 7f;
    /// <summary>
    /// Half-width of the deflect cone, so the cone spans 30 degrees around the spear.
    /// </summary>
    private float degreesToBlock = 15f;
    private float timeBetweenHits = 0.5f;

    private float knockUp = 75f;
    private float knockBack = 125f;
    

    private SpriteRenderer sr;
    private bool alreadyFired;
    
    
    /// <summary>
    /// _SetStats sets totalCooldown again, to 2, whenever it runs.
    /// </summary>
    public advance() {
        code = 5;
        totalCooldown = 3;
        autoRadius = 64f;


        name = "Advance";
        description = "Unit holds spear in a direction, dealing damage to/blocking units that come in contact with it.";
    }
    
    /// <summary>
    /// Each strike deals 1 damage, and casting neither spends nor blocks movement; the ability is
    /// manual only.
    /// </summary>
    protected override void _SetStats(man m) {
        noExtraDamage= true;
        damage = 1;
        numHits = -1;
        expendsMove = false;
        noMoveAfterCast = false;
        noMoveDuringCast = false;
        canUseAbilityAfterward = false;
        totalCooldown = 2;

        canUseManual = true;
        canUseAuto = false;
    }

    /// <summary>
    /// The sprite renderer is created once, then re-parented on every reset. fullTimer 0.2 makes
    /// the first strike come 0.2 seconds after StartFire.
    /// </summary>
    public override void Reset() {
        alreadyFired = false;
        
        if (sr == null) {
            sr = spriteRef.GetSpriteObject("fortifySR").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8f, 0);
        }

        if (parent.drawer.drawBody != null) {
            sr.transform.parent = parent.drawer.drawBody;
        } else {
            sr.transform.parent = parent.transform;
        }

        sr.sprite = null;
        
        autoRadius = 64f;
        fullTimer = 0.2f;

        ignoreForContinue = true;
    }
    
    
    
    public override void AimUpdate() {
        SetWeaponSprite();
        
        Vector2 mousePoint = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mousePoint - parent.truePos));


        SetReticle();
        
        if (Vector2.Distance(mousePoint, parent.truePos) > 0f) {
            
            // The reticle shows twice spearRange, 14 units, from the unit toward the mouse.
            float range = spearRange * 2f;
            
            if (reticle != null) {
                Vector2 targetPos = (parent.truePos) + ((mousePoint - (parent.truePos)).normalized * range);
                
                // An obstacle on the line pulls the reticle back to the contact point.
                RaycastHit2D ray = Physics2D.Linecast(parent.truePos + origin, targetPos,
                    abilityPrefabs.inst.justObstMask);
                if (ray.collider != null) {
                    targetPos = ray.point;
                }
                
                reticle.transform.position = tools.RoundVector(targetPos, -80f);
            }
            
            // A click outside the GUI sets pressing, and the next test passes in the same frame,
            // so one click commits the direction; a click over the GUI clears pressing instead.
            if (unit.mouseClick && ! uiCam.overlapGUI) {
                pressing = true;
            }
            
            if (unit.mouseClick && !uiCam.overlapGUI && pressing) {
                direction = (mousePoint - (parent.truePos)).normalized;
                ResetWeaponSprite();
                FinishAiming();
                sr.sprite = null;
                pressing = false;
            } else if (unit.mouseClick) {
                pressing = false;
                
            }

        } else {
            if (reticle != null) {
                reticle.transform.position = new Vector3(-10000f, 0, 0);
            }
        }

        // The spear draws in front of or behind the body depending on whether the mouse is above
        // the unit.
        if (mousePoint.y > parent.truePos.y) {
            sr.transform.localPosition = new Vector3(0, -1f, 1f);
            parent.facingUp = true;
        } else {
            sr.transform.localPosition = new Vector3(0, -1f, -1f);
            parent.facingUp = false;
        }
        
    }

    protected override void OnFinishAiming() {
        parent.spendingLeft *= SPEED_SLOWDOWN;
    }

    /// <summary>
    /// Once the timer runs out, the cast repeats every frame until it strikes an enemy. Only then
    /// does the timer restart at timeBetweenHits, so every enemy in one cast is struck in the same
    /// frame.
    /// </summary>
    public override void ActUpdate() {
        timer -= unit.fdt();
        
        if (timer <= 0f) {
            RaycastHit2D[] hits = Physics2D.CircleCastAll(parent.truePos, 2f, direction.normalized,
                spearRange, abilityPrefabs.inst.justHitBoxMask);
            
            foreach (RaycastHit2D ray in hits) {
                
                // Skips colliders without a parent, non-units, allies and dead units.
                if (ray.collider == null || ray.collider.transform.parent == null) continue;
                unit u = ray.collider.transform.parent.GetComponent<unit>();
                if (u == null || u.team == parent.team || u.Dead()) continue;
                
                Hit(u, u.drawer.transform.position + (parent.drawer.transform.position - u.drawer.transform.position).normalized * 3f);
                timer = timeBetweenHits;
            }
        }
    }

    /// <summary>
    /// Deals damage with a 1-stun hit action, a fixed knock-up of 75, and a knockBack of 125
    /// pushing the target directly away from the parent.
    /// </summary>
    private void Hit(unit u, Vector3 hitPos) {
        u.Damage(this, damage, HitActions.MakeStun(1), parent);
        u.AddKnockUpVelocity(75f);
        u.AddKnockBackVelocity((u.truePos - parent.truePos).normalized * knockBack);
    }
    
    
    /// <summary>
    /// Attacks with no attacker, or from farther than spearRange, return damaged; those within
    /// degreesToBlock of direction return deflected, and all others return damaged.
    /// </summary>
    protected override unit.DamageReturn OnDamage(int dmg, unit attacker) {
        if (attacker == null) {
            return unit.DamageReturn.damaged;
        }
        
        float distance = (attacker.truePos - parent.truePos).magnitude;
        if (distance > spearRange) {
            return unit.DamageReturn.damaged;
        }
        
        // Degree difference across the wrap point, so angles such as 359 and 1 differ by 2.
        float attackDifference = Mathf.Abs(tools.TrueAngleDegrees(direction.normalized) - tools.TrueAngleDegrees((attacker.truePos - parent.truePos).normalized));
        if (attackDifference > 180f) {
            attackDifference = 360f - attackDifference;
        }
        // With degreesToBlock 15 and the spear at 0 degrees, an attacker at 350 degrees
        // (difference 10) is deflected, but one at 20 is not.
        if (attackDifference <= degreesToBlock) {
            return unit.DamageReturn.deflected;
        }
        
        return unit.DamageReturn.damaged;
    }


    public override void StartAbility() {
        StartFire();
    }

    /// <summary>
    /// Fixes the direction from clickPos, shows the spear, and starts the first-strike delay.
    /// </summary>
    public void StartFire() {
        direction = (clickPos - (parent.truePos)).normalized;

        SetWeaponSprite();
        SetSword();

        timer = fullTimer;
    }

    /// <summary>
    /// dontSetWeapon keeps the drawer from overwriting the weapon. The spear always uses
    /// chargeWeapons[0], rotated to the direction's angle and placed at the weapon.
    /// </summary>
    private void SetSword() {
        parent.drawer.wep.transform.localScale = Vector3.one;
        parent.drawer.dontSetWeapon = true;
        Sprite useSprite;
        
        useSprite = abilityPrefabs.inst.chargeWeapons[0];
        
        sr.sprite = useSprite;
        sr.transform.position = parent.drawer.wep.transform.position;
        
        tools.OrientSprite(sr, tools.TrueAngleDegrees(direction.normalized));
        
    }

    /// <summary>
    /// Has an empty body, so AI evaluation takes no action for this ability.
    /// </summary>
    public override void AIEvaluateChild(int queuePoint) {
        
        
    }
}
