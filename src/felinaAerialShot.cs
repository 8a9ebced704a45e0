/*
 * Fires a timed barrage at the nearest enemy. Each shot launches a short arrow from the owner and
 * drops a bomb at a random spot near that enemy's last queue point. AimUpdate tracks the mouse,
 * places the reticle and confirms on a click. StartAbility then sizes the barrage from the number
 * of active golem nodes and primes the timer. ActUpdate counts the timer down and calls Fire on
 * each expiry until numLeft reaches zero, and StartAbility must run first because it allocates
 * spotsSoFar and resets numLaunched and ttt, which Fire reads.
 */
using UnityEngine;

public class felinaAerialShot : ability
{
    bool pressing;
    SpriteRenderer sr;

    bool alreadyFired = false;

    /// <summary>
    /// These fields do not shape the barrage. arrowVelocity feeds the auto-track lead in
    /// StartAbility, and 400 * 10 = 4000 is the range test in AIEvaluateChild.
    /// </summary>
    float arrowVelocity = 400; float arrowTimer = 10;

    public Vector2 direction = Vector2.one;

    float timer = 1; float fullTimer = 0.4f;

    int numLeft = 4; int damage =5;

    Vector2 origin = new Vector2(0, 6);
    float shotTime = 0.5f;
    /// <summary>
    /// The sprite object is looked up only on the first call, but it is re-parented on every call:
    /// to the draw body when one exists, otherwise to the unit's transform.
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

        shotTime = 0.3f;

        sr.sprite = null;
        code = 5;
        autoRadius = 64;
        numLeft = 4;
        name = "???"; damage = 1;
        fullTimer = 0.5f ;

        description = "???";

        ignoreColliders = true;
        ignoreForContinue = false;
    }

    public override void AimUpdate()
    {
        SetWeaponSprite(null);
        parent.mobStats.hasWeapon = false;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        if (parent.drawer.wep)
        {
        }

        // The bow is drawn at the fixed angle of Vector2.up, not toward the mouse, and scaled to
        // 4.
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(Vector2.up));

        sr.transform.localScale = Vector3.one * 4;

        SetReticle(0, 0, 0);
        if (Vector2.Distance(mousePos, parent.truePos) > 0)
        {
            float maxDistance = 2000f;

            if (reticle != null)
            {
                
                // Projects a point 2000 units from the owner toward the mouse and pulls it back to
                // the first obstacle hit; the cast starts six units up, at truePos + origin.
                Vector2 reticleDestination = parent.truePos + (mousePos - parent.truePos).normalized*maxDistance;
                RaycastHit2D linecast = Physics2D.Linecast(parent.truePos+ origin, reticleDestination, abilityPrefabs.inst.justObstMask);

                if (linecast.collider != null)
                {
                    reticleDestination = linecast.point;
                }

                reticle.transform.position = tools.RoundVector(reticleDestination, -80);
            }

            // A click off the GUI sets pressing, so the next test passes in the same frame: one
            // such click stores the direction, moves the reticle to x = -10000 and finishes
            // aiming. A click over the GUI only clears pressing.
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

        // The bow's z and facingUp follow the mouse: z is 1 and facingUp is true when the mouse is
        // above the owner, otherwise z is -1 and facingUp is false.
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
    /// Fire pushes timer forward itself, so this branch never resets it. Once numLeft is zero, the
    /// next expiry clears the bow, ends the act and sets hasWeapon back to true.
    /// </summary>
    public override void ActUpdate()
    {
        overrideCharDirection = true;
        mob.mobActing = true;

        if (numLeft > 0)
        {
            timer -= unit.fdt();
            if (timer < 0)
            {
                Fire();
                alreadyFired = true;
               
            }
        }
        else
        {
            timer -= unit.fdt();
            if (timer < 0)
            {
                sr.sprite = null;
                parent.FinishActAbility(false);
                parent.mobStats.hasWeapon = true;
                ResetWeaponSprite();
            }
        }

    }

    public override void StartAbility()
    {
        Debug.Log("starting");
        if (useAutoTrack == true && tracking != null)
        {
            unit trackingWho = tracking;

            if (trackingWho != null)
            {
                Vector2 predictedPoint = trackingWho.truePos;
                // Velocity is last frame's displacement divided by frame time. Lead time is flight
                // time plus fullTimer: after Reset, an enemy 400 units away gives 400 / 400 + 0.5
                // = 1.5 s.
                Vector2 predictedVelocity = (trackingWho.truePos - trackingWho.prevPos) / unit.fdt();

                float distance = (trackingWho.truePos - parent.truePos).magnitude;

                predictedPoint = (trackingWho.truePos + predictedVelocity * (distance / arrowVelocity + fullTimer));

                direction = (predictedPoint - parent.truePos).normalized;
            }
        }
        else
        {
            direction = (clickPos - parent.truePos).normalized;
        }

        numLaunched = 0;
        int nodeCount = 0;
        foreach(GameObject g in GameObject.FindGameObjectsWithTag("aiNode"))
        {
            if(g.name=="golemnode" && g.activeSelf)
            {
                nodeCount++;
            }
        }
        // Each active golem node removes three of twelve shots: no nodes give 12 shots and two
        // nodes give 6. Fire stores one spot per shot in an array of this size.
        numLeft = 12 - (nodeCount * 3);

        spotsSoFar = new Vector2[numLeft];
        numLaunched = 0;

        ttt = 1;

        SetWeaponSprite(null);
        parent.mobStats.hasWeapon = false;
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction));
        sr.transform.localScale = Vector3.one * 4;
        // The first shot comes 5 / numLeft seconds in; with 12 shots that is about 0.42 s.
        timer =  5f/numLeft ;
        // The bow sits at y = 6 when its parent carries a unit component and at y = -1 otherwise.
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
    Vector2[] spotsSoFar;

    int numLaunched;

    void Fire()
    {
        unit enemy = aiTools.FindClosestEnemy(parent, 10000f);
        camScript.inst.StartRumble(1, 0.1f, 30);
        // numLeft + numLaunched stays at the starting count N, because each call moves one shot
        // from numLeft to numLaunched. Shots therefore come 5 / N seconds apart, and the barrage
        // spans about 5 s.
        timer += 5f / (numLeft+ numLaunched);
        numLeft--;

         sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);

        direction = (enemy.truePos - parent.truePos);
       

        int iter = 0;

        Vector2 newTargetAttempt = parent.truePos; bool conflict = true;
        // Tries up to 70 random spots and rejects any within 36 units of an earlier one. The
        // radius grows by one per try, and after 70 tries the last attempt is kept even if it
        // conflicts. With N = 12 the first try uses radius 25 + 60 + 1 = 86.
        while(iter < 70 && conflict != false)// run until no conflict
        {
            conflict = false;
            iter++;
             newTargetAttempt = enemy.LastQueuePoint().position + UnityEngine.Random.insideUnitCircle * (25 + (numLeft + numLaunched) * 5+ iter);
            for(int i=0;i<numLaunched; i++)
            {
                Vector2 b = newTargetAttempt - spotsSoFar[i];
                if(b.magnitude < 36)
                {
                    conflict = true;
                }
            }
        }



        spotsSoFar[numLaunched] = newTargetAttempt;
        numLaunched++;



        GameObject projGameobj = (GameObject.Instantiate(Resources.Load("battleBomb32")) as GameObject);
        battleBomb projScript = projGameobj.GetComponent<battleBomb>();
        projScript.velocity = direction.normalized*48;
        // Each bomb takes the current ttt, and the next bomb gets 5 / N more. With N = 12 the
        // bombs get 1, about 1.42, then about 1.83, and so on.
        projScript.timeToImpact = ttt; ttt += 5f / (numLeft + numLaunched);
        projGameobj.transform.position = newTargetAttempt;


        GameObject arrow = GameObject.Instantiate(Resources.Load("felinaShootUp")) as GameObject;
        arrowBouncer arwScript = arrow.GetComponent<arrowBouncer>();
        arwScript.transform.position = parent.truePos;

        arwScript.truePos = parent.truePos;

        // Both spawned objects move along the normalized enemy direction at speed 48.
        arwScript.initialVelocity = direction.normalized * 48;
        arwScript.lifetime = 0.5f;
        arwScript.parent = parent;
        arwScript.initialH = parent.drawer.drawBodyHeight;
        soundPlayer.PlaySound(22);
        soundPlayer.PlaySound(23);

    }
    float ttt = 1;

    /// <summary>
    /// Takes the closest enemy within 500. When the drag point is within 4000 of that enemy's home,
    /// it aims there and finishes aiming; with no enemy it leaves the aim unset.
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
            parent.aimingPower = this;
            direction = (target.GetHome() - parent.GetCurrentDragPoint()).normalized;
            FinishAiming();
        }
    }
}
