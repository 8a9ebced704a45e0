/*
 * Plays power sounds and, when a camera controller exists, a rumble. It then passes the TotemPower
 * radius and the player's team to ability.UnitsInCircle around this object, and gives each
 * returned unit its own new SurgeEffect and a buff visual.
 */
using UnityEngine;
using System.Collections.Generic;

public class Surge : MonoBehaviour, TotemPowerEffect {

	public void DoEffect()
    {
        TotemPower s = GetComponent<TotemPower>();

        float r = s.radius;
        soundPlayer.PlayFromResources("sounds/power02", 1, 1);

        soundPlayer.PlayFromResources("sounds/VisionSounds/twinkle0", 1, 1);
        if(camScript.inst != null)
        {
            camScript.inst.StartRumble(9, .6f, 20);
        }
        List<unit> units = ability.UnitsInCircle(transform.position, r, false, player.Team());
        for(int i = 0; i < units.Count; i++)
        {
            units[i].AddStatus(new SurgeEffect());
            units[i].BuffEffect();
        }
    }
}
