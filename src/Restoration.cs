/*
 * Totem power effect that plays a sound, a camera rumble and a visual at the totem, then restores
 * the units that UnitsInCircle returns for the player's team within the TotemPower radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class Restoration : MonoBehaviour, TotemPowerEffect
{
    public void DoEffect()
    {
        var totemPower = GetComponent<TotemPower>();

        var radius = totemPower.radius;

        soundPlayer.PlayFromResources("sounds/power02", 1, 1);

        if (camScript.inst != null)
        {
            camScript.inst.StartRumble(9, 0.6f, 20);
        }

        tools.CreateFromResources("RestorationEffect").transform.position = transform.position;

        List<unit> oom = ability.UnitsInCircle(transform.position, radius, false, player.Team());

        bool didASelfish = false;

        for (int i = 0; i < oom.Count; i++)
        {
            // The reset runs first, so the heal on the next line reads the reset totalHealth.
            oom[i].ResetTotalHealth();
            oom[i].Heal(oom[i].totalHealth);
        }
    }
}
