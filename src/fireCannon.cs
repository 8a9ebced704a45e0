/*
 * Fires a cannonball from a deployed cannon after a chosen fuse delay, then resolves its flight
 * and blast. While aiming, the unit must have its cannon deployed; the body frame follows the
 * mouse, and a click stores the firing direction. StartAbility starts a countdown equal to the
 * fuse, which ButtonPressed cycles, and ActUpdate calls Fire when it runs out. From then on
 * UseUpdate moves the shot each frame and checks its path. The first blocking hit ends the act at
 * the map edge, lets a dodging unit react, or explodes and damages units around the impact.
 */
using UnityEngine;

[System.Serializable]
public class fireCannon : ability 
{
    bool pressing = false;

    int fuse = 0;

    SpriteRenderer sr;

    public fireCannon () : base () {
        code = 5;
        totalCooldown = 0;
        autoRadius = 64;
        name = "Fire Cannon";
        description = "Unit fires its \ndeployed cannon..";
	}

    bool alreadyFired = false;

    Sprite[] frames;

	public override void Reset()
	{
        alreadyFired = false;

        // The frames of the deployed sheet are indexed by the value from tools.TrueAngleInt in
        // AimUpdate and StartAbility.
        frames = Resources.LoadAll<Sprite>("mobs/cannoneer_deployed");

        if (sr == null)
        {
            // Fetched once, then reattached on each Reset to the drawn body when present,
            // otherwise to the unit.
            sr = spriteRef.GetSpriteObject("deployFireCannonSR").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }

        if(parent.drawer.drawBody != null)
        {
            sr.transform.parent = parent.drawer.drawBody;
        }
        else
        {
            sr.transform.parent = parent.transform;
        }
        
        sr.sprite = null;

		code = 5;
        totalCooldown = 0;
        autoRadius = 64;
        name = "Fire Cannon";
        // Base blast damage, replacing the field default of 20; the outer ring of the blast deals
        // half of it.
        damage = 12;
        // The wind-up starts at 0.7 and shortens in proportion to the owner's speed.
        fullTimer = .7f - GetParentMan().speed * .013f / 3;

        description = "Unit fires its \ndeployed cannon..";
        canUseAuto = false;
        // Every Reset returns the fuse to no delay.
        fuse = 0;
	}

    public GameObject cannonball;

    Vector2 ctruepos;

    float speed;
    /// <summary>
    /// Shot speed in units per second. Fire copies it into speed, which UseUpdate moves the shot
    /// by.
    /// </summary>
    float shotVelocity = 1300;
    public Vector2 direction = Vector2.one;
    float timer = 1;
    float fullTimer = 1;
    int damage = 20;
    Vector2 origin = new Vector2(0, 6);
    public override void AimUpdate()
    {
        // Aiming needs a deployed cannon. Without one the aim is cancelled and no ability stays
        // selected.
        if(parent.cannoneerDeployed == false)
        {
            parent.aimingPower = null;
            CancelAim();
            return;
        }

        SetWeaponSprite(null);
        Vector2 mp;
        mp = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        sr.sprite = null;

        SetReticle(0, 0, 0);

        // The frame comes from tools.TrueAngleInt with 8, applied to the vector to the mouse, so
        // the body sprite turns toward the cursor.
        int n = tools.TrueAngleInt(mp - parent.truePos, 8);

        parent.drawer.body.GetComponent<mobDrawer>().SetSprite(frames[n]);

        if (Vector2.Distance(mp, parent.truePos) > 0)
        {
            // The reticle is cast 2000 units toward the mouse and stops at the first obstacle on
            // the justObstMask layers.
            float r = 2000;
            if (reticle != null)
            {
                Vector2 targ = parent.truePos + (mp - (parent.truePos)).normalized * r;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos + origin, targ, abilityPrefabs.inst.justObstMask);
                if (hit.collider != null)
                {
                    targ = hit.point;
                }

                reticle.transform.position = tools.RoundVector(targ, -80);
            }
            // One click outside the GUI arms and confirms in the same frame; the reticle is then
            // parked far off-screen.
            if (unit.mouseClick && uiCam.overlapGUI == false)
            {
                pressing = true;
            }
            if (unit.mouseClick && uiCam.overlapGUI == false && pressing == true)
            {
                direction = (mp - parent.truePos).normalized;

                if (reticle != null)
                {
                    reticle.transform.position = new Vector3(-10000, 0, 0);
                }

                ResetWeaponSprite();
                FinishAiming();

                sr.sprite = null;

                pressing = false;
            }
            else if (unit.mouseClick == true)
            {
                pressing = false;
            }
        }
        else if (reticle != null)
        {
            reticle.transform.position = new Vector3(-10000, 0, 0);
        }

        // The sprite's local z is 1 when the mouse is above the unit and -1 otherwise, and
        // facingUp follows the same test.
        if(mp.y > parent.truePos.y)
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
        UseUpdate();
        if (alreadyFired == false)
        {
            // With fuse 0 the timer is already negative after the first frame, so the shot leaves
            // at once. Each fuse step adds one second.
            timer -= unit.fdt();

            if (timer < 0)
            {
                Fire();
                alreadyFired = true;
                timer = .5f;
            }
        }
    }

    public override void StartAbility()
    {
        int n = tools.TrueAngleInt(direction, 8);
        parent.drawer.body.GetComponent<mobDrawer>().SetSprite(frames[n]);

        if (cannonball != null)
        {
            Destroy(cannonball);
        }

        timer = fuse;
    }

    /// <summary>
    /// Each press adds a second of delay, wrapping from 5 back to 0.
    /// </summary>
    public override void ButtonPressed()
    {
        fuse++;

        if(fuse > 5)
        {
            fuse = 0;
        }
    }

    public void UseUpdate()
    {
        if (cannonball != null)
        {
            mob.mobActing = true;

            // The cast spans exactly this frame's travel, so colliders between this frame's and
            // the next frame's positions are found.
            RaycastHit2D[] hits = Physics2D.RaycastAll(ctruepos, direction, speed * unit.fdt(), abilityPrefabs.inst.fullObstHitMask);
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit2D hit = hits[i];
                if (hit.collider != null)
                {
                    // Colliders belonging to the owner are ignored. The break below stops at the
                    // first other collider in the returned array.
                    if (hit.collider.transform.parent != parent.transform)
                    {
                        unit u = hit.collider.transform.parent.GetComponent<unit>();
                        if (u == null || u != parent)
                        {

                            if (hit.collider.tag == "edgeOfMap")
                            {
                                cannonball.GetComponent<ParticleSystem>().Stop();
                                parent.FinishActAbility();
                            }
                            else if (u != null && u.behavior != null && u.behavior.dodgeCannons == true)
                            {
                                u.behavior.CannonHit();
                            }
                            else
                            {
                                camScript.inst.StartRumble(7, .3f, 30);
                                Debug.Log("1");
                                // A damageable component is looked up on the collider first, then
                                // on its parent.
                                if (hit.collider.GetComponent<damageable>() != null)
                                {
                                    hit.collider.GetComponent<damageable>().CannonHit();
                                }
                                else if (hit.collider.transform.parent.GetComponent<damageable>() != null)
                                {


                                    hit.collider.transform.parent.GetComponent<damageable>().CannonHit();
                                }

                                GameObject newsplode = Instantiate(Resources.Load<GameObject>("cannonSplode"), hits[i].point, Quaternion.identity);

                                soundPlayer.PlayFromResources("sounds/cannonhit", 1, 1);
                                newsplode.transform.localScale = Vector2.one * 2;
                                newsplode.transform.position = hits[i].point;

                                cannonball.transform.position = hits[i].point;

                                // Splash damage: units within half the 32-unit blast radius take
                                // full damage, and others within the radius take half, rounded.
                                // With damage 12, a unit 10 units from the impact takes 12 and one
                                // 20 units away takes 6.
                                foreach (Collider2D col in Physics2D.OverlapCircleAll(hits[i].point, blastRadius, abilityPrefabs.inst.justHitBoxMask))
                                {
                                    unit cannonHitUnit = col.transform.parent.GetComponent<unit>();
                                    if (cannonHitUnit != null)
                                    {
                                        Vector2 offset = cannonHitUnit.truePos - hits[i].point;
                                        if (offset.magnitude < blastRadius/2)
                                        {
                                            cannonHitUnit.Damage(this, damage, parent);
                                        }
                                        else
                                        {
                                            cannonHitUnit.Damage(this, Mathf.RoundToInt(((float)damage) / 2), parent);
                                        }
                                    }
                                }
                                

                                cannonball.GetComponent<ParticleSystem>().Stop();
                                parent.FinishActAbility();

                            }

                            break;
                        }
                    }
                }
            }

            // The shot advances only after the collision checks for this frame.
            ctruepos += direction * unit.fdt() * speed;
            cannonball.transform.position = tools.RoundVector(ctruepos, 0.01f * ctruepos.y);
        }
    }

    float blastRadius = 32;

    void Fire()
    {
        // Copying the shot speed here is what lets UseUpdate start moving the ball.
        speed = shotVelocity;
        mob.mobActing = true;
        camScript.inst.StartRumble(1, .1f, 30);

        soundPlayer.PlayFromResources("sounds/cannonshot", 1, 1);
        
        alreadyFired = true;
        cannonball = GameObject.Instantiate(Resources.Load<GameObject>("cannoneer_shot_particles"), parent.transform.position, Quaternion.identity);
        // The shot starts one frame's travel ahead of the unit, and the muzzle blast is placed 18
        // units along the aim direction.
        ctruepos = parent.transform.position + (Vector3)(direction * unit.fdt() * shotVelocity);
		cannonball.transform.position = tools.RoundVector(ctruepos, 0.01f * ctruepos.y);

        GameObject newsplode = Instantiate(Resources.Load<GameObject>("valkyrieSplode"), tools.RoundVector((Vector2)parent.transform.position + direction.normalized * 18, 0.01f * ctruepos.y), Quaternion.identity);
        newsplode.transform.localScale = Vector2.one * 1;
    }
}
