/*
 * Runs a timed volley ability. While aiming, it turns a bow sprite and an obstacle-clipped reticle
 * toward the mouse, and a click confirms the aim. Once acting, it waits a windup and then fires a
 * series of shots: the first shot locks the nearest enemy's position, and every arrow lands at a
 * random point within 32 units of that spot. Reset must run before aiming or acting because it
 * creates and parents the bow sprite and refills the shot count. StartAbility then seeds the
 * random generator and arms the timer that ActUpdate counts down, and Fire spawns each arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class aerialShot : ability {
	bool pressing;

	/// <summary>
	/// Bow renderer, created once in Reset and reused; it is hidden by setting its sprite to null,
	/// not destroyed.
	/// </summary>
	SpriteRenderer sr;
	private bool alreadyFired;

    public bool explosive;

	private float arrowVelocity = 400.0f;

	private float arrowTimer = 10.0f;
	
	public Vector2 direction = Vector2.one;

    /// <summary>
    /// Countdown shared by ActUpdate and Fire: it holds the windup before the first shot, then the
    /// gap between shots, then the wait before the ability ends.
    /// </summary>
    float timer = 1.0f;

	float fullTimer = 0.4f;

    public int fullNum = 10;

    int numLeft = 4;

    int damage = 1;

    Vector2 origin = new Vector2(0,6);

    float shotTime = 0.15f;

    /// <summary>
    /// Spot locked by the first shot. Vector2.zero means nothing is locked, so a target standing
    /// exactly at the world origin is treated as unlocked on every shot.
    /// </summary>
    Vector2 targetSpot = Vector2.zero;
	

    public override void Reset()
    {
        alreadyFired = false;
        
        if(sr == null)
        {
            sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }
        // With a draw body the bow is parented to it and moves with the drawn body; otherwise it
        // moves with the unit's own transform.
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

        name = "Barrage";

        damage = 1;
        // Speed * 0.004333333 comes off 0.7, for example speed 100 gives 0.7 - 0.433 = 0.267.
        fullTimer = 0.7f - GetParentMan().speed * 0.004333333f;

        description = "Felina fires a volley at a unit's rough location. Requires no vision.";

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
				// Projects the reticle 2000 units along the aim line, then pulls it back to the
				// first obstacle that the linecast from truePos plus origin hits on justObstMask.
				Vector2 newPos = parent.truePos + (TargetPoint - parent.truePos).normalized*rmax;
				
				RaycastHit2D hit = Physics2D.Linecast(parent.truePos + origin, newPos, abilityPrefabs.inst.justObstMask);
				
				if (hit.collider != null)
				{
					newPos = hit.point;
				}
                reticle.transform.position = tools.RoundVector(newPos, -80f);
            }

            // Both checks pass on the same frame for a click outside the GUI, so such a click
            // confirms the aim at once; a click over the GUI only clears pressing.
            if (unit.mouseClick && !uiCam.overlapGUI)
            {
                pressing = true;
            }
            if (unit.mouseClick && !uiCam.overlapGUI && pressing)
            {
                direction = (TargetPoint - parent.truePos).normalized;

                if (reticle != null)
                {
                    // Moving the reticle to x = -10000 hides it without destroying it.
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

            // After each shot the timer is set to shotTime, so 10 shots take one windup of
            // fullTimer followed by nine 0.15-second gaps.
            if (timer < 0)
            {
                Fire();
                alreadyFired = true;
                timer = shotTime;
            }
        }
        else
        {
            // With no shots left, the timer runs down once more, about 0.15 seconds after the last
            // shot, and then the ability ends.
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
        // The seed is built from battle ID, turn number and save-name length, so the random draws
        // repeat for the same battle, turn and save.
        Random.InitState(parent.battleID + manager.turnNumber + fgm.CurrentSave().saveName.Length);
        // Clearing the locked spot makes the first Fire pick a fresh target.
        targetSpot = Vector2.zero;


        clickPos = Vector2.one;


        unit target = tracking;

        if (target != null)
        {
            Vector2 targetPt = target.truePos;

            direction = (targetPt - parent.truePos).normalized;
           
        }
		
		SetWeaponSprite(null);


        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
        timer = fullTimer;
		
        float multi = -1;

        // A bow parented directly under a transform that has a unit component sits 6 units up;
        // under a draw body it sits 1 unit down.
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
        // Adding numLeft gives each shot its own reproducible seed, so the scatter differs from
        // shot to shot but repeats for the same turn.
        Random.InitState(parent.battleID + manager.turnNumber + fgm.CurrentSave().saveName.Length + numLeft);
        unit target = null;

        clickPos = Vector2.one;
       
        target = aiTools.FindClosestEnemy(parent, 5000, true, false, false);
            
        Vector2 targetPt = targetSpot;

        //craziness
        if(target != null && targetSpot == Vector2.zero)
        {
            targetPt = target.truePos;
            
            targetSpot = targetPt;
            targetPt += Random.insideUnitCircle * 32;

            direction = (targetPt - parent.truePos).normalized;
        }

        // With no enemy within 5000 units and no locked spot, the ability ends at once. After a
        // spot is locked, later shots keep landing there even if no enemy is found.
        if (target == null && targetSpot == Vector2.zero)
        {
            sr.sprite = null;
            parent.FinishActAbility(false);

            ResetWeaponSprite();

            return;
        }

        // Runs on every shot once a spot is locked, including the shot that just locked it, so
        // each arrow aims at a fresh random point within 32 units of the spot.
        if (targetSpot != Vector2.zero)
        {
            targetPt = targetSpot + Random.insideUnitCircle * 32;
            
            direction = (targetPt - parent.truePos).normalized;
        }

		camScript.inst.StartRumble(1, 0.1f, 30);


        numLeft--;
        timer += fullTimer;

        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), true);

		GameObject arrow;
		
		if(!explosive)
		{
			arrow = Instantiate(Resources.Load("aerialArrow")) as GameObject;
			
			arrow.GetComponent<arrowBouncer>().overrideSoundName = "sounds/hit04";
			
			// A draw below 3 from the range 0 to 5 happens about 60% of the time, so most plain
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

        // Flight time of an upward launch at initialHV that falls back to its start height under
        // negative gravity. For example, with 400 and gravity -800, t = 800 / 800 = 1 second.
        float t = 2 * arrw.initialHV / (arrw.gravity * -1);


        arrw.initialVelocity = direction.normalized * (targetPt - parent.truePos).magnitude * (1.0f / t);

        arrw.lifetime = 10;


        arrw.parent = parent;
        arrw.damage = damage;

        
        arrw.numBounces = 0;

		// Whenever an enemy was found, the launch speed is recomputed below and replaces the
		// estimate above. The clock reseed makes later draws depend on real time until the next
		// shot reseeds.
		if(target != null)
		{
            DateTime d = System.DateTime.Now;
            Random.InitState(d.Millisecond + 1000 * d.Second);
			Vector2 dt = targetPt;
			
			

			
			float dist = (dt - (Vector2)parent.truePos).magnitude;
			
			float g = arrw.gravity;
			float initY = arrw.initialH;
			
			float v = arrw.initialHV;

			// Positive root of g*t^2 + v*t + initY = 0, the time for the height to drop from initY
			// to zero. With g negative, the minus branch over 2g gives a positive value; speed is
			// then distance over twice it.
			float time = (-Mathf.Sqrt(Mathf.Pow(v, 2) - 4*(g)*(initY)) - v)/(2*g);
			
			float speedG = dist/(2*time);
			
			arrw.initialVelocity = direction.normalized*speedG;
		}

        soundPlayer.PlayFromResources("sounds/bowFire");

    }



    public override void AIEvaluateChild(int queuePoint)
    {
        unit possTarget = aiTools.FindClosestEnemy(parent, 500, false, false, false);
		
		if(possTarget == null)
		{
			return;
		}

        // The range limit is arrowVelocity * arrowTimer, 400 * 10 = 4000 units, measured from the
        // drag point to the enemy's home. Setting tracking lets StartAbility aim at this enemy.
        if (possTarget != null && Vector2.Distance(parent.GetCurrentDragPoint(), possTarget.GetHome()) < arrowVelocity * arrowTimer)
        {
			parent.aimingPower = this;
			tracking = possTarget;
            direction = (possTarget.GetHome() - parent.GetCurrentDragPoint()).normalized;
            FinishAiming();
        }
    }

  
}
