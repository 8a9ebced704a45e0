/*
 * Accessory that, when off cooldown, turns an incoming hit into a dodge. The wearer is bounced up
 * and in a random direction, takes 0 damage, and the item goes on a cooldown of 6.
 */
using UnityEngine;

[System.Serializable]
public class flowercrest : battleAccessory
{
	public flowercrest()
    {
        name = "Flower Crest";
		description = "User can dodge the occasional attack.";
    }

	public override void Refresh()
	{
		
	}

    public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        // While cooling down, damage passes through unchanged.
        if (Cooldown() > 0)
            return dmg;

        soundPlayer.PlaySound(se.flowerSparkle);
        self.AddKnockUpVelocity(16 * 6.25f);
        self.AddKnockBackVelocity(Random.insideUnitCircle.normalized * 30f);
        self.overrideToDodge = true;
        self.ApplyEquipmentCooldown(this,6);

        return 0;
    }
}
