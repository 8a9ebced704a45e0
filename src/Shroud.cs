/*
 * When the totem power fires, plays a sound, shakes the camera if one exists, and stealths every
 * unit that ability.UnitsInCircle returns for the power's radius and the player's team.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shroud : MonoBehaviour, TotemPowerEffect {
    public void DoEffect()
    {
        TotemPower tp = GetComponent<TotemPower>();
        float range = tp.radius;
        soundPlayer.PlayFromResources("sounds/power02");
        if (camScript.inst != null)
            camScript.inst.StartRumble(9f, 0.6f, 20f);
        List<unit> units = ability.UnitsInCircle(transform.position, range, false, player.Team());
        for(int i = 0; i < units.Count; i++)
        {
            units[i].stealthed = true;
        }
    }
}
