/*
 * Implements a spin slash that releases a slow, piercing shockwave toward the aimed point.
 * AimUpdate shows a rotating radial reticle and commits on click. On the first ActUpdate, DoSpin
 * spawns the spin animation, plays sounds and calls Fire, which launches an arrow object flagged
 * to pierce enemies at 100 units per second. ActUpdate then waits out init_timer, keeps the unit's
 * facing and the spinner's depth in step, and ends the action once the spinner object is gone.
 */
using UnityEngine;

[System.Serializable]
public class swordwave : ability
{
    SpriteRenderer sr;
    bool alreadyFired;
    bool prevFacing;

    GameObject spinner;

    float timer = 0.4f;
    float init_timer;

    bool spun_already;

    float knockBackV = 50;
    float knockUpV = 30;

    /// <summary>
    /// Radius of the aim ring and width of the spin trail.
    /// </summary>
    float radius = 38;

    float shot_velocity = 100;
    /// <summary>
    /// Countdown reset in DoSpin; its value chooses the spinner's depth and the unit's facing each
    /// frame.
    /// </summary>
    float tttimer = 0.3f;

    public swordwave()
    {
        name = "Swordwave";
        description = "Unit slashes, releasing a slow, long distance shockwave.";
    }
    protected override void _SetStats(man m)
    {
        numHits = -1;

        canUseAuto = false;

        totalCooldown = 3;
        damage = m.strength;
        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;

        // Example: range 2 gives 148, passed to the shot as rangeOut.
        range = 100 + (24 * m.range);
    }
    public override void Reset()
    {
        alreadyFired = false;

        if (sr == null)
        {
            // The spin-reticle sprite is created hidden once; each Reset reparents it to the drawn
            // body when there is one.
            sr = Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
            sr.GetComponent<Renderer>().enabled = false;
        }

        if (parent.drawer.drawBody != null)
        {
            sr.transform.parent = parent.drawer.drawBody;
        }
        else
        {
            sr.transform.parent = parent.transform;
        }
    }
    protected override void _CancelAim()
    {
        sr.GetComponent<Renderer>().enabled = false;
    }
    public override void AimUpdate()
    {
        // A ring of radius 38 centred on the unit, turning at −45 degrees per second.
        SetReticle(1, radius);
        reticle.transform.position = parent.transform.position;
        reticle.GetComponent<radialReticle>().degreesPerSecond = -45f;

        sr.GetComponent<Renderer>().enabled = false;
        if (unit.mouseClick && !uiCam.overlapGUI)
        {
            FinishAiming();
            sr.GetComponent<Renderer>().enabled = false;
            return;
        }
    }
    public override void StartAbility()
    {
        spun_already = false;
    }

    private void DoSpin()
    {

        SetWeaponSprite(null);

        spinner = Instantiate(Resources.Load<GameObject>("SwordwaveAnim"));

        spinner.transform.parent = parent.transform;
        spinner.transform.localPosition = new Vector3(0, 6, -0.1f);

        // Points the spinner's x axis at the click so the animation starts facing the aimed
        // direction.
        spinner.transform.right = clickPos - parent.Pos();



        TrailRenderer trail = spinner.transform.Find("Trail").GetComponent<TrailRenderer>();

        // The trail sits at half the radius with a full-radius width, so as the spinner turns it
        // sweeps the disc from the centre out to 38 units.
        trail.transform.localPosition = new Vector3((radius / 2), 0, 0);
        trail.startWidth = radius;
        trail.endWidth = 0;

        init_timer = 0.25f;

        tttimer = 0.07f;

        soundPlayer.PlaySound(17);          //this sound effect is just a wooosh sound
        soundPlayer.PlayFromResources("sounds/greyknightspin",1,1);
        Fire();

        prevFacing = parent.facingUp;
    }
    public override void ActUpdate()
    {
        // Any pending init_timer is spent first; after DoSpin this adds a 0.25 s pause before the
        // finish checks run.
        if (init_timer > 0)
        {
            init_timer -= unit.fdt();
            return;
        }
        if (spun_already == false)
        {


            DoSpin();
            
            spun_already = true;
        }

        tttimer -= unit.fdt();

        // Unity's == null is true for destroyed objects, so the action ends once the spinner is
        // destroyed, restoring the facing saved in DoSpin.
        if (spinner == null && spun_already)
        {
            parent.FinishActAbility();
            ResetWeaponSprite();

            parent.facingUp = prevFacing;
        }
        else
        {
            // While tttimer is between 0.15 and 0.29, the spinner sits at z 0.1 and the unit faces
            // up; otherwise it sits at z −0.1 facing down.
            if (tttimer >= 0.15f && tttimer < 0.29f)
            {
                spinner.transform.localPosition = new Vector3(0, 6, 0.1f);
                parent.facingUp = true;
            }else
            {
                parent.facingUp = false;
                spinner.transform.localPosition = new Vector3(0, 6, -0.1f);
            }
        }
    }
    void Fire()
    {
        alreadyFired = true;

        // The direction runs from the unit's position to clickPos and is normalised only after the
        // bow sprite has taken its angle.
        Vector2 dir_q = clickPos - parent.Pos();
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(dir_q), true);

        GameObject a = Instantiate(Resources.Load("SwordwaveShot")) as GameObject;
        dir_q = dir_q.normalized;

        a.GetComponent<arrow>().velocity = dir_q * shot_velocity;
        a.GetComponent<arrow>().truePos = parent.Pos();
        a.GetComponent<arrow>().team = parent.team;
        a.GetComponent<arrow>().damage = damage;
        a.GetComponent<arrow>().parent = parent;
        a.GetComponent<arrow>().tracking = tracking;


        a.transform.right = dir_q;


        a.GetComponent<arrow>().pierceEnemies = true;

        soundPlayer.PlayFromResources("sounds/bowFire", 1,1);
        a.GetComponent<arrow>().OverrideStart();
        a.GetComponent<arrow>().rangeOut = range;
    }



    public override void AIEvaluateChild(int queuePoint)
    {
        unit target = aiTools.FindClosestEnemy(parent, 500);


        if (target == null)
        {
            return;
        }
        // The target is the closest enemy within 500 units, accepted only if its home point is
        // within range and the line from the current drag point is clear.
        if (target != null && Vector2.Distance(parent.GetCurrentDragPoint(), target.GetHome()) < range)
        {
            RaycastHit2D r = Physics2D.Linecast(parent.GetCurrentDragPoint(), target.GetHome(), abilityPrefabs.inst.justObstMask);
            if (r.collider == null)
            {
                parent.aimingPower = this;
                // The shot fires toward clickPos, so it is aimed at the target here.
                Vector2 direction = (target.GetHome() - parent.GetCurrentDragPoint()).normalized;
                clickPos = target.GetHome();
                parent.spendingLeft = 0;
                FinishAiming();
            }
        }
    }
}
