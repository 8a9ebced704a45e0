/*
 * A timed parry stance: after a click it stays active until a 15-unit timer, counted down by
 * unit.fdt(), runs out, and each attack on the unit while active is deflected and answered with
 * counter damage, knockback and parry effects. Reset must run first, because it builds the reticle
 * and aura sprites that the other methods show and hide. StartAbility opens the stance and sets
 * sweetTimer, which doubles the response while positive. ActUpdate counts down, pins the parent
 * against knockback, records attackable units within radius 8 and returns control with
 * FinishActAbility when time runs out.
 */
using UnityEngine;

[System.Serializable]public class blockade_deprec : ability
{
	SpriteRenderer sr;
	/// <summary>
	/// StartAbility overwrites this with fullTimer before each cast.
	/// </summary>
	float timer = 7;
	float fullTimer = 15;
	bool alreadyFired=false;
	
	SpriteRenderer aura;
	
	/// <summary>
	/// True from StartAbility until the timer runs out; OnDamage deflects only while it is set.
	/// </summary>
	bool acting = false;
	
	/// <summary>
	/// Units found in range during the current cast, with numHit counting the filled slots;
	/// StartAbility replaces the array with 150 empty slots.
	/// </summary>
	unit[] alreadyHit;
	int numHit;
	
	float knockBackVelocity=20f;
	float knockUpVelocity=10f;
	
	float rad=8;
	
	/// <summary>
	/// Set to 1 by StartAbility and to -1 by every ActUpdate, so strength 2 applies only to hits
	/// arriving before the first ActUpdate of a cast.
	/// </summary>
	float sweetTimer;
	float sweetFullTimer=1f;
	
	public blockade_deprec()
	{

		code = 10;
		totalCooldown = 4;
		name = "Blockade";
		description = "Unit deflects all\nincoming attacks\nthat turn.";
		
	}

	protected override void _SetStats (man m)
	{

		totalCooldown = 4;
		canUseAuto=false;
		noMoveAfterCast=false;
		
		// Counter damage grows with strength: strength 8 gives 1 + 2 = 3.
		damage = 1+Mathf.RoundToInt(m.strength/4f);
		numHits=-1;

		guard=true;
	}
	
	public override void Reset ()
	{

		ignoreForContinue=true;
		
		acting=false;
		
		alreadyFired=false;
		
		// Both sprites are created once; each reset reattaches the reticle to the drawn body if
		// there is one, otherwise to the unit, and hides both.
		if(sr==null)
		{
			sr = ((GameObject)Object.Instantiate(abilityPrefabs.inst.spinReticle)).GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position+new Vector3(0,8,0);
			
		}

		if(parent.drawer.drawBody!=null)
		{
			sr.transform.parent = parent.drawer.drawBody;
		}
		else
		{
			sr.transform.parent = parent.transform;
		}
		if(aura==null)
		{
			aura = ((GameObject)Object.Instantiate(abilityPrefabs.inst.parryAura)).GetComponent<SpriteRenderer>();

			if(parent.drawer.drawBody!=null)
			{
				aura.transform.parent = parent.drawer.drawBody;
			}
			else
			{
				aura.transform.parent = parent.transform;
			}
			aura.transform.localPosition = new Vector3(0,6,0);
		}
		

		sr.GetComponent<Renderer>().enabled=false;
		aura.GetComponent<Renderer>().enabled=false;
		
	}
	
	protected override void _CancelAim ()
	{
		sr.GetComponent<Renderer>().enabled=false;
		
	}
	
	public override void AimUpdate ()
	{

		sr.GetComponent<Renderer>().enabled=true;

		if(unit.mouseClick && !uiCam.overlapGUI)
		{
			
			FinishAiming();
			
			sr.GetComponent<Renderer>().enabled=false;
			return;

		}
	}

	void Hit(unit attacker)
	{
		manager.Pause(0.03f);

		attacker.Damage(this,damage,parent,new Vector2(),false,false);

		attacker.SetKnockBackVelocity((attacker.truePos-parent.truePos).normalized*knockBackVelocity*(float)damage/2f);
		attacker.SetKnockUpVelocity(knockUpVelocity*damage/2f);

		Vector2 dir = (attacker.truePos-parent.truePos).normalized;
		int num = 10;
		for(int i=0;i<num;i++)
		{
			GameObject dd = (GameObject)Object.Instantiate(abilityPrefabs.inst.parryEx);
			dd.transform.position = 
				((attacker.truePos
				  +new Vector2(0,7)
				  +dir*2*(i-5)
				  )
				 
				 ).RoundVector(-50);
			
			dd.transform.localScale=new Vector3(2,2,2);
			
			dd.GetComponent<anim2D>().currentFrame= ((num-i)/(num/5));
		}

		Object.Instantiate(Resources.Load("blockadeFlash"),
		                   parent.transform.position+new Vector3(0,7,0),Quaternion.identity);

		GameObject n = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
		
		n.transform.parent = attacker.drawer.drawBody;
		n.transform.localPosition = new Vector3(0,0,.1f);

		GameObject h = (GameObject)Object.Instantiate(abilityPrefabs.inst.parryHit);
		h.transform.position = ((attacker.truePos+parent.truePos)/2+ new Vector2(0,7)).RoundVector(-50);
	}
	
	protected override unit.DamageReturn OnDamage (int dmg, unit attacker)
	{
		
		if(acting)
		{
			if(attacker==null)return unit.DamageReturn.damaged;
			
			int strength=1;
			
			if(sweetTimer>0)
			{
				strength=2;
			}
			
			int d = damage;

			// An attacker whose health is at most the counter damage takes it after a 0.25 delay
			// instead of at once.
			if(attacker.health<=d)
			{
				attacker.DelayDamage(.25f,d,parent,new Vector2());
			}
			else
			{
				attacker.Damage(this,d,parent,new Vector2());	
			}


			GameObject n = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
			
			n.transform.parent = attacker.drawer.drawBody;
			n.transform.localPosition = new Vector3(0,0,.1f);

			soundPlayer.PlaySound(20);
			
			Object.Instantiate(Resources.Load("blockadeFlash"),
			                   parent.transform.position+new Vector3(0,7,0),Quaternion.identity);
			
			GameObject smoke = null;
			if(strength==2)
			{
				soundPlayer.PlaySound(21);
				
				smoke = (GameObject)Object.Instantiate(abilityPrefabs.inst.smokeTrail);
				
				smoke.transform.parent = attacker.drawer.drawBody;
				smoke.transform.localPosition = new Vector3(0,3,0.01f);
			}
			manager.Pause(0.03f);
			
			
			
			// Example: strength 1 and dmg 2 give knockback 20 and knock-up 10; a sweet hit doubles
			// both.
			attacker.SetKnockBackVelocity((attacker.truePos-parent.truePos).normalized*knockBackVelocity*(float)strength*(float)dmg/2f);
			attacker.SetKnockUpVelocity(knockUpVelocity*strength*dmg/2f);
			
			Vector2 dir = (attacker.truePos-parent.truePos).normalized;
			// Every particle shares the offset 2*(strength-5) along dir, -8 for strength 1 and -6
			// for strength 2; only the frame (num-i)/(num/5) varies, from 5 down to 0.
			int num = 10*strength;

			for(int i=0;i<num;i++)
			{
				GameObject dd = (GameObject)Object.Instantiate(abilityPrefabs.inst.parryEx);
				dd.transform.position = 
					((attacker.truePos
					  +new Vector2(0,7)
					  +dir*2*(strength-5)
					  )
					 
					 ).RoundVector(-50);
				
				dd.transform.localScale=new Vector3(2*strength,2*strength,2*strength);	
				
				dd.GetComponent<anim2D>().currentFrame= ((num-i)/(num/5));
			}
			
			{
				GameObject h = (GameObject)Object.Instantiate(abilityPrefabs.inst.parryHit);
				
				
				h.transform.position = ((attacker.truePos+parent.truePos)/2+ new Vector2(0,7)).RoundVector(-50);
			}
			
			
			// The extra parrySweet effect marks the doubled response.
			if(strength==2)
			{
				GameObject hh = (GameObject)Object.Instantiate(abilityPrefabs.inst.parrySweet);
				hh.transform.position = ((attacker.truePos+parent.truePos)/2+ new Vector2(0,7)).RoundVector(-50);	
			}
			
			return unit.DamageReturn.deflected;
		}
		return unit.DamageReturn.damaged;
	}
	
	public override void StartAbility ()
	{

		// Each cast starts with an empty hit list.
		numHit=0;
		alreadyHit = new unit[150];
		
		acting=true;
		timer=fullTimer;
		
		sweetTimer = sweetFullTimer;
		
		aura.GetComponent<Renderer>().enabled=true;

	}
	
	public override void ActUpdate ()
	{
		timer-=unit.fdt();
		
		sweetTimer = -1;
		
		// Zeroing knockback every frame keeps the parent in place for the whole stance.
		parent.SetKnockBackVelocity(Vector2.zero);
		
		Collider2D[] coll = Physics2D.OverlapCircleAll(parent.truePos,rad,(int)abilityPrefabs.inst.justHitBoxMask);
		foreach(Collider2D c in coll)
		{
			// The unit component is read from the collider's parent transform, not from the
			// collider itself.
			unit u = c.transform.parent.GetComponent<unit>();
			
			
			// Only units the parent can attack and that are not yet listed are added, so each unit
			// appears once per cast.
			if(parent.CanAttack(u) && !AlreadyHitUnit(u))
			{
				alreadyHit[numHit]=u;
				numHit++;
			}
		}
		
		
		if(timer<0)
		{
			timer=0;
			
			acting=false;
			
			aura.GetComponent<Renderer>().enabled=false;
			
			parent.FinishActAbility();
		}
	}
	
	/// <summary>
	/// Linear scan over the first numHit slots.
	/// </summary>
	bool AlreadyHitUnit(unit u)
	{
		for(int i=0;i<numHit;i++)
		{
			if(u==alreadyHit[i])
			{
				return true;
			}
		}
		
		return false;
	}
	
	public override void Stop ()
	{
		// Zeroes the timer and hides the aura without calling FinishActAbility.
		timer=0;
		
		aura.GetComponent<Renderer>().enabled=false;
	}
}
