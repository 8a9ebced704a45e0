/*
 * A totem power effect that plays a sound, shakes the camera, and gives each unit that
 * UnitsInCircle returns for the player's team within the TotemPower radius a FortifyEffect status
 * and a buff effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fortify : MonoBehaviour, TotemPowerEffect {

	public void DoEffect(){
		TotemPower tp = GetComponent<TotemPower>();
		float radius = tp.radius;

		soundPlayer.PlayFromResources("sounds/power02", 1f, 1f);

		if (camScript.inst != null) camScript.inst.StartRumble(9f, 0.6f, 20f);


		List<unit> us = ability.UnitsInCircle((Vector2)transform.position, radius, false, player.Team());
		for (int i = 0; i < us.Count; i++){
			us[i].AddStatus(new FortifyEffect());
			us[i].BuffEffect();
		}

	}
}
