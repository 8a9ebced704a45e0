/*
 * Reveals an enemy through coroutines. AimRtn refreshes stats, then each frame clamps the mouse to
 * range with an aim cast and moves the reticle there. A click records clickPos and finishes
 * aiming. ActRtn casts from the unit to clickPos for a single unit, with a sound and puff. If that
 * unit carries EnemyTypeInfo, it waits about 0.2 s, marks it spotted and moves the camera onto it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class spot : ability {

	protected override void _SetStats (man m) {
		damage = 0;
		// Range grows 50 per point of range stat. For example, a stat of 2 gives 200.
		range = 100 + m.range * 50;
		canUseManual =true;
		canUseAuto = false;
	}

	public override IEnumerator AimRtn ()
	{
		SetStats (GetParentMan (), false);
		SetReticle (0,0);
		while (true) {
			yield return 1;
			Vector2 lockedTarget = charge.DoAimCast (parent.truePos, camScript.GetMousePos (false),range);
			reticle.transform.position = lockedTarget;
			if (unit.mouseClick) {
				clickPos = camScript.GetMousePos (false);

				FinishAiming ();

			}
		}
	}
	public override IEnumerator ActRtn () {
		yield return 1;
		unit uu = UnitCastAlone( parent.truePos, clickPos, 2,true,false);
		soundPlayer.PlayFromResources("sounds/spotted_friendly",1,1);
		tools.CreateFromResources("Puff").transform.position = parent.transform.position + new Vector3(0,7,0);
		if (uu != null) {
			EnemyTypeInfo eti = uu.GetComponent<EnemyTypeInfo> ();
			if (eti != null) {
				Vector2 from = parent.truePos + new Vector2 (0, 7);
				Vector2 to = uu.truePos + new Vector2 (0, 7);
				Vector2 velocity = (to - from) / 0.4f;
				// The wait counts down real frame time, so it lasts about 0.2 s whatever the frame
				// rate.
				for (float t = 0.2f; t > 0; t -= Time.deltaTime) {
					yield return 1;
				}
				soundPlayer.PlayFromResources("sounds/spotted_friendly",1,1);
				tools.CreateFromResources("Puff").transform.position = eti.transform.position + new Vector3(0,7,0);
				eti.Spot ();
				camScript.inst.SmoothMove (eti.transform.position, 1.5f);
			}
		}
		parent.FinishActAbility (false);
	}
}
