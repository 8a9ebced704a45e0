/*
 * Fills a party screen card with a member's name, level, job abbreviation, portrait and three
 * equipment slots.
 */
using UnityEngine;

public class characterCard: MonoBehaviour
{
	public partyMember current;
	public TextMesh name;
	public TextMesh level;
	public TextMesh job;
	public SpriteRenderer characterRenderer;
	public itemDisplay weaponDisplay;
	public itemDisplay accessoryDisplay;
	public itemDisplay consumableDisplay;

	public void Refresh()
	{
		name.text = current.character.ToString();
		level.text = "lv. " + current.level;
		job.text = current.JobAbbrv().ToUpper();
		// The portrait is the first sprite of the member's eyes sheet, found by lower-case
		// character name.
		Sprite [] eyes = Resources.LoadAll<Sprite>("dialogue/chars/eyes_" + current.character.ToString().ToLower());
		characterRenderer.sprite = eyes[0];
		weaponDisplay.SetItem(current.currentWeapon);
		accessoryDisplay.SetItem(current.currentAccessory);
		consumableDisplay.SetItem(current.currentConsumable);
	}

	public void SetPartyMember(partyMember pm)
	{
		current = pm;
		// A null member blanks the text and portrait but leaves the item displays showing whatever
		// they held before.
		if(pm == null)
		{
			name.text = string.Empty;
			level.text = string.Empty;
			job.text = string.Empty;
			characterRenderer.sprite = null;
			return;
		}
		else
		{
			name.text = current.character.ToString();
			level.text = "lv. " + current.level;
			job.text = current.JobAbbrv().ToUpper();
		}


		Sprite [] eyes = Resources.LoadAll<Sprite>("dialogue/chars/eyes_" + current.character.ToString().ToLower());
		characterRenderer.sprite = eyes[0];
		weaponDisplay.SetItem(current.currentWeapon);
		accessoryDisplay.SetItem(current.currentAccessory);
		consumableDisplay.SetItem(current.currentConsumable);
	}
}
