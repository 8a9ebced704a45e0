/*
 * Runs a rain-of-arrows ability. Aiming turns a bow sprite and an obstacle-clipped reticle toward
 * the mouse. Once acting, it fires arrows in bursts of five until fullNum arrows are spent. Each
 * arrow ignores targets and lands at a random point in a ring 22 to 95 units around the owner,
 * with a launch speed derived from that distance. Reset must run first because it creates and
 * parents the bow sprite and refills the arrow count; StartAbility arms the windup that ActUpdate
 * counts down, and Fire spawns each arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class arrowRain : ability {
	bool pressing;

	SpriteRenderer sr;
	private bool alreadyFired;

    public bool explosive;

	/// <summary>
	/// Upward launch speed for every arrow. Together with arrowTimer it also gives the AI range
	/// limit, 250 * 10 = 2500 units.
	/// </summary>
	private float arrowVelocity = 250.0f;

	private float arrowTimer = 10.0f;
	
	public Vector2 direction = Vector2.one;

    float timer = 1.0f;

	float fullTimer = 0.4f;

    /// <summary>
    /// Arrows per use. ActUpdate spends them five at a time, so 80 arrows make 16 bursts and
    /// numLeft reaches exactly zero.
    /// </summary>
    public int fullNum = 80;

    int numLeft = 4;

    int damage = 1;

    Vector2 origin = new Vector2(0,6);

    float shotTime = 0.08f;

    /// <summary>
    /// Outer radius of the landing ring around the owner; Fire fixes the inner radius at 22.
    /// </summary>
    float spread = 95;

    Vector2 targetSpot = Vector2.zero;
	

    public override void Reset()
    {
        alreadyFired = false;
        
        if(sr == null)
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
		autoRadius = 5000.0f;

        numLeft = fullNum;

        name = "???";

        damage = 1;
        // The delay starts at 0.7 and shortens in proportion to the owner's speed.
        fullTimer = 0.7f - GetParentMan().speed * 0.004333333f;

        description = "???";

        ignoreColliders = true;

        ignoreForContinue = false;

        totalCooldown = 0;
		
    }
	
	
	public override void AimUpdate()
    {
        SetWeaponSprite(null);

        Vector2 TargetPoint = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(TargetPoint - parent.truePos), false);
		
		SetReticle(0, 0, 0);
		
        if (Vector2.Distance(TargetPoint, parent.truePos) > 0)
        {
            //normal
            float rmax = 2000;

            

            if (reticle != null)
            {
				Vector2 newPos = parent.truePos + (TargetPoint - parent.truePos).normalized*rmax;
				
				RaycastHit2D hit = Physics2D.Linecast(parent.truePos + origin, newPos, abilityPrefabs.inst.justObstMask);
				
				if (hit.collider != null)
				{
					newPos = hit.point;
				}
                reticle.transform.position = tools.RoundVector(newPos, -80f);
            }

            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                pressing = true;
            }
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {
                direction = (TargetPoint - parent.truePos).normalized;

                if (reticle != null)
                {
                    reticle.transform.position = new Vector3(-10000, 0,0);
                }

                ResetWeaponSprite();

                FinishAiming();


                sr.sprite = null;

                soundPlayer.PlayFromResources("confirm");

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

        if (TargetPoint.y > parent.truePos.y)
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
        overrideCharDirection = true;
        mob.mobActing = true;

        if (numLeft > 0)
        {
            timer -= unit.fdt();

            if (timer < 0)
            {
                // Each timer expiry fires five arrows back to back, then waits shotTime, 0.08
                // seconds, before the next burst.
                Fire();
                Fire();
                Fire();
                Fire();
                Fire();
                alreadyFired = true;
                timer = shotTime;
            }
        }
        else
        {
            // After the last burst, the timer runs down once more before the ability ends.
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
        Debug.Log("aer1");
		Debug.Log("aer2");

        // The 0.01 offset keeps the direction defined when the click lands exactly on the owner:
        // the difference is then (0.01, 0.01), which normalizes to the diagonal.
        Vector2 tooFast = clickPos + (Vector2.one * 0.01f);

        direction = (tooFast - parent.truePos).normalized;
		
		SetWeaponSprite(null);


        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
        timer = fullTimer;
		
        float multi = -1;

        if (sr.transform.parent.GetComponent<unit>() != null)
        {
            multi = 6f;
        }
        if (direction.y > 0)
        {
            sr.transform.localPosition = new Vector3(0, multi, 1);

            parent.facingUp = true;
        }
        else
        {
            sr.transform.localPosition = new Vector3(0, multi, -1);

            parent.facingUp = false;

        }
    }

    void Fire()
    {
        Debug.Log("firing");

        // targetSpot takes the click position, but targetPt is replaced below, so the landing
        // point does not depend on the click.
        targetSpot = clickPos;


        Vector2 targetPt = targetSpot;

        Vector2 spreadDir = Random.insideUnitCircle.normalized;

        // Landing distance is 22 plus a random 0 to 73 units in a random direction, so every arrow
        // lands 22 to 95 units from the owner. For example, a draw of 40 gives 62 units.
        targetPt = parent.truePos + spreadDir * 22 + spreadDir * Random.Range(0.0f, spread - 22.0f);

        direction = (targetPt - parent.truePos).normalized;

		camScript.inst.StartRumble(1, 0.1f, 30);


        numLeft--;
        timer += fullTimer;

        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);

		GameObject arrow;
		
		if(!explosive)
		{
			arrow = Instantiate(Resources.Load("aerialArrow")) as GameObject;
			
			arrow.GetComponent<arrowBouncer>().overrideSoundName = "sounds/hit04";
			
			// A draw below 3 from the range 0 to 5 comes up about 60% of the time, so most plain
			// arrows use hit05 and the rest use hit04.
			if(UnityEngine.Random.Range(0, 5.0f) < 3.0f)
			{
				arrow.GetComponent<arrowBouncer>().overrideSoundName = "sounds/hit05";
			}
         
		}
		else
		{
			arrow = Instantiate(Resources.Load("arrowBouncer")) as GameObject;  
		}
		
		
        
        arrowBouncer arrw = arrow.GetComponent<arrowBouncer>();

        arrw.transform.position = parent.truePos;

        arrw.truePos = parent.truePos;
        arrw.initialH = parent.drawer.drawBodyHeight;
        arrw.initialHV = arrowVelocity;

        float t = 2 * arrw.initialHV / (arrw.gravity * -1);


        arrw.initialVelocity = direction.normalized * ( targetPt - (Vector2)parent.truePos).magnitude * (1.0f / t);

        arrw.lifetime = 10;


        arrw.parent = parent;
        arrw.damage = damage;

        
        arrw.numBounces = 0;

        // The seed set here, after this shot's draws, governs the next Fire call's draws. The
        // 60000 * numLeft term keeps the five calls of one burst, which can share a clock reading,
        // on different seeds.
        DateTime d = System.DateTime.Now;
        // The clock and the shot count reseed the generator every shot, so each landing point
        // depends on real time and shots left, not on the battle state.
        Random.InitState(d.Millisecond + 1000 * d.Second + 60000 * numLeft);
        Vector2 dt = targetPt;

        float dist = (dt - (Vector2)parent.truePos).magnitude;

        float g = arrw.gravity;
        float initY = arrw.initialH;

        float v = arrw.initialHV;

        // Positive root of g*t^2 + v*t + initY = 0, the time for the height to fall from initY to
        // zero. With g negative, the minus branch over 2g stays positive, and the horizontal speed
        // is the distance over twice that time.
        float time = (-Mathf.Sqrt(Mathf.Pow(v, 2) - 4*(g)*(initY)) - v)/(2*g);

        float speedG = dist/(2*time);

        arrw.initialVelocity = direction.normalized*speedG;

        soundPlayer.PlayFromResources("sounds/bowFire");

    }



    public override void AIEvaluateChild(int queuePoint)
    {
        unit possTarget = aiTools.FindClosestEnemy(parent, 500, false, false, false);
		
		if(possTarget == null)
		{
			return;
		}

        // The range check uses 2500 units from the drag point to the enemy's home. Only a
        // direction is stored, and Fire computes its own direction for each arrow.
        if (possTarget != null && Vector2.Distance(parent.GetCurrentDragPoint(), possTarget.GetHome()) < arrowVelocity * arrowTimer)
        {
			parent.aimingPower = this;
            direction = (possTarget.GetHome() - parent.GetCurrentDragPoint()).normalized;
            FinishAiming();
        }
    }

  
}
