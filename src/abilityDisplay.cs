/*
 * Fills an ability info panel from either an ability or an equipable item: icon, name, flattened
 * description, follow-up markers, damage, cooldown, hit count, firing-mode labels and weapon
 * icons. SetAbility hands item-use abilities on to SetItem. A null argument clears the icon, name
 * and description and hides the lower half.
 */
using System;
using UnityEngine;

public class abilityDisplay : MonoBehaviour
{
	public SpriteRenderer icon;
	public readOut nameText;
	public readOut description;

	public TextMesh dmgNum;
	public TextMesh cdNum;
	public TextMesh xNum;

	public SpriteRenderer infinSymbol;

	public GameObject moveAfterCast;
	public GameObject actAfterCast;
	public GameObject lowerHalf;
	public GameObject dmgParent;
	public GameObject cdParent;

	public TextMesh auto;
	public TextMesh manual;
	public TextMesh adjusted;

	public SpriteRenderer[] weaponIcons;

	public GameObject manDraw;
	void Awake()
	{
		// Starts with the panel empty and the lower half hidden.
		SetAbility(null);
	}

	public void SetItem(battleEquipable be)
	{
		if (be == null)
		{
			icon.sprite = null;
			nameText.SetText(string.Empty, 1);
			description.SetText(string.Empty, 1);

			lowerHalf.gameObject.SetActive(false);
			return;
		}
		icon.sprite = Resources.Load<Sprite>("items/" + be.spriteFilename);

		nameText.SetText(be.name, 1);

		// Collapses line breaks into single spaces, taking a neighbouring space with them first;
		// for example "a \nb" and "a\n b" both become "a b".
		string desc = be.description.Replace(" \n", " ");
		desc = desc.Replace("\n ", " ");
		desc = desc.Replace("\n", " ");
		description.SetText(desc, 1);

		lowerHalf.gameObject.SetActive(true);
		moveAfterCast.SetActive(!be.expendsMove);
		actAfterCast.SetActive(be.canUseAbilityAfterward);

		dmgParent.gameObject.SetActive(false);
		cdParent.gameObject.SetActive(false);

		dmgNum.text = string.Empty;
		cdNum.text = string.Empty;
		xNum.text = string.Empty;
		infinSymbol.enabled = false;
		tools.SetAlpha(adjusted, .1f);
		tools.SetAlpha(auto, .1f);
		tools.SetAlpha(manual, .8f);
		for (int i = 0; i < weaponIcons.Length; i++)
		{
			Sprite s = null;
			// Items fill only the first weapon slot, and only for a weapon that has a type; every
			// other slot is cleared.
			if (i == 0 && be is battleWeapon && (((battleWeapon)be).wepType != toolType.none))
			{
				s = ((battleWeapon)be).Icon();
			}
			weaponIcons[i].sprite = s;
		}
	}

	public void SetAbility(ability a)
	{
		if (a == null)
		{
			icon.sprite = null;
			nameText.SetText(string.Empty, 1);
			description.SetText(string.Empty, 1);
			lowerHalf.gameObject.SetActive(false);
			return;
		}
		if(a is useitem)
		{
			SetItem(((useitem)a).ToUse());
			return;
		}
		icon.sprite = Resources.Load<Sprite>("abilityArt/16/" + a.name.ToLower());


		nameText.SetText(a.name, 1);

		string desc = a.description.Replace(" \n", " ");
		desc = desc.Replace("\n ", " ");
		desc = desc.Replace("\n", " ");
		description.SetText(desc, 1);

		lowerHalf.gameObject.SetActive(true);
		moveAfterCast.SetActive(!a.expendsMove);
		actAfterCast.SetActive(a.canUseAbilityAfterward);

		if (a.guard || a.isHeal)
		{
			dmgParent.gameObject.SetActive(false);
		}
		else
		{
			dmgParent.gameObject.SetActive(true);
		}
		cdParent.gameObject.SetActive(true);

		dmgNum.text = a.damage.ToString();
		// Shown as one less than totalCooldown; for example, a totalCooldown of 3 displays 2.
		cdNum.text = (a.totalCooldown - 1).ToString();
		xNum.text = a.numHits.ToString();
		// A negative hit count shows the infinity symbol instead of a number.
		if (a.numHits < 0)
		{
			xNum.text = string.Empty;
			infinSymbol.enabled = true;
		}
		else
		{
			infinSymbol.enabled = false;
		}
		float dimming = .8f;
		tools.SetAlpha(adjusted, .1f);
		tools.SetAlpha(auto, .1f);
		tools.SetAlpha(manual, .1f);
		// adjusted ends fully transparent, while auto and manual each rise from 0.1 to 0.7 when
		// the ability allows that mode.
		tools.SetAlpha(adjusted, 0);
		if (a.canUseAuto)
		{
			tools.SetAlpha(auto, .7f);
		}
		if (a.canUseManual)
		{
			tools.SetAlpha(manual, .7f);
		}

		int upto = 0;
		for (int i = 0; i < weaponIcons.Length; i++)
		{
			Sprite s = null;
			if (a.weapons.Count > i)
			{
				// upto walks the weapon list apart from i and skips none and total entries, so
				// each icon slot gets the next real weapon. Example: weapons [none, X, Y] with
				// three slots gives X, then Y, then an empty slot.
				for (; upto < a.weapons.Count && (a.weapons[upto] == toolType.none || a.weapons[upto] == toolType.total); upto++) ;
				if (upto < a.weapons.Count)
				{
					string wep = a.weapons[upto].ToString();
					upto += 1;
					s = Resources.Load<Sprite>("abilityArt/weapons/wep_" + wep.ToLower());
				}
			}
			weaponIcons[i].sprite = s;
		}
	}
}
