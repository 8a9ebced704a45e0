/*
 * Implements a thrown flask. Aiming places a radial reticle toward the mouse at most maxDist away,
 * stopped at the first obstacle, and a click stores that point in clickPos. StartAbility clamps
 * clickPos to between minDist and maxDist from the unit and spawns the vial. It gives the vial a
 * horizontal speed that matches the time its arc takes. ActUpdate moves the vial each tick; once
 * its height falls to 1 or below, it spawns a fire field owned by the unit and ends the ability.
 * The AI methods aim straight at the closest reachable enemy and choose a position from the
 * commander's heal target.
 */
using System;
using UnityEngine;

[Serializable]
public class ember : ability
{
    private bool hit;

    /// <summary>
    /// Both the constructor and Reset replace this starting value with 24.
    /// </summary>
    private float radius = 32f;

    private float minDist;

    private float maxDist = 128f;

    /// <summary>
    /// The vial's initial upward speed, also used to work out its flight time.
    /// </summary>
    private float jumpVelocity = 350f;

    private float knockUpV = 35f;

    private float knockBackV = 25f;

    private int numSmoke = 10;
    
    private int healAmount = 12;

    private int initialDamage = 2;

    private int damageOverTime = 2;

    /// <summary>
    /// The vial moves along the ground at vialPos, with vialY as its height above it; the shadow is
    /// drawn at vialPos alone.
    /// </summary>
    private Vector2 vialVelocity;

    private float vialY;

    private float vialYVelocity;

    private SpriteRenderer vial;

    private SpriteRenderer vialShadow;

    private Vector2 vialPos;

    private unit wantToHeal;

    public ember()
    {
        this.code = 13;
        this.totalCooldown = 2;
        this.radius = 24f;
        this.name = "Ember";
        this.description = "Unit throws an\noil flask\nto a location,\nburning all units\nwithin a circle.";
    }

    /// <summary>
    /// Re-applies the name, radius, cooldown and flags on each reset. A cooldown of 3 replaces the
    /// constructor's 2 from the first Reset on.
    /// </summary>
    public override void Reset()
    {
        this.firesOver = true;
        this.hit = false;
        this.code = 13;
        this.totalCooldown = 3;
        this.radius = 24f;
        this.name = "Ember";
        this.healAmount = 5;
        this.autoRadius = 64;
        this.canUseAuto = false;
        this.isHeal = false;
        this.description = "Unit throws an\noil flash\nto a location,\nburning all units\nwithin a circle.";
    }

    protected override void _SetStats(man m)
    {
        this.damage = 3;
    }

    /// <summary>
    /// Parks the reticle far off at x = -10000, detaches it from the unit and restores its radius.
    /// </summary>
    protected override void _CancelAim()
    {
        if (this.reticle != null)
        {
            this.reticle.gameObject.SetActive(value: false);
            this.reticle.transform.position = new Vector3(-10000f, 0f, 0f);
            this.reticle.GetComponent<radialReticle>().parent = null;
            this.reticle.GetComponent<radialReticle>().radius = this.radius;
        }
    }

    public override void AimUpdate()
    {
        if (this.reticle != null)
        {
            this.reticle.gameObject.SetActive(true);
        }
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        this.SetReticle(1, this.radius, 0);
        // A zero-length direction cannot be normalized, so the reticle is parked and nothing else
        // happens this frame.
        if (Vector2.Distance(mousePos, this.parent.truePos) <= 0f)
        {
            if (this.reticle != null)
            {
                this.reticle.transform.position = new Vector3(-10000f, 0f, 0f);
            }
            return;
        }
        // Clamps the throw length; for example, a mouse 200 units away gives 128 (maxDist).
        float distance = Vector2.Distance(mousePos, this.parent.truePos);
        if (distance > this.maxDist)
        {
            distance = this.maxDist;
        }
        if (distance < this.minDist)
        {
            distance = this.minDist;
        }
        if (this.reticle != null)
        {
            this.reticle.transform.position = tools.RoundVector(this.parent.truePos + (mousePos - this.parent.truePos).normalized * distance, -80f);
            this.reticle.GetComponent<radialReticle>().parent = this.parent;
            this.reticle.GetComponent<radialReticle>().radius = this.radius;
        }
        if (this.reticle != null)
        {
            Vector2 toMouse = mousePos - this.parent.truePos;
            Vector2 targetPoint = this.parent.truePos + toMouse.normalized * distance;
            // The final reticle position is the clamped point pulled back to the first obstacle on
            // justObstMask.
            RaycastHit2D obstacleHit = Physics2D.Linecast(this.parent.truePos, targetPoint, (int)abilityPrefabs.inst.justObstMask);
            if (obstacleHit.collider != null)
            {
                targetPoint = obstacleHit.point;
            }
            this.reticle.transform.position = tools.RoundVector(targetPoint, -80f);
            this.reticle.GetComponent<radialReticle>().parent = this.parent;
        }
        if (unit.mouseClick && !uiCam.overlapGUI)
        {
            // clickPos is read before the reticle is parked, since afterwards its position would
            // be the parking spot.
            this.clickPos = this.reticle.transform.position;
            if (this.reticle != null)
            {
                this.reticle.transform.position = new Vector3(-10000f, 0f, 0f);
                this.reticle.GetComponent<radialReticle>().parent = null;
            }
            tools.CreateFromResources("leapExplosion").transform.position = this.clickPos;
            this.FinishAiming();
        }
    }

    public override void StartAbility()
    {
        // clickPos may also be set directly by AIEvaluateChild, so the clamp to between minDist
        // and maxDist is repeated here.
        if ((this.clickPos - this.parent.Pos()).magnitude > maxDist)
        {
            this.clickPos = this.parent.Pos() + (clickPos - this.parent.Pos()).normalized * maxDist;
        } else
        {
            if ((this.clickPos - this.parent.Pos()).magnitude < minDist)
            {
                clickPos = this.parent.Pos() + (clickPos - this.parent.Pos()).normalized * minDist;
            }
        }
        tools.CreateFromResources("leapExplosion").transform.position = this.clickPos;
        float gravity = this.parent.status.knockUpGravity;
        // A launch at jumpVelocity returns to its start height after 2v/g. For example, if
        // knockUpGravity were 1000, the flight would take 700 / 1000 = 0.7 s, and a 70-unit throw
        // would need a speed of 100.
        float flightTime = this.jumpVelocity * 2f / gravity;
        float speed = Vector2.Distance(this.clickPos, this.parent.truePos) / flightTime;
        this.vial = ((UnityEngine.Object.Instantiate(Resources.Load("vialObj")) as GameObject).GetComponent<SpriteRenderer>());
        this.vial.transform.parent = manager.inst.transform;
        this.vialShadow = (this.vial.transform.Find("vialShadow")).GetComponent<SpriteRenderer>();
        this.vialVelocity = (this.clickPos - this.parent.truePos).normalized * speed;
        this.vialYVelocity = this.jumpVelocity;
        this.vialPos = this.parent.truePos;
        // The vial starts 7 units above the ground.
        this.vialY = 7f;
        soundPlayer.PlaySound(19);
    }

    public override void ActUpdate()
    {
        // Simple ballistic step: the ground position advances at constant velocity while gravity
        // reduces the vertical speed.
        this.vialPos += this.vialVelocity * unit.fdt();
        this.vialYVelocity -= this.parent.status.knockUpGravity * unit.fdt();
        this.vialY += this.vialYVelocity * unit.fdt();
        // Both the vial and its shadow use 0.01 * ground y as depth, so they sort by ground
        // position and not by height.
        this.vial.transform.position = tools.RoundVector(this.vialPos + new Vector2(0f, this.vialY), 0.01f * this.vialPos.y);
        this.vialShadow.transform.position = tools.RoundVector(this.vialPos, 0.01f * this.vialPos.y);
        if (vialY <= 1f)
        {
            GameObject fireField = tools.CreateFromResources("chemistEmber");
            fireField.transform.position = this.vialPos;
            fireField.GetComponent<DamageField>().parent = this.parent;
            this.vial.GetComponent<anim2D>().Die();
            this.parent.FinishActAbility(false);
        }
    }

    /// <summary>
    /// The ability is chosen only if the closest enemy is within 90 percent of maxDist (115.2
    /// units), the line from 6 units above the drag point to it is clear, and no obstacle lies in
    /// the 16 by 16 box around the drag point. The throw then aims straight at the enemy's home,
    /// and spendingLeft is set to 0.
    /// </summary>
    public override void AIEvaluateChild(int queuePoint)
    {
        unit enemy = aiTools.FindClosestEnemy(this.parent, 500, false, false, false);
        if (enemy != null && Vector2.Distance(this.parent.GetCurrentDragPoint(), enemy.GetHome()) < this.maxDist * 0.9f && Physics2D.Linecast(this.parent.GetCurrentDragPoint() + new Vector2(0f, 6f), enemy.GetHome(), (int)abilityPrefabs.inst.justObstMask).collider == null)
        {
            Vector2 halfSize = new Vector2(8f, 8f);
            if (Physics2D.OverlapArea(this.parent.GetCurrentDragPoint() - halfSize, this.parent.GetCurrentDragPoint() + halfSize, (int)abilityPrefabs.inst.justObstMask) == null)
            {
                this.parent.aimingPower = this;
                this.clickPos = enemy.GetHome();
                this.parent.spendingLeft = 0f;
                this.FinishAiming();
            }
        }
    }

    /// <summary>
    /// Clears wantToHeal and returns the home of the commander's heal target. It returns
    /// Vector2.zero when there is no commander or no target.
    /// </summary>
    public override Vector2 AIDesiredPosition()
    {
        Debug.Log (this.name);
        wantToHeal = null;
        if (this.parent.commander == null)
        {
            return Vector2.zero;
        }
        unit ut = parent.commander.FindHealTarget(this.parent);
        if (ut != null)
        {
            return ut.GetHome();
        }
        return Vector2.zero;
    }
}
