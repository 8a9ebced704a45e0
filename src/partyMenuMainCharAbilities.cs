/*
 * Shows up to four ability buttons for the member chosen in the main character display and shades
 * those that the weapon held in the item display can't use. Update reloads the abilities when the
 * member or its job changes. It then publishes the hovered ability through
 * UI_AbilityCastInfo.hovering_in_partyMenu and sets each button's Overlay shadow.
 */
using UnityEngine;

public class PartyMenuMainCharAbilities : MonoBehaviour {

	public partyMenuMainCharDisplay mainChar;

	partyMember current;
	public menuButton[] abilityBtns;
	ability[] abilities;
	SpriteRenderer[] shadows;

	public itemDisplay partyMenuItemDisplay;

	fjob lastJob;

	void Awake(){
		// Each button needs a child named Overlay with a SpriteRenderer; shadows[i] lines up with
		// abilityBtns[i].
		shadows = new SpriteRenderer[abilityBtns.Length];
		for(int i = 0; i < abilityBtns.Length; i++){
			shadows[i] = abilityBtns[i].transform.Find("Overlay").GetComponent<SpriteRenderer>();
			shadows[i].enabled = false;
		}
	}

	void Update(){
		
		if(current != mainChar.currentPM || lastJob != mainChar.currentPM.job){
			lastJob = mainChar.currentPM.job;
			Refresh ();
		}

		ability mouseOn = null;
		for(int i = 0; i < abilityBtns.Length; i++){
			if(abilityBtns[i].gameObject.activeSelf){
				if(abilities[i] != null && abilityBtns[i] == menuButton.CurrentMouseOver()){
					mouseOn = abilities[i];
				}
			}
		}
		UI_AbilityCastInfo.hovering_in_partyMenu = mouseOn;

		item possW = partyMenuItemDisplay.holding;

		// Only a held battleWeapon shades buttons: an ability whose weapon list lacks the weapon's
		// type is shadowed. With anything else held, or nothing, every shadow is hidden.
		if(possW != null && possW is battleWeapon){
			battleWeapon w = (battleWeapon)possW;

			for(int i = 0; i < abilities.Length; i++){

				if(abilities[i] == null){continue;}

				if(abilities[i].weapons.Contains(w.wepType)){
					shadows[i].enabled = false;
				}else{
					shadows[i].enabled = true;
				}
			}
		}else{
			for(int i = 0; i < abilities.Length; i++){
				shadows[i].enabled = false;
			}
		}
	}

	void Refresh(){
		
		current = mainChar.currentPM;

		// Four slots are filled from the man's powers. Slots past powers.Length stay null, and
		// those slots' buttons are deactivated, as is any button whose ability has no sprite.
		abilities = new ability[4];

		//Get the list of abilities
		man m = current.ToMan();
		for(int i = 0; i < 4; i++){

			Sprite abilityItemSprite = null;
			if(i < m.powers.Length){
				abilities[i] = m.powers[i];
			}
			if(abilities[i] != null){
				
				// SetStats and SetWeapons run before GetSprite and before Update reads the weapons
				// list.
				abilities[i].SetStats(m, false);
				abilities[i].SetWeapons();
				abilityItemSprite = abilities[i].GetSprite();
			}
			abilityBtns[i].GetComponent<SpriteRenderer>().sprite = abilityItemSprite;

			if(abilityItemSprite == null){
				abilityBtns[i].gameObject.SetActive(false);
			}else{
				abilityBtns[i].gameObject.SetActive(true);
			}
		}
	}
		
}
