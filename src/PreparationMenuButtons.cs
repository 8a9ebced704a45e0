/*
 * Shows the party and totem buttons only while preparationsMenu.preparing is set. A click toggles
 * the matching menu and closes the other, so at most one is open. Both labels are rewritten every
 * frame from the menus' current state.
 */
using UnityEngine;

public class PreparationMenuButtons : MonoBehaviour {
    public menuButton partyButton;
    public menuButton totemButton;

    public TextMesh partyButtonText;
    public TextMesh totemButtonText;
    
	void Start() {
	}
	
	void Update() {
        if (!preparationsMenu.preparing) {
            partyButton.gameObject.SetActive(false);
            totemButton.gameObject.SetActive(false);
            return;
        }
        // Only the party button's active state is checked, and both buttons are switched on
        // together when it is hidden.
        if (!partyButton.gameObject.activeSelf) {
            partyButton.gameObject.SetActive(true);
            totemButton.gameObject.SetActive(true);
        }
        
		if (partyButton.ClickOn()) {
            partyMenu.enabled = !partyMenu.enabled;
            StartCoroutine(tools.FlickerButton(partyButton));
            soundPlayer.PlayFromResources("sounds/equipAccessory");
            if (TotemMenu.active) {
                TotemMenu.active = false;
            }
        } else if (totemButton.ClickOn()){
            TotemMenu.active = !TotemMenu.active;
            StartCoroutine(tools.FlickerButton(totemButton));
            soundPlayer.PlayFromResources("sounds/equipAccessory");
            if (partyMenu.enabled) {
                partyMenu.enabled = false;
            }
        }

        if (partyMenu.enabled) {
            partyButtonText.text = "Close Party Menu";
        } else {
            partyButtonText.text = "Open Party Menu";
        }

        if (TotemMenu.active) {
            totemButtonText.text = "close";
        } else {
            totemButtonText.text = "totem menu";
        }
	}
}
