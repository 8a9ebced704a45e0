/*
 * At start, builds a party member for one character, gives it a weapon, an accessory and a
 * consumable, each with a name, description and sprite file name, and passes it to the
 * characterCard cc, which must be assigned.
 */
using UnityEngine;

public class tempTest01 : MonoBehaviour
{
    public characterCard cc;
    private void Start() {
        partyMember pm = new partyMember();
        pm.character = flamChar.Hyacinth;
        pm.currentWeapon = new battleWeapon();
        pm.currentWeapon.name = "fuckit";
        pm.currentWeapon.description = "fuckit";
        pm.currentWeapon.spriteFilename = "huntingBow";
        pm.currentAccessory = new battleAccessory();
        pm.currentAccessory.name = "fuckit";
        pm.currentAccessory.description = "fuckit";
        pm.currentAccessory.spriteFilename = "hospitalPatch";
        pm.currentConsumable = new battleConsumable{ name = "fuckit",description = "fuckit", spriteFilename = "dualShivs"  };
        cc.SetPartyMember(pm);
    }
}
