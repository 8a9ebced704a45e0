using UnityEngine;

[System.Serializable] 
public class interceptor : ability {

	bool hitYet=false;//has this ability hit someone yet
	unit hit=null;//the unit that was hit
	public Vector2 velocity;//positional velocity
	Vector2 originalDirection=Vector2.zero;//original direction of the velocity before we called it
	float fullTimer=1f;//The total amount of time it could properly take to traverse one tile? Something like that.
	float timer=1f;//time
	bool pressing=false;
	Vector2 swordOrigin=new Vector2(0f,6f);

	float chargeSpeed=170f;//What speed he charges at
	float acceleration=750f;//what his acceleration is
	float currentSpeed=0f;//For charge phase

	float drawBodyBaseVelocity=90f;//the base veloicty
	float noDamageTimer=0f;//what it says.
	float drawBodyBaseHeight=0f;//His base height should he not jump. However, if the kick actually hits its target, then he should have more hops.
	float drawBodyHeight=0f;//The actual height of the drawbody.
	float drawBodyVelocity=0f;//velocity of the drawbody?
	float drawBodyAcceleration=0f;//Acceleration of gavitty that slows him as he descends.
	float smokeTimer=0f;//length of the smoke
	float hopLength=0.3f;//How long his little steps up and down are.
	float stepTimer=0f;//The length of a footstep.
	float shotVelocity=280f;//How fast he explodes in the air.
	bool b=false;
	public float hitVelocity;//The velocity of the units in the air, should they get hit.

	bool alreadyFired=false;//has this ability been fired
	Vector2 newDirection;//New direction of the unit. Only important for tracking.
	public interceptor() {//Main starting part of using the ability



		code=4;//ability ID number
		totalCooldown=3;//cooldown
		name="Interceptor";//ability name
		description="Unit throws a crippling projectile to stop units in their tracks.";//description
		firesOver=true;//ability fires over terrain
	}

	protected override void _SetStats(man m) {
		numHits=1;//how many times this ability hits.
		totalCooldown=2;
		damage=m.strength;//damage is strength of manager/
		firesOver=true;
	}
	public override void Reset() {
		swordOrigin=new Vector2(0f,6f);
		hitYet=false;
		hit=null;
		// One charge covers 50 units at full speed: 50/170 is about 0.29 s, and adding hopLength
		// makes timer about 0.59 s.
		fullTimer=50f/chargeSpeed;
		timer=fullTimer+hopLength;
		smokeTimer=0f;
		autoRadius=48f;//radius of rectable for shadow
		range=200f;
	}

	public override void AimUpdate() {
		Vector2 mousePosition=Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		firesOver=true;
		SetReticle(0,0f,0);
		if(reticle.GetComponent<abilityReticle>()!=null)
			reticle.GetComponent<abilityReticle>().secondRange=50f;
		if(Vector2.Distance(mousePosition,parent.truePos)>0f) {

			float trueRange=range;
			if(reticle!=null) {
				// The reticle is cast along the cursor direction from the sword origin, which sits
				// 6 units above the unit, at full range.
				Vector2 destination=parent.truePos+swordOrigin+((mousePosition-(parent.truePos+swordOrigin)).normalized)*trueRange;
				RaycastHit2D hit=Physics2D.Linecast(parent.truePos+swordOrigin,destination,abilityPrefabs.inst.obstMask);
				float dist=50f;
				float distDif=0f;
				if(hit.collider!=null) {
					Vector2 dif2=hit.point-parent.truePos;
					dist=dif2.magnitude;
					// A blocker closer than 50 units shortens the whole reach by the shortfall. A
					// hit at 30 gives distDif -20 and a range of 180. The second reticle ring also
					// shrinks to 30.
					if(dist<50f) {
						distDif=dist-50f;
						if(reticle.GetComponent<abilityReticle>()!=null)
							reticle.GetComponent<abilityReticle>().secondRange=dist;//sets second range to distance
					}
				}


				if(distDif<0f) destination=parent.truePos+swordOrigin+((mousePosition-(parent.truePos+swordOrigin)).normalized)*(trueRange+distDif);



				// The second cast uses only hard obstacles, and the reticle stops at the first of
				// them.
				RaycastHit2D hit2=Physics2D.Linecast(parent.truePos+swordOrigin,destination,abilityPrefabs.inst.justObstMask);

				if(hit2.collider!=null) {
					destination=hit2.point;
				}

				reticle.transform.position=tools.RoundVector(destination,-80f);
			}
			if(unit.mouseClick && !uiCam.overlapGUI) {
				pressing=true;
			}



			// pressing is set earlier in this same frame, so any click that is not over the UI
			// fires right away.
			if(unit.mouseClick && !uiCam.overlapGUI && pressing) {
				velocity=(mousePosition-parent.truePos).normalized;

				FinishAiming();
				pressing=false;

			}
			else if(unit.mouseClick) pressing=false;

		}
		else if(reticle!=null) reticle.transform.position=new Vector3(-10000f,0,0);//random vector3 values setting the reticle position
	}//end of aim update

	public override void StartAbility() {
		alreadyFired=false;
		b=false;
		fullTimer=50f/chargeSpeed;
		timer=fullTimer+hopLength;
		// Halved, so the charge lasts about 0.29 s before the lance is thrown.
		timer/=2f;
		if(useAutoTrack && tracking!=null) {
			unit u=tracking;
			tracking=u;

			if(u!=null) {

				Vector2 trackPos;//a tracking target is set
				if(u.queuePoints>2 && u.currentPoint<u.queuePoints) {

					trackPos=u.truePos;
				}
				else {
					trackPos=u.truePos;
				}

				velocity=(trackPos-parent.truePos).normalized;
				originalDirection=velocity.normalized;
				// Every branch here sets trackPos to truePos. The direction has already been taken
				// from it above, so the knock-up check has no effect on the velocity.
				if(u.status.knockedUp && u.status.knockUpVelocity<0f) {
					Vector3 pos=u.GetDrawBody().localPosition;
					if(pos.y<15f) {
						trackPos=u.truePos;
					}

				}
			}
		}
		else velocity=(clickPos-parent.truePos).normalized;
		if(velocity.y>0f) { parent.facingUp=true; parent.drawer.currentState=1; }//facing upward when moving up
		else {
			parent.facingUp=false;
			parent.drawer.currentState=0;
		}
		if(velocity.x>0f) {
			parent.facingLeft=false;//set to right when moving right..
		}
		else {
			parent.facingLeft=true;//and left when moving left
		}
		parent.drawer.SetDisplacement();
		parent.drawer.animScale=4f;//animation starts.
		

		if(GetParentMan().currentWeapon!=null) {
			SetSword();//sets the charging sprite
		}
		drawBodyBaseHeight=parent.drawer.drawBody.localPosition.y;
		drawBodyHeight=drawBodyBaseHeight;
		drawBodyVelocity=drawBodyBaseVelocity;
		// This makes the hop come back to its base height after hopLength: v·t + a·t²/2 = 0 when a
		// = -2v/t.
		drawBodyAcceleration=-drawBodyVelocity * (2f/hopLength);
		if(parent.moving) {
			currentSpeed=parent.moveSpeed;
		}
		else currentSpeed=0f;
	}//end of starting the ability
	void SetSword() {
		parent.drawer.wep.transform.localScale=Vector3.one;
		parent.drawer.dontSetWeapon=true;
		Sprite foc=null;
		// The larger velocity axis picks the sprite. The indices used are 0 for right, 1 for up, 2
		// for left and 3 for down.
		if(Mathf.Abs(velocity.x)>Mathf.Abs(velocity.y)) {
			if(velocity.x>0) {
				foc=abilityPrefabs.inst.chargeWeapons[0];
			}
			else {
				foc=abilityPrefabs.inst.chargeWeapons[2];
			}
		}
		else {
			if(velocity.y>0) {
				foc=abilityPrefabs.inst.chargeWeapons[1];
			}
			else {
				foc=abilityPrefabs.inst.chargeWeapons[3];
			}

		}
		parent.drawer.wep.GetComponent<SpriteRenderer>().sprite=foc;
	}//end of setting sword

	public override void ActUpdate() {
		timer-=unit.fdt();
		if(!alreadyFired) {
			if(!b) {

				b=true;
			}
			drawBodyHeight=drawBodyBaseHeight;
			// Speed climbs only while time remains, and is then capped at 170. Above 65 percent of
			// that, the animation plays at the faster scale.
			if(currentSpeed<chargeSpeed && timer>0f) {
				currentSpeed+=(unit.fdt()*acceleration);
			}
			if(currentSpeed>chargeSpeed) currentSpeed=chargeSpeed;
			if(currentSpeed>chargeSpeed *0.65f) parent.drawer.animScale=2f;
			else parent.drawer.animScale=1f;

			smokeTimer-=unit.fdt();
			if(smokeTimer<0f) {
				GameObject g=(GameObject)Instantiate(abilityPrefabs.inst.kickSmoke);
				g.transform.position=tools.RoundVector((Vector2)(Random.insideUnitCircle*5f) + parent.truePos,parent.truePos.y*0.01f);
				smokeTimer=0.05f;

			}
			stepTimer-=unit.fdt();
			if(stepTimer<0f) { soundPlayer.PlaySound(16); stepTimer=0.16f; }





			newDirection=velocity;
			if(tracking!=null) {
				newDirection=(tracking.truePos-parent.truePos).normalized;
				// Homing stops for good once the target drifts more than 45 degrees from the first
				// heading. After that the unit keeps its original velocity.
				if(tools.GetAngleRadians(newDirection,originalDirection)>(Mathf.PI/4f) ||
					tools.AngleOverNinety(newDirection,originalDirection)) {
					tracking=null;
					newDirection=velocity;
				}//so the enemy can homing shot away from you maybe
			}

			parent.truePos+=(newDirection.normalized*(currentSpeed*unit.fdt()));
			if(timer<=0f) {
				Fire();
			}
		}
		else {
			// After firing, this second decrement makes the recovery time run down at twice the
			// frame rate.
			timer-=unit.fdt();
			if(timer<=0f) {
				parent.FinishActAbility(false);
				ResetWeaponSprite();
			}
		}
		parent.drawer.drawBodyHeight=drawBodyHeight;
	}//end of act update

	void Fire() {
		//place instantiated prefab for the interceptor lance heres...
		parent.AddKnockUpVelocity(45f);
		parent.AddKnockBackVelocity(((newDirection.normalized) *100f));
		soundPlayer.PlaySound(19);
		camScript.inst.doRumble(2f,0.35f);
		alreadyFired=true;
		GameObject g=(GameObject)Instantiate(Resources.Load("interceptorLance"));//this'll instantiate a new prefab for the projectile
		g.GetComponent<arrow>().velocity=newDirection.normalized*shotVelocity; //that projectile moves forward once being projected at whatever speed
		g.GetComponent<arrow>().truePos=parent.truePos;

		g.GetComponent<arrow>().team=parent.team;
		g.GetComponent<arrow>().damage=damage;
		g.GetComponent<arrow>().parent=parent;
		g.GetComponent<arrow>().tracking=tracking;//i would like to hope it can properly track enemies prefactoring aside.
		g.GetComponent<arrow>().OverrideStart();
		// Set after OverrideStart, so any range the arrow applies in its start is replaced with
		// 150.
		g.GetComponent<arrow>().rangeOut=150f;
	}
	bool RayTest(Vector2 origin) {
		// After a dodge, contact checks pause for 0.5 s so one dodged target is not hit on every
		// frame.
		if(noDamageTimer>0f) {
			noDamageTimer-=unit.fdt();
			return false;
		}

		// The ray reaches this frame's travel plus 5 units of margin, so fast frames cannot step
		// past a hitbox.
		RaycastHit2D[] hits=Physics2D.RaycastAll(parent.truePos+swordOrigin,velocity.normalized,currentSpeed*unit.fdt()+5f,
			abilityPrefabs.inst.obstHitboxMask);
		if(hits.Length>0) {
			for(int i=0;i<hits.Length;i++) {
				if(hits[i].collider==null) continue;
				if(hits[i].collider.transform.parent==null) continue;

				unit u=hits[i].collider.transform.parent.GetComponent<unit>();
				if(u!=null && parent.CanAttack(u) ) {
					if(parent.onlyAggro!=null) {
						if(parent.onlyAggro!=u) {
							continue;
						}
					}

					unit.DamageReturn r=u.Damage(this,damage,parent,default(Vector2),false,false);
					if(r==unit.DamageReturn.regular) {
						abilityPrefabs.SpawnHitEffect(1,u);
					}
					// Any hit that is not dodged, including a blocked one, counts as contact and
					// bounces the user back and up.
					if(r!=unit.DamageReturn.dodged) {
						hitYet=true;
						hit=u;
						drawBodyHeight=drawBodyBaseHeight;
						if(u.status!=null)
							u.AddKnockBackVelocity((hit.truePos-parent.truePos).normalized*20f);
						parent.AddKnockBackVelocity((parent.truePos-hit.truePos).normalized*40f);
						parent.AddKnockUpVelocity(70f);
					}
					else {
						noDamageTimer=0.5f;
						return false;
					}
					return true;
				}
				else if(u==null) {//if we hit a wall 

					hitYet=true;
					parent.AddKnockBackVelocity(((-velocity).normalized*50f));
					parent.AddKnockUpVelocity(70f);
					drawBodyHeight=drawBodyBaseHeight;
					return true;


				}

			}
		}
		return false;
	}
	public override void AIEvaluateChild(int queuePoint) {
		unit u;//u here is a target unit.

		Vector2 v=aiTools.TargetForAbility(parent,queuePoint,out u,5f,false);
		//Returns the Vector 2 for the last position that the targetting unit will be.
		//Finally grabs all of their positions and clocks them based on where they end up on their last turn.



		if(u==null) return;


		// The second lookup predicts the target further ahead, scaled by the two speeds and
		// divided by the distance. A Vector2.zero result means no target, and nothing is aimed.
		Vector2 v2=aiTools.TargetForAbility(parent,1+queuePoint //have to wait a short time
		+Mathf.RoundToInt( (chargeSpeed*u.moveSpeed) //AND, you have to wait a fixed time based on the speed that you move at
		/(5f*(v-parent.GetCurrentDragPoint()).magnitude)),//the distance to the destination
		out u,5f,false);

		if(v2!=Vector2.zero) if(Vector2.Distance(parent.GetCurrentDragPoint(),v2)<range) {
				// Aims only when a line from 6 units above the drag point reaches the predicted
				// spot clear of obstacles.
				if(Physics2D.Linecast(parent.GetCurrentDragPoint()+new Vector2(0,6),v2,abilityPrefabs.inst.obstMask).collider==null) {
					parent.aimingPower=this;
					velocity=(v2-parent.GetCurrentDragPoint()).normalized;
					parent.spendingLeft=0f;
					FinishAiming();



				}
			}

	}

	void BounceUpdate() {

		parent.truePos+=velocity*currentSpeed*unit.fdt();
		drawBodyVelocity+=drawBodyAcceleration*unit.fdt();
		drawBodyHeight+=drawBodyVelocity*unit.fdt();


		//this is a prefab that literally smokes out. nothing too fancy.
		if(drawBodyHeight<drawBodyBaseHeight) {
			GameObject g=(GameObject)Instantiate(abilityPrefabs.inst.kickSmoke);
			g.transform.position=tools.RoundVector((Vector2)(Random.insideUnitCircle*7f) +
				parent.truePos,parent.truePos.y*0.01f);
			GameObject g2=(GameObject)Instantiate(abilityPrefabs.inst.kickSmoke);
			g2.transform.position=tools.RoundVector((Vector2)(Random.insideUnitCircle*7f) +
			parent.truePos,parent.truePos.y*0.01f);

			drawBodyHeight=drawBodyBaseHeight;
			Finish();
		}
		parent.drawer.drawBody.localPosition=tools.RoundVector(new Vector2(0f,drawBodyHeight),0f);//makes the drawbody
		//drawbody == renderable body (so literallyt he drawable part of the body itself)
	}
	void Finish() {
		parent.drawer.animScale=1f;
		parent.FinishActAbility(false);
		parent.drawer.stopDisplacing=false;
		ResetWeaponSprite();
	}




}
