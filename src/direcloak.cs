/*
 * Accessory that hides its wearer in smoke whenever it receives damage, passing the damage through
 * unchanged.
 */
using UnityEngine;

[System.Serializable]
public class direcloak : battleAccessory
{
	public direcloak()
    {
        name = "Dire Cloak";
        description = "Wearer becomes stealthed upon taking damage.";
    }

    public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        sneak.SneakSmoke(self);
        self.stealthed = true;
        // Adds to any stealth time left, so repeated hits stack turns.
        self.turnsToUnstealth += 2;
        return dmg;
    }
}
