/*
 * Shoots four bouncing arrows in turn at a tracked target or at the clicked point. AimUpdate turns
 * the bow toward the mouse, places the reticle and confirms on a click. StartAbility fixes the
 * first direction and waits fullTimer, which shrinks as the owner's speed grows. ActUpdate then
 * fires on each timer expiry until numLeft is spent. With a tracked target, Fire solves the arc's
 * flight time from the arrow's gravity, start height and upward speed, then sets the horizontal
 * speed from the distance to a jittered point on the target.
 */
using UnityEngine;

public class felinaBounceShot : ability
{
    bool pressing;
    SpriteRenderer sr;

    bool alreadyFired = false;

    float arrowVelocity = 400; float arrowTimer = 10;

    public Vector2 direction = Vector2.one;

    float timer = 1; float fullTimer = 0.4f;

    int numLeft = 4; int damage =5;

    Vector2 origin = new Vector2(0, 6);
    float shotTime = 0.5f;
    /// <summary>
    /// The sprite object is fetched once, but it is re-parented on every call to the draw body when
    /// present, otherwise to the unit's transform.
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
        // The wind-up starts at 0.7 and shortens in proportion to the owner's speed: speed 100
        // gives 0.7 - 0.43 = 0.27 s.
        fullTimer = 0.7f-GetParentMan().speed* 0.004333333f;

        description = "???";

        ignoreColliders = true;
        ignoreForContinue = false;
    }

    public override void AimUpdate()
    {
        SetWeaponSprite(null);
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        if (parent.drawer.wep)
        {
        }

        // The bow is angled toward the mouse every frame.
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(mousePos - parent.truePos));

        SetReticle(0, 0, 0);
        if (Vector2.Distance(mousePos, parent.truePos) > 0)
        {
            float maxDistance = 2000f;

            if (reticle != null)
            {
                
                // The reticle goes 2000 units toward the mouse, cut short at the first obstacle on
                // the line cast from six units above the owner.
                Vector2 reticleDestination = parent.truePos + (mousePos - parent.truePos).normalized*maxDistance;
                RaycastHit2D linecast = Physics2D.Linecast(parent.truePos+ origin, reticleDestination, abilityPrefabs.inst.justObstMask);

                if (linecast.collider != null)
                {
                    reticleDestination = linecast.point;
                }

                reticle.transform.position = tools.RoundVector(reticleDestination, -80);
            }

            // A click off the GUI sets pressing and is confirmed in the same frame; a click over
            // the GUI clears it.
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
    /// Fire adds fullTimer to timer, but the assignment after it replaces that value. The remaining
    /// shots therefore come shotTime = 0.3 s apart, and the act ends 0.3 s after the fourth shot.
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
                timer = shotTime;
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
        Debug.Log("starting");
        if (useAutoTrack == true && tracking != null)
        {
            unit trackingWho = tracking;

            if (trackingWho != null)
            {
                Vector2 predictedPoint = trackingWho.truePos;
                // Lead velocity is last frame's displacement over frame time. It is applied for
                // flight time plus the wind-up: at 800 units away and speed 100, that is 2 + 0.27
                // s.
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

        SetWeaponSprite(null);
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction));
        timer =  fullTimer ;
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
    /// Re-aims at the tracked target's current position, with no lead, or at the click point. It
    /// then spawns one bouncing arrow, which has damage 1 after Reset.
    /// </summary>
    void Fire()
    {
        unit target = null;
        if (useAutoTrack == true && tracking != null)
        {
            target = tracking;

            if (target != null)
            {
                Vector2 predictedPoint = target.truePos;
                direction = (predictedPoint - parent.truePos).normalized;
            }
        }
        else
        {
            direction = (clickPos - parent.truePos).normalized;
        }
        camScript.inst.StartRumble(1, 0.1f, 30);
        numLeft--;
        timer += fullTimer; 

        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);
        GameObject arrow = GameObject.Instantiate(Resources.Load("arrowBouncer")) as GameObject;

        arrowBouncer arwScript = arrow.GetComponent<arrowBouncer>();
        arwScript.transform.position = parent.truePos;

        arwScript.truePos = parent.truePos;
        arwScript.initialH = parent.drawer.drawBodyHeight;
        arwScript.initialVelocity = direction.normalized * arrowVelocity;
        // The upward speed is 400 / 3, about 133, and the lifetime is 10.
        arwScript.initialHV = arrowVelocity / 3;
        arwScript.lifetime = 10;
        arwScript.parent = parent;
        arwScript.damage = damage;

        if (target != null)
        {
            // Reseeds the shared UnityEngine.Random from the clock (seed 0 to 59999), then picks
            // an aim point within 34 units of the target.
            System.DateTime now = System.DateTime.Now;
            UnityEngine.Random.InitState(now.Millisecond+1000*now.Second);
            Vector2 aimPoint = target.truePos + UnityEngine.Random.insideUnitCircle *34;

            float dist = (aimPoint - parent.truePos).magnitude;
            float g = arwScript.gravity;
            float h = arwScript.initialH;
            float uu = arwScript.initialHV;

            // t is the root of g·t² + uu·t + h = 0 taken with the plus-sqrt term negated; with h =
            // 0 it reduces to t = -uu / g.
            float t = -(Mathf.Sqrt(Mathf.Pow(uu, 2) - 4 * g * h) + uu) / (2 * g);

            // The horizontal speed covers dist in 2t; for example, dist 300 and t 0.5 give 300.
            float hSpeed = dist / (2 * t);

            arwScript.initialVelocity = direction.normalized * hSpeed;
        }

        soundPlayer.PlaySound(22);
        soundPlayer.PlaySound(23);
    }

    /// <summary>
    /// When the closest enemy within 500 has its home within 400 * 10 = 4000 of the drag point,
    /// this aims there and finishes aiming.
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
