/*
 * Implements an aimed arrow shot that stuns what it hits. The ability keeps its own bow sprite
 * renderer, created in Reset and parented to the body. AimUpdate turns it toward the mouse, and
 * StartAbility fixes the direction. ActUpdate waits fullTimer, calls Fire to spawn an arrow object
 * carrying damage, stun, team and range, then holds 0.5 s before ending. AIEvaluateChild aims
 * straight at the closest enemy that is in range with a clear line.
 */
using UnityEngine;

[System.Serializable]
public class stunshot : ability
{
    public Vector2 direction = Vector2.one;

    float arrowVelocity = 600;
    float arrowTimer = 5;
    float timer = 1;
    float fullTimer = 1;
    bool pressing;
    /// <summary>
    /// Offset 6 units above truePos, used for the clear-line checks and as the arrow's spawn point.
    /// </summary>
    Vector2 origin = new Vector2(0, 6);

    SpriteRenderer sr;

    bool alreadyFired;
    /// <summary>
    /// Handed to each fired arrow as its stun value.
    /// </summary>
    int stun = 2;

    public stunshot()
    {
        name = "Stunshot";



        description = "Unit fires an arrow, stunning enemies for the next turn.";
    }
	protected override void _SetStats (man m) {
        numHits = 1;
        totalCooldown = 2;

        // Worked values for range 3 and speed 30: the wind-up below is 0.7 − 0.13 = 0.57 s, range
        // ends as 160 from the later assignment, and autoRadius as 24.
        range = 98 + (m.range * 20);
        // The wind-up starts at 0.7 and shortens in proportion to the owner's speed.
        fullTimer = 0.7f - (float)m.speed * 0.0043333333f;
        damage = 1 +  (m.strength / 2);

        range = 100 + (m.range * 20);
        rng_formulae = "%RNG*20 + 100";
        dmg_formulae = "%STR/2 + 1";

        autoRadius = 18 + (m.range * 2);
        adj_formulae = "%RNGx2+18";
        firesOver = true;
    }
    public override void Reset()
    {
        firesOver = true;
        alreadyFired = false;

        // The renderer is created once and kept. Each Reset reparents it to the drawn body when
        // there is one, so it moves with that body, and clears the sprite so no bow shows until
        // aiming.
        if (sr == null)
        {
            sr = spriteRef.GetSpriteObject().GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }

        if (parent.drawer.drawBody != null)
        {
            sr.transform.parent = parent.drawer.drawBody;
        }else
        {
            sr.transform.parent = parent.transform;
        }
        sr.sprite = null;
    }
    public override void AimUpdate()
    {
        SetWeaponSprite(null);
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        // The bow sprite is picked from the aim angle every frame.
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mousePos - parent.truePos), false);

        SetReticle(0, 0f);
        if (Vector2.Distance(mousePos, parent.truePos) > 0)
        {
            float distance = range;

            if (reticle != null)
            {
                // The preview reaches range from truePos and is clipped at the first obstacle on
                // the line from origin.
                Vector2 target = parent.truePos + (((mousePos - (parent.truePos)).normalized) * (distance));

                RaycastHit2D r = Physics2D.Linecast(parent.truePos + origin, target, abilityPrefabs.inst.justObstMask);
                if (r.collider != null)
                {
                    target = r.point;
                }


                reticle.transform.position = tools.RoundVector(target, -80);
            }
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                pressing = true;
            }
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {
                // Committing stores the unit direction, hides the reticle and the bow, and
                // restores the normal weapon sprite.
                direction = (mousePos - parent.truePos).normalized;
                if (reticle != null)
                {
                    reticle.transform.position = new Vector3(-10000, 0, 0);
                }
                ResetWeaponSprite();
                FinishAiming();
                sr.sprite = null;
                pressing = false;
            }
            else if (unit.mouseClick)
            {
                pressing = false;
            }
        }
        else
        {
            if (reticle != null)
            {
                reticle.transform.position = new Vector3(-10000, 0, 0);
            }
        }
        // The bow's local z flips with the aim so it draws on the other side of the body, and the
        // unit's facing follows the mouse.
        if(mousePos.y > parent.truePos.y)
        {
            sr.transform.localPosition = new Vector3(0, -1, 1);
            parent.facingUp = true;
        }
        else
        {
            sr.transform.localPosition = new Vector3(0, -1, -1);
            parent.facingUp = false;
        }
    }
    public override void ActUpdate()
    {
        // One timer serves two phases: a wind-up of fullTimer seconds before Fire, then a 0.5 s
        // hold with the drawn bow before the action ends.
        if (alreadyFired == false)
        {
            timer -= unit.fdt();
            if (timer < 0)
            {
                Fire();
                alreadyFired = true;
                timer = 0.5f;
            }
        }
        else
        {
            timer -= unit.fdt();
            if (timer < 0)
            {
                sr.sprite = null;
                parent.FinishActAbility();
                ResetWeaponSprite();
            }
        }
    }
    public override void StartAbility()
    {

        alreadyFired = false;

        if (useAutoTrack && tracking != null)
        {
            unit u = tracking;
            tracking = u;
            if (u != null)
            {
                Vector2 t;
                // Both branches aim at the target's current position, with no lead.
                if (u.queuePoints > 2 && u.currentPoint < u.queuePoints)
                {
                    t = u.truePos;
                }
                else
                {
                    t = u.truePos;
                }
                direction = (t - parent.truePos).normalized;
            }
        }
        else
        {
            direction = (clickPos - parent.truePos).normalized;
        }

        parent.moving = false;
        SetWeaponSprite(null);
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
        timer = fullTimer;

        // Local height of the bow: 6 when it hangs directly off a unit transform with no drawBody,
        // −1 when on the drawn body.
        float amt = -1;
        if(sr.transform.parent.GetComponent<unit>() != null)
        {
            amt = 6;
        }
        if (direction.y > 0)
        {
            sr.transform.localPosition = new Vector3(0, amt, 1);
            parent.facingUp = true;
        }
        else
        {
            sr.transform.localPosition = new Vector3(0, amt, -1);
            parent.facingUp = false;
        }
    }
    void Fire()
    {
        alreadyFired = true;

        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);

        

        GameObject arrow = Instantiate(Resources.Load("arrow")) as GameObject;
        // Arrow speed is fixed at 600 units per second; range only limits how far it flies through
        // rangeOut.
        arrow.GetComponent<arrow>().velocity = direction * arrowVelocity;
        arrow.GetComponent<arrow>().truePos = parent.truePos + origin;
        arrow.GetComponent<arrow>().team = parent.team;
        arrow.GetComponent<arrow>().damage = damage;
        arrow.GetComponent<arrow>().parent = parent;
        arrow.GetComponent<arrow>().tracking = tracking;
        arrow.GetComponent<arrow>().stun = stun;

        soundPlayer.PlayFromResources("sounds/bowFire", 1, 1);

        arrow.GetComponent<arrow>().OverrideStart();
        arrow.GetComponent<arrow>().rangeOut = range;
    }
    public override void AIEvaluateChild(int queuePoint)
    {
        // Only the closest enemy within 500 units is considered. It is shot if its home point is
        // within range and the line from origin height is clear, with clickPos set to that point.
        unit target = aiTools.FindClosestEnemy(parent, 500);
        

        if (target == null)
        {
            return;
        }
        if(target != null && Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < range)
        {
                RaycastHit2D r = Physics2D.Linecast(parent.GetCurrentDragPoint() + origin, target.GetHome(), abilityPrefabs.inst.justObstMask);
                if (r.collider == null)
                {
                    parent.aimingPower = this;
                    direction = (target.GetHome() - parent.GetCurrentDragPoint()).normalized;
                    clickPos = target.GetHome();
                    parent.spendingLeft = 0;
                    FinishAiming();
                }
        }
    }
}
