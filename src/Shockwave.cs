/*
 * Totem power effect that plays an explosion sound, rumbles the camera and spawns a shockwave
 * visual here. It then deals 2 damage with a one-turn stun to each unit inside the TotemPower
 * radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shockwave : MonoBehaviour, TotemPowerEffect
{

    public void DoEffect()
    {
        TotemPower tp = GetComponent<TotemPower>();
        float radius = tp.radius;

        //Make a sound
        soundPlayer.PlayFromResources("sounds/golemSplodeFar", 1f, 1f);

        if (camScript.inst != null)
        {
            camScript.inst.StartRumble(8f, 1f, 20f);
        }

        GameObject shockwaveEffect = tools.CreateFromResources("ShockwaveEffect");
        shockwaveEffect.transform.position = transform.position;

        // The team argument is 1 - player.Team(); for teams 0 and 1 this selects the other one.
        List<unit> inrange = ability.UnitsInCircle(transform.position, radius, false, 1 - player.Team());

        for (int i = 0; i < inrange.Count; i++)
        {
            inrange[i].Damage(this,2, HitActions.MakeStun(1), null, Vector2.up,true,false);
        }
    }
}
