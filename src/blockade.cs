/*
 * A guard ability that lets the unit move at parentSpeedMultiplier 0.7 while it deflects attacks
 * from a 100-degree cone facing the clicked direction. Aiming draws a bobbing AutoReticle cone;
 * StartAbility registers the ability in unit.GlobalDamageCheckers and builds an arc-shaped
 * EdgeCollider2D hitbox and an AutoCone visual along relativeClickPos. Hits on the unit itself
 * pass through OnDamage, hits on other units through Damage, and kicks through DoOverrideKick;
 * each deflection ends in Hit, which throws the attacking unit back and spawns the parry effects.
 */
using UnityEngine;

public class blockade : ability, DamageChecker
{
	/// <summary>
	/// Full cone width in degrees; the hitbox, reticle and cone visual use all of it, while Damage
	/// tests attackers against half of it, 50 degrees.
	/// </summary>
	private static float _ANGLE=100;

	AutoReticle aut;
	AutoCone autoCone;

	EdgeCollider2D bigHitBox;

	public blockade()
	{

		totalCooldown = 4;
		name = "Blockade";
		description = "Unit guards in a very wide radius.";
		
		expendsMove=false;

		
		canUseAbilityAfterward = true;
		noMoveAfterCast = false;
		noMoveDuringCast = false;
		
		canUseAuto = false;
		ignoreForContinue=true;

		canKickDuring = true;
		overrideKick = true;

		// The same 20 units serve as kick override range, hitbox radius and the distance within
		// which Damage protects other units.
		overrideKickRange = range = 20f;

		
		guard = true;
		
		parentSpeedMultiplier = 0.7f;
	}

	


	public override void AimUpdate ()
	{

		Vector2 mousePos = camScript.GetMousePos();
		// The reticle bobs toward and away from the mouse by up to 0.4 units, following the sine
		// of level time times 6.
		Vector2 aim_pos = parent.Position()+(mousePos-parent.Position()).normalized*(Mathf.Sin(Time.timeSinceLevelLoad*6)*.4f);


		if(unit.mouseClick && !uiCam.overlapGUI)
		{
			
			FinishAiming();
			
			return;

		}

		SetReticle(2);
		
		// The AutoReticle gets its owner and dot prefab only the first time; the other settings
		// are rewritten every aiming frame.
		if(aut==null)
		{
			aut = reticle.GetComponent<AutoReticle>();
			aut.owner=parent;

			aut.dotObject = ((GameObject)Resources.Load<GameObject>("thinBlip"));
		}

		aut.hide_direction_lines=true;
		aut.transform.position = aim_pos;
		aut.angle=_ANGLE;
		aut.range=range;
		
		aut.desiredSpaceBetweenDots = 8f;
		aut.speed=0f;

		
		return;
		

	}

	public override void StartAbility ()
	{

		// The Contains check keeps repeat casts from registering the same checker twice.
		if(!unit.GlobalDamageCheckers.Contains(this))
		{
			unit.GlobalDamageCheckers.Add(this);
		}

		isRelative=true;
		// The hitbox is made on the first cast; its arc follows each cast's click, as autoCone does.
		if(bigHitBox==null)
		{

			bigHitBox = new GameObject("BlockadeHitbox").AddComponent<EdgeCollider2D>();
			parent.destroy_on_reset.Add(bigHitBox.gameObject);
		}


		// Sixteen points at radius range fan from -50 to +50 degrees around the click direction in
		// steps of 100/15, about 6.67 degrees: i = 0 lies at -50, i = 15 at +50.
		Vector2[] points = new Vector2[16];
		bigHitBox.gameObject.layer = LayerMask.NameToLayer("hitbox");

		for(int i=0;i<16;i++)
		{
			Vector2 _dir = relativeClickPos.normalized*range;
			
			float ang = _ANGLE * Mathf.PI/180;
			_dir = _dir.RotateVector(-ang/2 + ang*i/(15f));
			
			points[i]=_dir;
		}
		bigHitBox.points=points;
		
		// Parented at local zero so the arc, computed relative to the unit, moves with it.
		bigHitBox.transform.parent=parent.transform;
		bigHitBox.transform.localPosition=Vector3.zero;


		if(autoCone == null)
		{
			autoCone = tools.CreateFromResources("AutoCone").GetComponent<AutoCone>();
		}

		autoCone.owner = parent;
		autoCone.range = range;
		autoCone.angle = _ANGLE;
		autoCone.direction = relativeClickPos.normalized;

		parent.destroy_on_reset.Add(autoCone.gameObject);

	}

	protected override unit.DamageReturn OnDamage (int dmg, unit attacker)
	{
		if(attacker==null)
		{
			return unit.DamageReturn.damaged;
		}

		Vector2 dir_attacker = attacker.Position()-parent.Position();

		// Attackers up to 57.5 degrees off the click direction are deflected, 7.5 degrees wider
		// than each half of the drawn cone.
		if(Vector2.Angle(dir_attacker,relativeClickPos)>57.5f)
		{
			return unit.DamageReturn.damaged;
		}

		Hit(attacker);

		return unit.DamageReturn.deflected;
	}




	/// <summary>
	/// Runs for damage to any unit while registered. Example: a unit 15 away is hit by an attacker
	/// 60 degrees off-axis standing 18 from this unit; the attacker is within range 20, so the hit
	/// is deflected, while the same attacker 25 away would land it.
	/// </summary>
	public unit.DamageReturn Damage(int dmg, unit defender, unit attacker, object damaging_script)
	{



		// Damage to the parent itself is left to OnDamage.
		if(defender==parent)
		{
			return unit.DamageReturn.damaged;
		}
		

		if(attacker==null || defender==null)
		{
			return unit.DamageReturn.damaged;
		}

		if(parent!=null)
		{
			// Protection applies only while this ability is the parent's active power and the
			// parent is alive.
			if(parent.usingPower==this && !parent.Dead())
			{
				Vector2 dist_between = (defender.Pos()-parent.Pos());
				
				if(dist_between.magnitude<range)
				{

					Vector2 dir_attacker = attacker.Position()-parent.Position();
					
					if(Vector2.Angle(dir_attacker,relativeClickPos)>_ANGLE/2)
					{
						
						if((attacker.Pos()-parent.Pos()).magnitude>range)
						{
							return unit.DamageReturn.damaged;
						}
						
					}

					Hit(attacker);

					

					return unit.DamageReturn.deflected;

				}
			}
		}

		return unit.DamageReturn.damaged;
		
	}
	
	/// <summary>
	/// Pushes the given unit away from the parent at 45 and up at 45, pauses the manager for 0.03
	/// and spawns the parry effects.
	/// </summary>
	void Hit(unit defender)
	{
		GameObject n = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
		
		n.transform.parent = defender.drawer.drawBody;
		n.transform.localPosition = new Vector3(0,0,.1f);

		soundPlayer.PlaySound(20);
		
		Object.Instantiate(Resources.Load("blockadeFlash"),
		                   parent.transform.position+new Vector3(0,7,0),Quaternion.identity);
		
		manager.Pause(0.03f);
		
		
		
		defender.SetKnockBackVelocity((defender.truePos-parent.truePos).normalized*45);
		defender.SetKnockUpVelocity(45);
		
		
		// Ten parryEx sprites in a line through the pushed unit, at offsets 2*(i-5) from -10 to +8
		// along the push direction, with frames (10-i)/2 falling from 5 to 0.
		for(int i=0;i<10;i++)
		{
			
			GameObject dd = (GameObject)Object.Instantiate(abilityPrefabs.inst.parryEx);
			
			dd.transform.position = 
				((defender.truePos
				  +new Vector2(0,7)
				  +(defender.truePos-parent.truePos).normalized*2*(i-5)
				  )
				 
				 ).RoundVector(-50);
			
			dd.transform.localScale=new Vector3(2,2,2);
			
			dd.GetComponent<anim2D>().currentFrame= ((10-i)/(10/5));
			
		}
		
		GameObject g = (GameObject)Object.Instantiate(abilityPrefabs.inst.parryHit);
		
		g.transform.position = ((defender.truePos+parent.truePos)/2+ new Vector2(0,7)).RoundVector(-50);
	}

	public override void DoOverrideKick(unit target, Vector2 dir)
	{
		Vector2 dist_to_attacker = target.Position()-parent.Position();
		
		// Same 57.5-degree test as OnDamage; kicks outside it do nothing.
		if(Vector2.Angle(dist_to_attacker,relativeClickPos)>57.5f)
		{
			return;
		}


		Hit (target);
	}




}
