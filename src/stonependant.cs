/*
 * Accessory that, when off cooldown, parries a hit from a known attacker. It plays block effects,
 * pauses briefly, and knocks the attacker back and up in proportion to the damage. It then spawns
 * parry sprites, goes on a cooldown of 6 and returns 0.
 */
using UnityEngine;

[System.Serializable]
public class stonependant : battleAccessory
{
	public stonependant()
    {
        name = "Stone Pendant";
        description = "User deflects the occasional attack.";
    }

	public override void Refresh()
	{
		
	}

    public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        // Hits without an attacker, or taken during cooldown, pass through unchanged.
        if (Cooldown() > 0 || attacker == null)
            return dmg;

        float hForce = 10;
        float vForce = 5;
        
        GameObject blade = Object.Instantiate(Resources.Load("blockadeParticles")) as GameObject;
        blade.transform.parent = attacker.drawer.drawBody;
        blade.transform.localPosition = new Vector3(0, 0, 0.1f);
        soundPlayer.PlaySound(se.block);
        Object.Instantiate(Resources.Load("blockadeFlash"), owner.transform.position + new Vector3(0, 16 * 0.4375f, 0), Quaternion.identity);
        manager.Pause(0.03f);

        // Knockback scales with the blocked damage; for example, 4 damage gives 20 horizontal and
        // 10 vertical.
        attacker.SetKnockBackVelocity((attacker.truePos - owner.truePos).normalized * hForce * dmg / 2);
        attacker.SetKnockUpVelocity(vForce * dmg / 2);
        
        Vector2 dir = (attacker.truePos - owner.truePos).normalized;
        int append = 10;
        for (int i = 0; i < append; i++)
        {
			GameObject ex = Object.Instantiate(abilityPrefabs.inst.parryEx);
			// Each sprite sits 8 units behind the attacker along the push direction, at body
			// height.
			ex.transform.position = tools.RoundVector(attacker.truePos + new Vector2(0, 16 * .4375f) + dir * 2f * -4, -50);
			ex.transform.localScale = new Vector3(2, 2,2);
			// Staggers the start frames. Since append / 5 is 2, integer division makes i from 0 to
			// 9 give frames 5 down to 0.
			ex.GetComponent<anim2D>().currentFrame = (append - i)  / (append / 5) ;
        }

        GameObject star = Object.Instantiate(abilityPrefabs.inst.parryHit);
        star.transform.position = tools.RoundVector( (attacker.truePos + owner.truePos) / 2 + new Vector2(0, 16 * 0.4375f), -50);

        self.ApplyEquipmentCooldown(this,6);

        return 0;
    }
}
