/*
 * Runs click-to-pan in battle. When the preference is on and a left click lands on the world, it
 * starts a camera pan that lasts until the button is released. It also shows the icon that matches
 * the preference.
 */
using UnityEngine;

public class PanButton : MonoBehaviour {

    static PanButton inst;
    public SpriteRenderer disabledIcon;
    public SpriteRenderer enabledIcon;
    menuButton mb;
    
    // Use this for initialization
    void Awake()
    {
        inst = this;
        mb = GetComponent<menuButton>();
    }

    static bool panning = false;
    public static bool Panning()
    {
        // Panning reports false and clears the flag while an ability is being dragged or a spawn
        // is highlighted, so the pan stays off afterward.
        if (AbbolAbilityPlacer.IsDragging())
            panning = false;
        if (spawnAllies.StaticHighlighting() != null)
            panning = false;

        return panning;
    }

    public static bool ClickToPan()
    {
        return PlayerPrefs.GetInt("Click-to-pan") == 1;
    }

	void Update () {
        
        if (fgm.InBattle() && ClickToPan() && WorldClick() && !fgm.CutsceneOrMenu() && !UI_GroupMove.ACTIVE)
        {
            camScript.inst.StartPan();
            panning = true;
        }
        if (panning && FInput.NoMouseButton(0)) {
            camScript.inst.panning = false;
            panning = false;
        }
        enabledIcon.enabled = ClickToPan();
        disabledIcon.enabled = !ClickToPan();
	}
    public static bool WorldClick() {
        if (FInput.GetMouseButtonDown(0))
        {
            // In the action state any click counts as a world click; otherwise a selected unit
            // that is aiming a power blocks it.
            if (manager.GetCurrentState() == manager.actionState)
                return true;

            if (player.inst.selected != null && player.inst.selected.aimingPower != null)
                return false;

            if (player.inst.highlighting == null && menuButton.CurrentMouseOver() == null)
                
                return true;
        }
        return false;
    }
}
