/*
 * A sword-type battle weapon that, on each hit its owner deals, knocks the defender away and
 * upward, shakes the camera and attaches a particle effect to the defender, leaving damage
 * unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class propellos : battleWeapon
{
    public propellos()
    {
        name = "Propellos";
        description = "Knocks enemies back.";
        longDescription = "On damaging an enemy, target will be knocked backwards.";
        wepType = toolType.sword;

        
    }

    public override void Refresh()
    {

    }

    public override int DealingDamage(int dmg, unit owner, unit defender)
    {
        // With the owner at (0,0) and the defender at (3,0), pushBack is (-1,0), which is negated
        // to push +90 along x, away from the owner.
        Vector2 pushBack = (owner.truePos - defender.truePos).normalized;
        defender.status.AddKnockBackVelocity(-pushBack * 90);
        defender.status.AddKnockUpVelocity(45);

        camScript.inst.StartRumble(7, .5f, 30);

        GameObject g = (GameObject)GameObject.Instantiate(Resources.Load("blockadeParticles") as GameObject);
        g.transform.parent = defender.drawer.drawBody;
        g.transform.localPosition = new Vector3(0, 0, .3f);

        return dmg;
    }

    public override int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        return dmg;
    }
}
