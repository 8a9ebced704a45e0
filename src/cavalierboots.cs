/*
 * Usable accessory that makes the unit hop and stores a damage bonus for its next hit. Aiming
 * confirms at once and advances the turn clock by the hop time. Use then launches the hop and adds
 * 0.25 to the multiplier. ActUpdate ends the action once the unit has landed, and DealingDamage
 * spends the floored bonus.
 */
using UnityEngine;

[System.Serializable]
public class cavalierboots : battleAccessory
{
	SpriteRenderer sr;

	float multiplier;
	float hopTime = 0.3f;
	public cavalierboots()
	{
		usable = true;
		moveAfterUse = true;
		noMoveAfterCast = false;
		canUseAbilityAfterward = true;
		expendsMove = false;
		name = "Cavalier Boots";
        description = "Unit hops in the air, raising its attack damage slightly. Can be used repeatedly.";
		longDescription = "Unit hops in the air, raising its attack damage slightly.";
	}

	public override void ActingPhase()
	{
		// Clears any unspent bonus when the acting phase begins.
		multiplier = 0;
	}

	protected override void _CancelAim()
	{
		sr.GetComponent<Renderer>().enabled = false;
	}

	public override void AimUpdateChild()
    {
		self = user.parent;
        
        if (sr == null)
        {
            sr = Object.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            sr.transform.position = self.transform.position + new Vector3(0, 16 * 0.5f, 0);
            sr.transform.parent = self.drawer.drawBody;
        }
        
        sr.GetComponent<Renderer>().enabled = true;
        user.FinishAiming();
		self.timeIntoTurn += hopTime;
        sr.GetComponent<Renderer>().enabled = false;
		soundPlayer.PlayFromResources("confirm", 1f,1f);
    }

	public override void Use()
	{	
		// Upward velocity of gravity times half the hop time, so under that gravity the rise and
		// fall together take about hopTime.
		self.status.AddKnockUpVelocity(hopTime * self.status.knockUpGravity / 2);
		multiplier += 0.25f;

		soundPlayer.PlaySound(se.powerUp);
	}

	public override int DealingDamage(int dmg, unit owner, unit defender)
	{
		// Flooring means four uses at 0.25 each are needed for +1. For example, three uses give
		// 0.75, which adds nothing, yet the bonus is still reset.
		int newDamage = dmg + Mathf.FloorToInt(multiplier);
		multiplier = 0;
		return newDamage;
	}

	public override void ActUpdate() 
	{
		if (self.status.knockedUp || self.status.knockUpVelocity > 0)
			return;

		self.FinishActAbility();
	}
}
