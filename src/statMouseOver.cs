/*
 * Drives a hover tooltip from whichever mouse-over field is set this frame. LateUpdate checks man,
 * ability, item, base item and base ability in that order. It fades the box, frame and art in or
 * out for the first one set, then clears all five. Whatever sets a field must therefore set it
 * again every frame to keep the tooltip up. While the selected unit is aiming a power, the tooltip
 * hides regardless, and SetKey chooses key-prompt sprites.
 */
using UnityEngine;

public class statMouseOver : MonoBehaviour
{
	public SpriteRenderer box;
	public readOut title;
	public readOut description;
	public SpriteRenderer abilityShow;
	public manDrawer manShow;
	public manDrawer manMouseOver;
	public abilityButton abilityMouseOver;
	public itemButton itemMouseOver;
	public ability baseAbilityMouseOver;
	public battleEquipable baseItemMouseOver;
	public SpriteRenderer key;
	public SpriteRenderer frame;
	string prevAbilityName = "";
	Collider2D bo;

	public GameObject moveAfterCast;
	public GameObject actAfterCast;

	void Start()
	{
		bo = GetComponent<Collider2D>();
	}

	void LateUpdate()
	{
		// The collider and both after-cast markers are reset each frame. Only the aiming and idle
		// branches disable the collider, and only the ability branch turns the markers back on.
		bo.enabled = true;
		moveAfterCast.SetActive(false);
		actAfterCast.SetActive(false);

		if(player.inst.selected != null && player.inst.selected.aimingPower != null)
		{
			title.SetInstantText("");
			description.SetInstantText("");
			// Alphas change by deltaTime × 8, so a fade takes about an eighth of a second; at 60
			// fps each frame moves alpha by about 0.13.
			tools.SetAlpha(abilityShow, abilityShow.color.a - Time.deltaTime * 8f);
			tools.SetAlpha(frame, frame.color.a - Time.deltaTime * 8f);
			tools.SetAlpha(box, box.color.a - Time.deltaTime * 8f);
			manShow.SetMan(null);
			bo.enabled = false;
		}
		else if (manMouseOver != null && manMouseOver.current != null)
		{
			tools.SetAlpha(box, box.color.a + Time.deltaTime * 8f);
			tools.SetAlpha(frame, frame.color.a + Time.deltaTime * 8f);
			// A hovered man fills the title and stats text and is drawn in manShow, while the
			// ability art fades out.
			title.SetText(manMouseOver.current.name);
			description.SetText(manMouseOver.current.StatsString());
			tools.SetAlpha(abilityShow, abilityShow.color.a - Time.deltaTime * 8f);
			manShow.SetMan(manMouseOver.current);
		}
		else if (abilityMouseOver != null)
		{
			tools.SetAlpha(box, box.color.a + Time.deltaTime * 8f);
			tools.SetAlpha(frame, frame.color.a + Time.deltaTime * 8f);
			title.SetText(abilityMouseOver.GetAbility().name);
			tools.SetAlpha(abilityShow, abilityShow.color.a + Time.deltaTime * 8f);
			description.SetText(abilityMouseOver.GetAbility().description);
			// Ability art is loaded by the ability's name from abilityArt/16.
			abilityShow.sprite = Resources.Load<Sprite>("abilityArt/16/" + abilityMouseOver.GetAbility().name);
            // The move marker appears when the ability does not expend the move; the act marker
            // appears when another ability can follow it.
            moveAfterCast.SetActive(!abilityMouseOver.GetAbility().expendsMove);
            actAfterCast.SetActive(abilityMouseOver.GetAbility().canUseAbilityAfterward);
			SetKey();
			manShow.SetMan(null);
		}

		else if (itemMouseOver != null)
		{
			manShow.SetMan(null);
			tools.SetAlpha(box, box.color.a + Time.deltaTime * 8f);
			SetKey();
			// A button with no item shows "No item" with empty text, and its art and frame fade
			// out.
			if (itemMouseOver.be == null)
			{
				tools.SetAlpha(abilityShow, abilityShow.color.a - Time.deltaTime * 8f);
				tools.SetAlpha(frame, frame.color.a - Time.deltaTime * 8f);
				title.SetText("No item");
				description.SetText("");
			}
			else
			{
				// Item art is looked up by the lowercased name with spaces removed, so "Iron
				// Sword" becomes "ironsword".
				string s = itemMouseOver.be.name;
				s = s.ToLower();
				s = s.Replace(" ", "");
				abilityShow.sprite = item.FindItemSprite(s);
				tools.SetAlpha(abilityShow, abilityShow.color.a + Time.deltaTime * 8f);
				tools.SetAlpha(frame, frame.color.a - Time.deltaTime * 8f);
				title.SetText(itemMouseOver.be.name);
				string wt = itemMouseOver.type.ToString();
				description.SetText(wt + "\n\n" + itemMouseOver.be.description);
			}
		}
		else if (baseItemMouseOver != null)
		{
			manShow.SetMan(null);
			tools.SetAlpha(box, box.color.a + Time.deltaTime * 8f);
			tools.SetAlpha(frame, frame.color.a + Time.deltaTime * 8f);
			SetKey();
			if (baseItemMouseOver == null)
			{
				tools.SetAlpha(abilityShow, abilityShow.color.a - Time.deltaTime * 8f);
				tools.SetAlpha(frame, frame.color.a - Time.deltaTime * 8f);
				title.SetText("No item");
				description.SetText("");
			}
			else
			{
				string s = baseItemMouseOver.name;
				s = s.ToLower();
				s = s.Replace(" ", "");
				abilityShow.sprite = item.FindItemSprite(s);
				tools.SetAlpha(abilityShow, abilityShow.color.a + Time.deltaTime * 8f);
				tools.SetAlpha(frame, frame.color.a + Time.deltaTime * 8f);
				title.SetText(baseItemMouseOver.name);
				string wt = "";
				// The label is "consumable", "accessory", or "tool - " plus the weapon type for a
				// battleWeapon, which overrides an earlier label; any other item gets an empty
				// label.
				if (baseItemMouseOver is battleConsumable)
				{
					wt = "consumable";
				}
				else if (baseItemMouseOver is battleAccessory)
				{
					wt = "accessory";
				}
				
				if (baseItemMouseOver is battleWeapon)
				{
					wt = "tool - " + (baseItemMouseOver as battleWeapon).wepType;
				}
				description.SetText(wt + "\n\n" + baseItemMouseOver.description);
			}
		}
		else if (baseAbilityMouseOver != null)
		{
			tools.SetAlpha(box, box.color.a + Time.deltaTime * 8f);
			title.SetText(baseAbilityMouseOver.name);
			tools.SetAlpha(abilityShow, abilityShow.color.a + Time.deltaTime * 8f);
			tools.SetAlpha(frame, frame.color.a + Time.deltaTime * 8f);
			description.SetText(baseAbilityMouseOver.description);
			abilityShow.sprite = Resources.Load<Sprite>("abilityArt/16/" + baseAbilityMouseOver.name);
			manShow.SetMan(null);
		}
		else
		{
			title.SetInstantText("");
			description.SetInstantText("");
			tools.SetAlpha(abilityShow, abilityShow.color.a - Time.deltaTime * 8f);
			tools.SetAlpha(box, box.color.a - Time.deltaTime * 8f);
			tools.SetAlpha(frame, frame.color.a - Time.deltaTime * 8f);
			manShow.SetMan(null);
			bo.enabled = false;
		}
		manMouseOver = null;
		abilityMouseOver = null;
		itemMouseOver = null;
		baseAbilityMouseOver = null;
		baseItemMouseOver = null;
	}

	/// <summary>
	/// With no ability hovered, a consumable item gets key frames 8 and 9 and anything else clears
	/// the key. An ability owned by the player's team gets frames by powerIndex in pairs, so
	/// powerIndex 2 uses sprites 4 and 5. An ability with no owner or another team's owner clears
	/// the key.
	/// </summary>
	void SetKey()
	{
		key.enabled = true;
		if (abilityMouseOver == null)
		{
			if (itemMouseOver != null && itemMouseOver.be is battleConsumable)
			{

				Sprite[] s = Resources.LoadAll<Sprite>("keys");
				anim2D a = key.GetComponent<anim2D>();
				// Both anim2D frame slots are replaced in place, and key.sprite takes the current
				// slot so the new pair shows at once.
				a.frames[0] = s[8];
				a.frames[1] = s[9];
				key.sprite = a.frames[a.currentFrame];
			}
			else
			{
				key.sprite = null;
				anim2D a = key.GetComponent<anim2D>();
				a.frames[0] = null;
				a.frames[1] = null;
			}

		}
		else
		{

			ability a = abilityMouseOver.GetAbility();
			if (a == null || a.parent == null || a.parent.team != player.Team())
			{
				key.sprite = null;
				anim2D an = key.GetComponent<anim2D>();
				an.frames[0] = null;
				an.frames[1] = null;
			}
			else
			{

				if (abilityMouseOver != null)
				{
					int i = abilityMouseOver.powerIndex;
					anim2D an = key.GetComponent<anim2D>();
					Sprite[] s = Resources.LoadAll<Sprite>("keys");
					an.frames[0] = s[i * 2];
					an.frames[1] = s[i * 2 + 1];
					key.sprite = an.frames[an.currentFrame];
				}
				else if (itemMouseOver != null)
				{
					if (itemMouseOver.type == itemButton.itemType.consumable)
					{
						anim2D an = key.GetComponent<anim2D>();
						Sprite[] s = Resources.LoadAll<Sprite>("keys");
						key.sprite = an.frames[an.currentFrame];
						an.frames[0] = s[8];
						an.frames[1] = s[9];
					}
					else
					{
						key.sprite = null;
						anim2D an = key.GetComponent<anim2D>();
						an.frames[0] = null;
						an.frames[1] = null;
					}
				}
				else
				{
					key.sprite = null;
					anim2D an = key.GetComponent<anim2D>();
					an.frames[0] = null;
					an.frames[1] = null;
				}
			}
		}
	}
}
