/*
 * Runs a single flaming-arrow shot. Aiming turns a bow sprite and an obstacle-clipped reticle
 * toward the mouse. Once acting, it waits a speed-based windup, fires one arrow at a random point
 * within 32 units of the nearest enemy, and ends shortly after. Reset must run first because it
 * creates and parents the bow sprite and sets the shot count to one. StartAbility points the bow
 * toward the owner's aggro target, seeds the random generator and arms the timer that ActUpdate
 * counts down.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class burningshot : ability {
	bool pressing;

	SpriteRenderer sr;
	private bool alreadyFired;

    public bool explosive;

	private float arrowVelocity = 400.0f;

	private float arrowTimer = 10.0f;
	
	public Vector2 direction = Vector2.one;

    float timer = 1.0f;

	float fullTimer = 0.4f;

    /// <summary>
    /// One shot per use, so the act phase is one windup, one Fire and a final 0.15-second wait.
    /// </summary>
    public int fullNum = 1;

    int numLeft = 4;

    int damage = 1;

    Vector2 origin = new Vector2(0,6);

    float shotTime = 0.15f;

    /// <summary>
    /// Aim spot locked by Fire. Vector2.zero stands for no spot, and StartAbility clears it before
    /// each use.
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

        name = "Burning Shot";

        damage = 1;
        // The delay starts at 0.7 and shortens in proportion to the owner's speed.
        fullTimer = 0.7f - GetParentMan().speed * 0.004333333f;

        description = "Felina fires a flaming arrow at a unit's rough location. Requires no vision.";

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
        // Alpha is set back to fully opaque on every frame while acting.
        tools.SetAlpha(sr, 1);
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
        // The seed is built from battle ID, turn number and save-name length, so the draws repeat
        // for the same battle, turn and save.
        Random.InitState(parent.battleID + manager.turnNumber + fgm.CurrentSave().saveName.Length);
        targetSpot = Vector2.zero;


        clickPos = Vector2.one;


        // The bow faces the owner's aggro target here; with none, the direction left from aiming
        // is kept.
        unit target = parent.aggroTarget;

        if (target != null)
        {
            Vector2 targetPt = target.truePos;

            direction = (targetPt - parent.truePos).normalized;
           
        }
		
		SetWeaponSprite(null);


        // A fixed bow sprite is loaded instead of an angle-based one, and its right axis is turned
        // to point up.
        sr.sprite = Resources.Load<Sprite>("felinabow");
        sr.transform.right = Vector2.up;
        timer = fullTimer;
		
        float multi = -1;

        // A bow under a transform with a unit component sits 6 units up; under a draw body it sits
        // 1 unit down.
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
        // With the default fullNum of 1, numLeft is 1 on this call, so the seed is the
        // StartAbility seed plus one.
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

        // With no enemy within 5000 units and no locked spot, the ability ends without firing.
        if (target == null && targetSpot == Vector2.zero)
        {
            sr.sprite = null;
            parent.FinishActAbility(false);

            ResetWeaponSprite();

            return;
        }

        // Runs right after a lock as well, so the arrow aims at a random point within 32 units of
        // the locked spot.
        if (targetSpot != Vector2.zero)
        {
            targetPt = targetSpot + Random.insideUnitCircle * 32;
            
            direction = (targetPt - parent.truePos).normalized;
        }

		camScript.inst.StartRumble(1, 0.1f, 30);


        numLeft--;
        timer += fullTimer;

		GameObject arrow;
		
		if(!explosive)
		{
			arrow = Instantiate(Resources.Load("aerialFlamingArrow")) as GameObject;
			
			arrow.GetComponent<arrowBouncer>().overrideSoundName = "sounds/hit04";
			
			// Plain arrows use the flaming prefab. About 60% of them, those drawing below 3 from
			// the range 0 to 5, get hit05, and the rest get hit04.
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

        // The spawned prefab must carry a TrailRenderer on itself or a child, or Clear throws.
        // Clearing drops any trail points before the arrow is placed.
        var arrowTrail = arrow.GetComponentInChildren<TrailRenderer>();

        arrowTrail.Clear();


        arrw.transform.position = parent.truePos;

        arrw.truePos = parent.truePos;
        arrw.initialH = parent.drawer.drawBodyHeight;
        arrw.initialHV = arrowVelocity;

        // Flight time of a vertical launch at 400 that returns to its start height. With gravity
        // -800 it would be 1 second, making the horizontal speed equal to the distance.
        float t = 2 * arrw.initialHV / (arrw.gravity * -1);


        arrw.initialVelocity = direction.normalized * (targetPt - parent.truePos).magnitude * (1.0f / t);

        arrw.lifetime = 10;


        arrw.parent = parent;
        arrw.damage = damage;

        
        arrw.numBounces = 0;

		// When an enemy was found, the launch speed is recomputed from the launch height and
		// replaces the estimate above. The clock reseed makes later draws depend on real time.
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
			// to zero. With g negative, the minus branch over 2g stays positive, and speed is
			// distance over twice it.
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

        // The AI range limit is 400 * 10 = 4000 units from the drag point to the enemy's home.
        // Tracking is not set because StartAbility reads the aggro target.
        if (possTarget != null && Vector2.Distance(parent.GetCurrentDragPoint(), possTarget.GetHome()) < arrowVelocity * arrowTimer)
        {
			parent.aimingPower = this;
            direction = (possTarget.GetHome() - parent.GetCurrentDragPoint()).normalized;
            FinishAiming();
        }
    }

  
}
