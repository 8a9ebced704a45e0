/*
 * A directional shield ability: while aiming it shows a shield sprite snapped to one of eight
 * directions around the unit, and on cast it fixes that direction, shows the sprite and deflects
 * attacks whose source lies within 50 degrees of it. Reset must run before aiming or casting,
 * because it builds the shield sprite and hitbox that every other method uses. Blocked hits knock
 * the attacker up and back in proportion to the damage and spawn smoke, and ActUpdate counts a
 * timer of 10 down by unit.fdt() before handing control back through parent.FinishActAbility.
 */
using UnityEngine;

[System.Serializable]
public class block_deprec : ability
{
	/// <summary>
	/// Shield facing in radians, set by AimUpdate and StartAbility to an eight-way index times
	/// PI/4; OnDamage measures attacker directions against it.
	/// </summary>
	public float angle;
	/// <summary>
	/// Half-width in degrees of the blocked arc, so the shield covers 100 degrees in total (0.873
	/// rad each side).
	/// </summary>
	float angleRange=50f;
	SpriteRenderer sr;
	Transform hb;
	float timer;

	/// <summary>
	/// Multiplied by the incoming damage in OnDamage: a 2-damage hit gives the attacker 16 knock-up
	/// and 20 knock-back.
	/// </summary>
	float knockUpScale = 8;
	float knockBackScale = 10;
	
	public block_deprec()
	{

		code = 6;
		totalCooldown = 1;
		name = "Block";
	}
	
	public override void Reset ()
	{
		
		code = 6;
		totalCooldown = 1;
		name = "Block";
		ignoreForContinue = true;

		// The sprite and hitbox are built once and kept across resets as children of the parent, 6
		// units above it; later resets only hide the sprite.
		if(sr==null)
		{
			sr = Object.Instantiate(abilityPrefabs.inst.bigShield).GetComponent<SpriteRenderer>();
			sr.transform.parent = parent.transform;
			sr.transform.localPosition = new Vector2(0,6);
		}
		if(hb==null)
		{
			hb = Object.Instantiate(abilityPrefabs.inst.bigShieldHitbox).transform;
			hb.transform.parent = parent.transform;
			hb.transform.localPosition = new Vector2(0,6);
		}
		
		sr.GetComponent<Renderer>().enabled=false;
		
		range = 64;
		description="Unit deploys a\nmassive shield.";
		
	}
	
	protected override void _CancelAim ()
	{
		if(sr!=null)
		{

		}
	}
	
	public override void AimUpdate ()
	{
		sr.GetComponent<Renderer>().enabled=true;
		Vector2 world_pos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

		// Mouse positions within 2 units of the unit give no usable direction, so the previous
		// sprite stays and clicks there are ignored.
		if(Vector2.Distance(world_pos,parent.truePos)>2)
		{
			
			float ang = tools.TrueAngle((world_pos-parent.truePos));
			
			// Index 0 to 7 of the octant toward the mouse picks the shield sprite; octants 1 to 3
			// place the sprite at z +1, the others at z -1.
			int i = tools.TrueAngleInt(world_pos-parent.truePos,8);
			
			sr.sprite = abilityPrefabs.inst.shields[i];
			
			if(i>0&&i<4)
			{
				sr.transform.localPosition = new Vector3(0,6,1f);
			}
			else
			{
				sr.transform.localPosition = new Vector3(0,6,-1f);
			}
			
			
			
			if(unit.mouseClick)
			{
				// Example: i = 2 gives angle PI/2.
				angle = ((float)(i))*(Mathf.PI/4);
				
				if(sr!=null)
				{
					
				}
				FinishAiming();
				sr.GetComponent<Renderer>().enabled=false;
			}
		}
		else
		{
			if(sr!=null)
			{

			}
		}
	}
	
	protected override unit.DamageReturn OnDamage (int dmg, unit attacker)
	{
		if(attacker==null)
		{
			return unit.DamageReturn.damaged;
		}
		float ang = tools.TrueAngle(attacker.truePos-parent.truePos);
		
		
		// The three comparisons cover wrap-around at 2PI. With angle 0 and an attacker at about
		// 6.11 rad (350 degrees), only the third gives 0.17, under the 0.873 limit, so the hit is
		// deflected.
		if(Mathf.Abs(ang-angle)<(angleRange * Mathf.PI/180)
			||
			Mathf.Abs((ang+Mathf.PI*2)-angle)<(angleRange * Mathf.PI/180)
			||
			Mathf.Abs((ang-angle-Mathf.PI*2))<(angleRange * Mathf.PI/180))
		{
			soundPlayer.PlaySound(28);
			flashManager.StartFlash(sr,3,.05f,.05f);
			attacker.AddKnockUpVelocity(knockUpScale*dmg);
			attacker.AddKnockBackVelocity((attacker.truePos-parent.truePos).normalized*knockBackScale*dmg);
			
			// One smoke puff per point of damage, each within 5 units of a point 10 units from the
			// unit toward the attacker.
			for(int j=0;j<dmg;j++)
			{
				Vector3 pos = ((Vector3)Random.insideUnitCircle*5f) 
					+ (Vector3)parent.truePos + (Vector3)(attacker.truePos-parent.truePos).normalized*10f;
				GameObject gg = (GameObject)Object.Instantiate(abilityPrefabs.inst.kickSmoke,pos,Quaternion.identity);
				gg.transform.parent = parent.transform;
			}
			
			
			return unit.DamageReturn.deflected;
		}
		
		
		return unit.DamageReturn.damaged;
	}

	public override void StartAbility ()
	{


		// The direction is taken again from clickPos with the same eight-way snapping, not from
		// the angle stored while aiming.
		angle = (float)(tools.TrueAngleInt(clickPos-parent.truePos,8))*(Mathf.PI/4);
		sr.transform.localPosition = new Vector2(0,6);

		
		sr.GetComponent<Renderer>().enabled=true;
		timer=10;

		int aa = tools.AngleToInt(angle,8);
		sr.sprite = abilityPrefabs.inst.shields[tools.AngleToInt(angle,8)];		
		
		if(aa>0&&aa<4)
		{
			sr.transform.localPosition = new Vector3(0,6,1f);
		}
		else
		{
			sr.transform.localPosition = new Vector3(0,6,-1f);
		}

		// The parent stops moving while the shield is up.
		parent.moving=false;
		// Sets the hitbox rotation outright, so each cast points it at the chosen shield angle.
		hb.transform.localRotation = Quaternion.Euler(0,0,angle*180f/Mathf.PI);

	}
	
	public override void ActUpdate ()
	{
		// When the timer drops below zero the sprite is hidden and control returns to the parent
		// through FinishActAbility.
		timer-=unit.fdt();
		if(timer<0)
		{
			timer=0;
			sr.GetComponent<Renderer>().enabled=false;
			parent.FinishActAbility();
		}
	}
	
	public override void Stop ()
	{
		// Ends the shield at once without calling FinishActAbility.
		timer=0;
		
		sr.GetComponent<Renderer>().enabled=false;
	}
}
