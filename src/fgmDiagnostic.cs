/*
 * Copies menu and cutscene state from fgm and the menu classes into public fields every frame, for
 * viewing in the inspector. It writes nothing back, and the fields keep their last values once the
 * component stops updating.
 */
using UnityEngine;

public class fgmDiagnostic : MonoBehaviour {

    [Header("Menu and Cutscene Bools")]
    public bool fgm_menuIsOpen;
    public bool systemMenu_active;
    public bool partyMenu_enabled;
    public bool totemMenu_active;
    public bool optionsMenu_active;
    public bool feedbackMenu_active;
    public bool dreamMenu_active;
    public bool allyGetNotifier_currentlyActive;
    public bool fgm_cutscene;
    public bool fgm_cutsceneOrMenu;

    void Start () {
        
	}
	
	void Update () {
        fgm_menuIsOpen = fgm.MenuIsOpen();
        systemMenu_active = systemMenu.active;
        partyMenu_enabled = partyMenu.enabled;
        totemMenu_active = TotemMenu.active;
        optionsMenu_active = OptionsMenu.active;
        feedbackMenu_active = FeedbackMenu.active;
        dreamMenu_active = DreamMenu.active;
        allyGetNotifier_currentlyActive = allyGetNotifier.CurrentlyActive();
        fgm_cutscene = fgm.cutscene;
        fgm_cutsceneOrMenu = fgm.CutsceneOrMenu();
	}
}
