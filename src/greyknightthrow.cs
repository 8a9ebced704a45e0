/*
 * Drives a spin followed by an axe throw. The body is hidden behind a spinner animation that hits
 * nearby enemies; at frame 32 an axe is launched along velocity until it strikes a wall or its
 * flight time runs out, and there it sticks in the ground. StartAbility picks the heading, either
 * by leading a tracked target or toward the click, and creates the spinner. ActUpdate moves
 * through three stages using axe and axeHit as state: no axe yet, axe flying, axe landed. Spin
 * hits and axe hits share one hit list and one damageTimer, so a unit struck by the spin is not
 * struck again by the axe.
 */
using UnityEngine;

[System.Serializable]
public class greyknightthrow : ability
{
    public Vector2 velocity;
    public float chargeSpeed = 200;
    float fullTimer = 3;
    float radius = 20;
    float knockUp = 50;
    float knockBack = 75;
    /// <summary>
    /// Maximum axe flight time in seconds; StartAbility restores it on each use.
    /// </summary>
    float timeToCollide = 1.5f;
    int damage = 2;
    GameObject spinner;
    Transform axe;
    anim2D a2;
    float damageTimer;
    float timer;
    bool axeHit;
    int lastFrame = 0;

    Vector2 axePos;
    unit[] alreadyHit;
    int numHit = 0;

    public greyknightthrow()
    {
    }

    public override void Reset()
    {
        code = 22;
        totalCooldown = 1;
        name = "Unknown";
        description = "? ? ?";
        damage = 2;
        autoRadius = 512;
        // The range is 200 * 3 = 600.
        range = chargeSpeed * fullTimer;
        // Clearing axe and axeHit lets the next ActUpdate start from the spin stage and throw a
        // new axe.
        axe = null;
        axeHit = false;
    }

    public override void AIEvaluateChild(int queuePoint)
    {
        unit target;
        Vector2 home = aiTools.TargetForAbility(parent, queuePoint, out target,5);
        if (target == null)
            return;
        // Skips ahead in the target's queue by distance and speed; for example, a distance of 300
        // and moveSpeed of 50 skip 300*50/(5*200) = 15 queue points.
        home = aiTools.TargetForAbility(parent, queuePoint + 1 + Mathf.RoundToInt((home - parent.GetCurrentDragPoint()).magnitude * target.moveSpeed / (5 * chargeSpeed)), out target, 5);
        // A target is chosen only within 300 of the drag point and with a clear line from 6 units
        // above it.
        if (home != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(),
            home) < chargeSpeed * fullTimer / 2)
        {

            if (Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0, 6), home, abilityPrefabs.inst.obstMask).collider == null)
            {
                Vector2 mageOffset = new Vector2(8, 8);
                parent.aimingPower = this;
                velocity = (home - parent.GetCurrentDragPoint()).normalized;
                parent.spendingLeft = 0;
                FinishAiming();
            }
        }


    }

    public override void StartAbility()
    {
        timeToCollide = 1.5f;
        unit target = tracking;
        if (target != null)
        {
            Vector2 tempPos;
            // Predicts where the target will be after distance/chargeSpeed seconds: toward its
            // next queue point when it has more than two, otherwise from its last-frame
            // displacement.
            if (target.queuePoints > 2 && target.currentPoint < target.queuePoints)
            {
                tempPos = target.truePos + ((target.queue[target.currentPoint].position - target.truePos).normalized *
                    target.moveSpeed * ((target.truePos - parent.truePos).magnitude / chargeSpeed));
            }
            else
                tempPos = target.truePos + ((target.truePos - target.prevPos) / unit.fdt()) * ((target.truePos - parent.truePos).magnitude / chargeSpeed);
            velocity = (tempPos - parent.truePos).normalized;
        }
        else
        {
            velocity = clickPos - parent.truePos;
            velocity = velocity.normalized;
        }

        numHit = 0;
        // Room for 100 hit units, rebuilt on each use.
        alreadyHit = new unit[100];
        // The owner's body is hidden by zero scale while the spinner prefab, 7 units up, plays in
        // its place.
        parent.GetComponent<unitDrawer>().drawBody.localScale = Vector3.zero;
        spinner = (GameObject)Instantiate(abilityPrefabs.inst.mobAttacks[1]);
        spinner.transform.parent = parent.transform;
        spinner.transform.localPosition = new Vector3(0, 7, 0);
        a2 = spinner.GetComponent<anim2D>();
        timer = 0;
        // damageTimer = 1 holds off all hits for the first second.
        damageTimer = 1;
    }

    public override void ActUpdate()
    {
        damageTimer -= unit.fdt();
        if (axe == null)
        {
            if (spinner != null)
            {
                // At spinner frame 32, the axe is created 7 units up and 4 units along the
                // heading, and registered with the owner's AI through ImportantObject.
                if (a2.currentFrame >= 32)
                {
                    axe = Instantiate(abilityPrefabs.inst.mobAttacks[2]).transform;
                    axePos = parent.truePos + new Vector2(0, 7) + velocity.normalized * 4;
                    parent.currentAI.ImportantObject(axe.gameObject);
                }
                else if (damageTimer <= 0)
                {
                    // Before the throw, enemies within 16 of the owner are hit, each at most once,
                    // with 0.7 s between hits.
                    Collider2D[] cs = Physics2D.OverlapCircleAll(parent.truePos, 16, abilityPrefabs.inst.justHitBoxMask);
                    foreach (Collider2D c in cs)
                    {
                        unit u = c.transform.parent.GetComponent<unit>();
                        if (parent.CanAttack(u) && damageTimer <= 0 && !AlreadyHitUnit(u))
                        {
                            u.Damage(this, damage, parent);
                            damageTimer = 0.7f;
                            AddHit(u);
                            u.AddKnockUpVelocity(knockUp);
                            u.AddKnockBackVelocity((u.truePos - parent.truePos).normalized * knockBack);
                        }
                    }
                }
            }
        }
        if (axe != null && !axeHit)
        {
            timeToCollide -= unit.fdt();
            // Looks ahead of the axe by one frame of travel plus 8 units for a wall.
            RaycastHit2D hit = Physics2D.Raycast(axe.position, velocity.normalized, chargeSpeed * unit.fdt() + 8, abilityPrefabs.inst.obstMask);
            if (timeToCollide < 0 || hit.collider != null)
            {
                // The landing point is the wall hit. When the flight time runs out with no wall,
                // point equals axePos, so the adjustment below leaves it unchanged.
                Vector2 point = hit.point;
                if (hit == false || hit.collider == null)
                {
                    point = axePos;
                }
                axeHit = true;
                // The landed axe stops animating and shows a ground sprite, with an outline child
                // on layer 13.
                axe.GetComponent<anim2D>().animating = false;
                axe.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("axeInGround");
                SpriteRenderer outline = new GameObject("outline").AddComponent<SpriteRenderer>();
                outline.sprite = Resources.Load<Sprite>("axeInGroundOutline");
                outline.transform.parent = axe;
                outline.transform.localPosition = Vector3.zero;
                outline.transform.localScale = Vector3.one;
                outline.gameObject.layer = 13;
                camScript.inst.SetRumbleVectorRand(0);
                camScript.inst.StartRumble(4, 0.4f, 30);
                int num = tools.TrueAngleInt(velocity, 360);
                axe.GetComponent<SpriteRenderer>().sprite =
                    Resources.Load<Sprite>("axeInGround");
                axe.GetComponentInChildren<ParticleSystem>().Stop();
                // After a wall hit, the axe rests 4 units back from the wall toward where it was,
                // and a leapExplosion object is spawned there.
                axePos = point + (axePos - point).normalized * 4;
                GameObject g = Instantiate(abilityPrefabs.inst.leapExplosion);
                g.transform.position = tools.RoundVector(axePos, 0);
            }
            else
            {
                // In flight, the axe moves at chargeSpeed, 200 per second. Hits within 16 of it
                // use a 0.3 s gap and push units away from the axe rather than from the owner.
                axePos += velocity.normalized * chargeSpeed * unit.fdt();
                camScript.inst.SetRumbleVectorRand(1);
                Collider2D[] cs = Physics2D.OverlapCircleAll(axePos, 16, abilityPrefabs.inst.justHitBoxMask);
                foreach (Collider2D c in cs)
                {
                    unit u = c.transform.parent.GetComponent<unit>();
                    if (parent.CanAttack(u) && damageTimer <= 0 && !AlreadyHitUnit(u))
                    {
                        u.Damage(this, damage, parent, u.truePos - axePos, true);
                        damageTimer = 0.3f;
                        AddHit(u);
                        u.AddKnockUpVelocity(knockUp);
                        u.AddKnockBackVelocity((u.truePos - axePos).normalized * knockBack);
                    }
                }
            }
        }
        if (axe != null)
        {
            // The z coordinate follows y at 0.01 per unit.
            axe.position = tools.RoundVector(axePos, 0.01f*axePos.y);
        }
        // Once the spinner animation stops, the body is shown again and the facing is reset.
        if (a2 == null || !a2.animating)
        {
            parent.GetComponent<unitDrawer>().drawBody.localScale = Vector3.one;
            parent.facingUp = false;
            parent.facingLeft = true;
        }
        // The ability ends only once the axe has landed and the spinner animation has stopped, in
        // either order.
        if (axeHit)
        {
            if (a2 == null || !a2.animating)
            {
                parent.FinishActAbility();
            }
        }
        if (axe == null || axeHit)
        {
            // Spin sounds play once per new frame while no axe exists or after it has landed, but
            // not during flight: every second frame from 15 to 34 and every fourth frame
            // otherwise.
            if (a2.currentFrame != lastFrame)
            {
                lastFrame = a2.currentFrame;
                if (a2.currentFrame > 14 && a2.currentFrame < 35)
                {
                    if (a2.currentFrame % 2 == 0)
                        soundPlayer.PlayFromResources("sounds/greyknightspin", 1, 1);
                }
                else
                {
                    if (a2.currentFrame % 4 == 0)
                        soundPlayer.PlayFromResources("sounds/greyknightspin", 1, 1);
                }
            }
        }
    }


    /// <summary>
    /// Linear search over the first numHit entries of alreadyHit.
    /// </summary>
    bool AlreadyHitUnit(unit u)
    {
        for (int i = 0; i < numHit; i++)
        {
            if (u == alreadyHit[i])
                return true;
        }
        return false;
    }

    void AddHit(unit u)
    {
        // Appends at numHit; the array holds 100 slots.
        alreadyHit[numHit] = u;
        numHit += 1;
    }
}
