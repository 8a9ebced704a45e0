/*
 * Totem power effect that plays a sound and a camera rumble, then stealths each unit that
 * UnitsInCircle returns for the player's team within the TotemPower radius. It spawns a smoke
 * effect 4 units above each unit's drawn body.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shade : MonoBehaviour, TotemPowerEffect
{

    public void DoEffect()
    {
        TotemPower tp = GetComponent<TotemPower>();
        float radius = tp.radius;

        //Make a sound
        soundPlayer.PlayFromResources("sounds/power02", 1f, 1f);

        if (camScript.inst != null)
        {
            camScript.inst.StartRumble(9f, 0.6f, 20f);
        }

        List<unit> inrange = ability.UnitsInCircle(transform.position, radius, false, player.Team());
        // Ensures the sneak sound plays at most once, however many units are in range.
        bool madeSound = false;
        for (int i = 0; i < inrange.Count; i++)
        {
            inrange[i].stealthed = true;
            GameObject sneakSmoke = Instantiate(Resources.Load("sneakSmoke")) as GameObject;
            sneakSmoke.transform.position = inrange[i].drawer.drawBody.position + new Vector3(0, 4, 0);
            if (!madeSound)
            {
                soundPlayer.PlayFromResources("sounds/sneak", 1f, 1f);
                madeSound = true;
            }

            // Units in range get a count of 2 on turnsToUnstealth.
            inrange[i].turnsToUnstealth = 2;
        }
    }
}
