/*
 * Accessory that caps each incoming hit at 2 damage; for example, 5 becomes 2, while 1 or 2 pass
 * unchanged.
 */
using UnityEngine;

[System.Serializable]
public class loversamulet : battleAccessory
{
	public loversamulet()
    {
        name = "Lover's Amulet";
        description = "Reduces damaging blows to 2.";
        longDescription = "Attacks on the wearer will be reduced to 2, if higher.";
    }

	public override void Refresh()
	{
		
	}

    public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        if (dmg > 2)
            return 2;
        return dmg;
    }
}
