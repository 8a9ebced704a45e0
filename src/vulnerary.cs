/*
 * Consumable that heals 5, either the user or the first ally along a short line. Aiming switches
 * mode by mouse distance: near the user it shows a ring and marks a self heal, and farther out it
 * shows a directional reticle at fixed range. Use reads healSelf, heals, and ends the action in
 * both modes. The used flag is set only when a heal lands, and healSelf is kept through
 * serialization.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class vulnerary : battleConsumable
{
	SpriteRenderer sr;

	/// <summary>
	/// Chosen during aiming and read by Use; it is also written to and read from slot 11 of the
	/// serialized entity.
	/// </summary>
	public bool healSelf;
	/// <summary>
	/// Reach of the ally heal, and the distance at which the reticle is drawn.
	/// </summary>
	float range = 24;
	public vulnerary()
	{
		
		name = "Vulnerary";
		description = "Healing item.";
		longDescription = "Medication. Can be used to heal user, or an adjacent ally.";
		destroyOnUse = false;
		moveAfterUse = true;
		noMoveAfterCast = false;
		expendsMove = false;
		canUseAbilityAfterward = true;
	}

	protected override void _CancelAim()
	{
		// The ring is created only on the first aim frame, so it may still be null here.
		if (sr != null)
			sr.gameObject.SetActive(false);
	}

	public override void AimUpdateChild()
    {
        if (user.reticle == null)
            user.SetReticle(0, 0, 0);
        
        if (sr == null)
        {
            sr = Object.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            sr.transform.position = self.transform.position + new Vector3(0, 16 * 0.5f, 0);
        }
        
		//Find which we are targetting
        Vector2 mouse = camScript.GetMousePos();
		// The origin sits at body height, 7 units above the unit.
		Vector2 originPos = self.transform.position + new Vector3(0, 16 * 0.4375f, 0);

		Vector2 dirRay     = mouse - originPos;
		float distanceRay = dirRay.magnitude;

		// A mouse within 10 units of the origin counts as aiming at oneself.
		if (distanceRay < 10)
		{
			sr.GetComponent<Renderer>().enabled = true;
			sr.gameObject.SetActive(true);
			user.reticle.gameObject.SetActive(false);
			user.noReticle = true;

			user.aimingMessage = "Heal - SELF. (Aim away to heal an ALLY)";
			healSelf = true;

			// A self heal has no direction, so both this item and the user are flagged
			// non-directional.
			directional = false;
			user._directional = false;
		}
		else
		{
			sr.gameObject.SetActive(false);
			user.reticle.gameObject.SetActive(true);
			user.noReticle = false;

			// The reticle stays at 24 units whatever the mouse distance.
			user.reticle.transform.position = originPos + dirRay.normalized * range;

			user.aimingMessage = "Heal - ALLY. (Aim at user to heal SELF)";
			healSelf = false;

			directional = true;
			user._directional = true;
		}
        
		// The ring is repositioned each frame because it is not parented to the unit.
		sr.transform.position = self.transform.position + new Vector3(0, 16 * 0.5f, 0);
        if (unit.mouseClick)
        {
            user.clickPos = mouse;
            user.FinishAiming();
            soundPlayer.PlayFromResources("confirm", 1f, 1f);
			sr.GetComponent<Renderer>().enabled = false;
		}

		
	}

	public override void Use()
	{
		Debug.Log("Vulnerary " + healSelf);
		if (healSelf)
		{
			// A self heal always counts as used.
			used = true;
			Debug.Log("Healing self!");
			self.HealWithEffect(5);
			soundPlayer.PlaySound(se.powerUp);
            self.FinishActAbility(true);
			return;
		}

		// The direction is recomputed from the stored click position rather than the live mouse.
		Vector2 dirRay = user.clickPos - (Vector2)user.parent.transform.position;
		Vector2 goal = (Vector2)user.parent.transform.position + dirRay.normalized * range;

		// Casts a line of width 2 out to range.
		List<unit> tmp = user.UnitCast(user.parent.transform.position, goal, 2f, true, false);
        
        if (tmp != null)
        {
            for (int i = 0; i < tmp.Count; i++)
            {
                unit uuu = tmp[i];
                // Only the first teammate other than the user is healed; the loop stops there.
                if (uuu.team == user.parent.team && uuu != user.parent)
                {
					uuu.HealWithEffect(5);
					soundPlayer.PlaySound(se.powerUp);
					used = true;
					break;
                }
            }
        }

        // The action ends even when no ally was found, and in that case used is left unchanged.
        self.FinishActAbility(true);
	}

    protected override void _UseItemExtraSerialization(useitem user, QuickSerializedEntity qse, bool write)
	{
		// The same call reads or writes depending on write, keeping healSelf in slot 11.
		this.healSelf = qse.Bool(11,write, this.healSelf );
	}
}
