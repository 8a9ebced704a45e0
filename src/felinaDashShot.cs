/*
 * Fires one exploding arrow after a wind-up that shrinks with the owner's speed, turning toward a
 * cannon when felinaBehavior.FindCannonToDestroy returns one. AimUpdate shows the bow toward the
 * mouse and confirms on a click. StartAbility picks the direction and primes timer with fullTimer.
 * ActUpdate fires once and ends the act 0.3 s later. Fire picks its direction again when it runs,
 * adding a small random spread on manual shots.
 */
using UnityEngine;

public class felinaDashShot : ability
{
    bool pressing;
    SpriteRenderer sr;

    bool alreadyFired = false;

    /// <summary>
    /// The arrow moves at arrowVelocity, and 1000 * 5 = 5000 is the AI range.
    /// </summary>
    float arrowVelocity = 1000; float arrowTimer = 5;

    public Vector2 direction = Vector2.one;

    float timer = 1; float fullTimer = 0.5f;

    int numLeft = 4; int damage =5;

    Vector2 origin = new Vector2(0, 6);
    /// <summary>
    /// numLeft = 1 makes this a single shot. At speed 161.5 or more fullTimer is zero or below, so
    /// the shot fires on the first act frame.
    /// </summary>
    public override void Reset()
    {
        alreadyFired = false;
        if (sr == null)
        {
            sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }

        if (parent.drawer.drawBody != null)
        {
            sr.transform.parent = parent.drawer.drawBody;
        }
        else
        {
            sr.transform.parent = parent.transform;
        }


        sr.sprite = null;
        code = 5;
        numLeft = 1;
        autoRadius = 192;
        noMoveAfterCast = false;
        overrideNoMove = true;
        name = "????"; damage = 1;
       
        // Same as the bounce shot: speed * 0.00433 comes off the delay.
        fullTimer = 0.7f- GetParentMan().speed * 0.004333333f;

        description = "???";
    }

    public override void AimUpdate()
    {
        SetWeaponSprite(null);
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        if (parent.drawer.wep)
        {
        }

        // The bow follows the mouse angle, and the reticle is cast from six units above the owner
        // up to 2000 units or the first obstacle.
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mousePos - parent.truePos));

        SetReticle(0, 0, 0);
        if (Vector2.Distance(mousePos, parent.truePos) > 0)
        {
            float maxDistance = 2000f;

            if (reticle != null)
            {
                
                Vector2 reticleDestination = parent.truePos + (mousePos - parent.truePos).normalized*maxDistance;
                RaycastHit2D linecast = Physics2D.Linecast(parent.truePos+ origin, reticleDestination, abilityPrefabs.inst.justObstMask);

                if (linecast.collider != null)
                {
                    reticleDestination = linecast.point;
                }

                reticle.transform.position = tools.RoundVector(reticleDestination, -80);
            }

            // A click off the GUI confirms in the same frame; a click over the GUI only clears
            // pressing.
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                pressing = true;
            }
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {

                direction = (mousePos - parent.truePos).normalized;
                if (reticle != null) { reticle.transform.position = new Vector3(-10000, 0, 0); }
                ResetWeaponSprite();
                FinishAiming();
                sr.sprite = null;
                soundPlayer.PlayFromResources("confirm", 1f, 1f);
                pressing = false;
            }
            else if (unit.mouseClick)
            {
                pressing = false;
            }

        }
        else
        {
            if (reticle != null) { reticle.transform.position = new Vector3(-10000, 0, 0); }
        }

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

    /// <summary>
    /// The single shot sets timer to 0.3, replacing what Fire added. When that expires with numLeft
    /// at zero, the bow is cleared and the act ends.
    /// </summary>
    public override void ActUpdate()
    {
        overrideCharDirection = true;
        if (numLeft > 0)
        {
            timer -= unit.fdt();
            if (timer < 0)
            {
                Fire();
                alreadyFired = true;
                timer = 0.3f;
            }
        }
        else
        {
            timer -= unit.fdt();
            if (timer < 0)
            {
                sr.sprite = null;
                parent.FinishActAbility(false);
                ResetWeaponSprite();
            }
        }

    }

    public override void StartAbility()
    {
        if (useAutoTrack == true && tracking != null)
        {
            unit trackingWho = tracking;

            if (trackingWho != null)
            {
                Vector2 predictedPoint = trackingWho.truePos;
                direction = (predictedPoint - parent.truePos).normalized;
            }
        }
        else
        {
            direction = (clickPos - parent.truePos).normalized;
        }

        // When a cannon is returned, the direction points at it instead of at the target or the
        // click.
        smallCannon cc = felinaBehavior.FindCannonToDestroy();
        if(cc != null)
        {
            Debug.Log("oh shit");
            direction = ((Vector2)cc.transform.position - parent.truePos).normalized;
        }

        SetWeaponSprite(null);
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction));
        timer =  fullTimer ;
        // The bow sits at y = 6 on a parent that carries a unit component and at y = -1 otherwise;
        // z and facingUp follow the vertical sign of direction.
        float yyy = -1;
        if (sr.transform.parent.GetComponent<unit>() != null)
        {
           yyy = 6;
        }

        if(direction.y > 0)
        {
            sr.transform.localPosition = new Vector3(0, yyy, 1);
            parent.facingUp = true;
        }
        else
        {
            sr.transform.localPosition = new Vector3(0, yyy, -1);
            parent.facingUp = false;
        }
    }

    /// <summary>
    /// A tracked target is aimed at its current position. A manual shot aims at the click point
    /// jittered by up to 10 units.
    /// </summary>
    void Fire()
    {
        if (useAutoTrack == true && tracking != null)
        {
            unit trackingWho = tracking;

            if (trackingWho != null)
            {
                Vector2 predictedPoint = trackingWho.truePos;
                direction = (predictedPoint - parent.truePos).normalized;
            }
        }
        else
        {
            System.DateTime now = System.DateTime.Now;
            // The seed is only the current millisecond, 0 to 999.
            UnityEngine.Random.InitState(now.Millisecond);
            direction = (clickPos + UnityEngine.Random.insideUnitCircle*10 - parent.truePos).normalized;
        }

        camScript.inst.StartRumble(1, 0.1f, 30);
        numLeft--;
        timer += fullTimer;
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);

        GameObject arrowObj = GameObject.Instantiate(Resources.Load("felinaDashArrow")) as GameObject;

        // Speed is 1000 along the unit direction, and the arrow spawns six units above the owner.
        // OverrideStart is called after every field is set.
        arrowObj.GetComponent<arrow>().velocity = (direction * arrowVelocity);
        arrowObj.GetComponent<arrow>().truePos = parent.truePos + origin;

        arrowObj.GetComponent<arrow>().team = parent.team;

        arrowObj.GetComponent<arrow>().damage = damage;

        arrowObj.GetComponent<arrow>().parent = parent;

        arrowObj.GetComponent<arrow>().explode = true;

        soundPlayer.PlaySound(22);
        soundPlayer.PlaySound(23);

        arrowObj.GetComponent<arrow>().OverrideStart();

    }

    /// <summary>
    /// Same range test as the other shots, here 5000. It also requires a line from the drag point
    /// to the target's home that crosses nothing in the obstacle mask.
    /// </summary>
    public override void AIEvaluateChild(int queuePoint)
    {
        unit target = aiTools.FindClosestEnemy(parent, 500, false, false, false);

        if (target == null)
        {
            return;
        }

        if (target != null && Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < arrowVelocity * arrowTimer)
        {
            if (Physics2D.Linecast(parent.GetCurrentDragPoint(), target.GetHome(), abilityPrefabs.inst.justObstMask).collider == null)
            {
                parent.aimingPower = this;
                direction = (target.GetHome() - parent.GetCurrentDragPoint()).normalized;
                FinishAiming();
            }
        }
    }
}
