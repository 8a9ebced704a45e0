/*
 * Single-use accessory that cancels the first positive hit by returning 0 and unequipping itself.
 */
using UnityEngine;

[System.Serializable]
public class crumbler : battleAccessory
{
	public crumbler()
    {
        name = "Crumble Shield";
        description = "Blocks one attack; is destroyed.";
		longDescription = "Wearer will deflect one attack in full. Shield breaks in process.";
	}

	public override void Refresh()
	{
		
	}

	public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
		if (dmg > 0)
        {
			soundPlayer.PlayFromResources("sounds/woodhit", 1,1);
            // Clearing the owner's current accessory is what destroys the shield; zero or negative
            // damage leaves it in place.
            owner.repMan.currentAccessory = null;
            return 0;
        }
		else
        return dmg;
    }
}
