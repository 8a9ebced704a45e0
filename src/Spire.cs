/*
 * When the totem power fires, this plays a sound, rumbles the camera if one exists and spawns a
 * visual effect, then damages and knocks up opposing units within the power's radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spire : MonoBehaviour, TotemPowerEffect
{
	public void DoEffect()
	{
		TotemPower component = GetComponent<TotemPower>();
		float radius = component.radius;
		soundPlayer.PlayFromResources("sounds/golemSplode");
		if (camScript.inst != null)
		{
			camScript.inst.StartRumble(12f);
		}
		tools.CreateFromResources("SpireEffect").transform.position = base.transform.position;
		// The team passed is 1 - player.Team(), so with the player on team 0 this targets team 1.
		List<unit> list = ability.UnitsInCircle(base.transform.position, radius, false, 1 - player.Team());
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Damage(this, 7, null, Vector2.up);
			list[i].AddKnockUpVelocity(50f);
		}
	}
}
