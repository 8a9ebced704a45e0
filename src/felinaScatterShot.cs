/*
 * Runs a single aimed bow shot. The player aims with the mouse, or the AI picks a nearby enemy;
 * the shot then winds up, fires one arrow and holds a short recovery before handing control back.
 * Reset sets the stats and attaches the bow sprite renderer sr to the body. AimUpdate or
 * AIEvaluateChild set direction and call FinishAiming. StartAbility re-aims toward the click or by
 * leading a tracked target, and starts the wind-up. ActUpdate then counts timer down to Fire and
 * on to the end, with alreadyFired telling the two phases apart.
 */
using UnityEngine;

public class felinaScatterShot : ability
{
    public Vector2 direction = Vector2.one;
    float arrowVelocity = 600;
    float timer = 1;
    float arrowTimer = 5;
    float fullTimer = 1;
    int damage = 5;
    /// <summary>
    /// Arrows spawn 6 units above the owner's truePos, and aim lines start from the same point.
    /// </summary>
    Vector2 origin = new Vector2(0,6);
    bool alreadyFired;
    bool pressing;
    SpriteRenderer sr;

    public felinaScatterShot()
    {
    }

    public override void Reset()
    {
        alreadyFired = false;
        // The sprite object is fetched only once. Later Resets only reparent it, to the draw body
        // when one exists and to the owner's transform otherwise.
        if (sr == null)
        {
            sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }
        if (parent.drawer.drawBody != null)
            sr.transform.parent = parent.drawer.drawBody;
        else
            sr.transform.parent = parent.transform;
        sr.sprite = null;
        code = 5;
        totalCooldown = 2;
        autoRadius = 512 / 8;
        name = "???   ";
        damage = 5;
        // The wind-up starts at 0.7 and shortens by speed*0.26/60.
        fullTimer = 0.7f - (GetParentMan().speed * 0.26f / 60f);
        description = "???";
    }

    public override void AimUpdate()
    {
        SetWeaponSprite(null);
        Vector2 mPos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mPos - parent.truePos));
        SetReticle(0, 0, 0);

        // A zero distance means the cursor sits exactly on the owner, where no direction can be
        // normalized, so the reticle is hidden instead.
        if (Vector2.Distance(mPos, parent.truePos) > 0)
        {
            float lineLength = 2000;

            if (reticle != null)
            {
                // The reticle is projected 2000 units along the aim and pulled back to the first
                // obstacle on the line from the arrow origin, showing where the shot would stop.
                Vector2 tempPos = parent.truePos + (mPos - parent.truePos).normalized * lineLength;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos + origin, tempPos, abilityPrefabs.inst.justObstMask);
                if (hit.collider != null)
                {
                    tempPos = hit.point;

                }
                reticle.transform.position = tools.RoundVector(tempPos, -80);
            }
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                pressing = true;
            }
            // Because pressing is set just above under the same condition, a click off the GUI
            // confirms the aim in that same frame, while a click over the GUI clears pressing.
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {

                direction = (mPos - parent.truePos).normalized;
                if (reticle != null)
                    reticle.transform.position = new Vector3(-10000, 0, 0);
                ResetWeaponSprite();
                FinishAiming();
                sr.sprite = null;
                soundPlayer.PlayFromResources("confirm", 1, 1);
                pressing = false;
            }
            else if (unit.mouseClick)
                pressing = false;
        }
        else
        {
            if (reticle != null)
                reticle.transform.position = new Vector3(-10000, 0, 0);
        }

        // Facing follows whether the cursor is above the owner. The bow sits one unit below
        // centre, with a z offset of +1 when facing up and -1 otherwise.
        if (mPos.y > parent.truePos.y)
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
        // Two phases share timer: first the wind-up set from fullTimer in StartAbility, then 0.5 s
        // after Fire before FinishActAbility ends the ability.
        if (!alreadyFired)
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
        if (useAutoTrack && tracking != null)
        {
            unit target = tracking;

            Vector2 projPoint = Vector2.zero;
            if (target != null)
            {
                // Leads a tracked target by estimating its velocity from the last frame's
                // displacement over fdt, multiplied by the arrow's flight time plus the wind-up.
                // For example, a target 300 away gives 300/600 = 0.5 s of flight, plus fullTimer.
                projPoint = target.truePos + ((target.truePos - target.prevPos) / unit.fdt()) * (((target.truePos - parent.truePos).magnitude / arrowVelocity) + fullTimer);
                direction = (projPoint - parent.truePos).normalized;
            }
        }
        else
            direction = (clickPos - parent.truePos).normalized;

        parent.moving = false;

        SetWeaponSprite(null);
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction));

        timer = fullTimer;
        float additionalOffset = -1;
        // Reset parents sr to parent.transform when there is no draw body. A unit component on the
        // parent marks that case and lifts the bow by 6 units instead of -1.
        if(sr.transform.parent.GetComponent<unit>() != null)
        {
            additionalOffset = 6;
        }
        if (direction.y > 0)
        {
            sr.transform.localPosition = new Vector3(0, additionalOffset, 1);
            parent.facingUp = true;
        }
        else
        {
            sr.transform.localPosition = new Vector3(0, additionalOffset, -1);
            parent.facingUp = false;
        }
    }

    void Fire()
    {
        alreadyFired = true;
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);

        // The arrow's velocity, spawn point, team, damage and owner are all set before
        // OverrideStart is called.
        GameObject fireObj = (GameObject)UnityEngine.Object.Instantiate(abilityPrefabs.inst.arrow);
        fireObj.GetComponent<arrow>().velocity = direction * arrowVelocity;
        fireObj.GetComponent<arrow>().truePos = parent.truePos + origin;
        fireObj.GetComponent<arrow>().team = parent.team;
        fireObj.GetComponent<arrow>().damage = damage;
        fireObj.GetComponent<arrow>().parent = parent;
        soundPlayer.PlaySound(22);
        soundPlayer.PlaySound(23);
        fireObj.GetComponent<arrow>().OverrideStart();
       

    }

    public override void AIEvaluateChild(int queuePoint)
    {
        unit target = aiTools.FindClosestEnemy(parent, 500, false, false, false);
        if (target == null)
            return;
        // An enemy within 500 is required, and its home must lie within 600 * 5 = 3000 of the
        // current drag point with no obstacle between them. The AI then aims straight at that home
        // point and sets spendingLeft to 0.
        if (target != null && Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < arrowVelocity * arrowTimer)
        {
            if (Physics2D.Linecast(parent.GetCurrentDragPoint(), target.GetHome(), abilityPrefabs.inst.justObstMask).collider == null)
            {
                parent.aimingPower = this;
                direction = (target.GetHome() - parent.GetCurrentDragPoint()).normalized;
                parent.spendingLeft = 0;
                FinishAiming();
            }
        }
    }
}
