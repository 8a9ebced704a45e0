using UnityEngine;

/// <summary>
/// Scene switches that hide parts of the battle UI (tutorials, online matches). Each flag only
/// counts while the component is active and enabled.
/// </summary>
public class HideUIElements : MonoBehaviour {
	public static HideUIElements inst;
	public bool hidePhaseButton;
	public bool hideTotalUI;
	public bool hideTimeline;
	public bool hideHealthTags;
	public bool hideAbilityOrderEffects;
	public bool hideMainButtons;
	public bool makePhaseButtonDark;
	public bool darkCursor;

	void Awake() {
		inst = this;
	}

	static bool Active() {
		return inst != null && inst.isActiveAndEnabled;
	}
	public static bool HidePhaseButton() {
		return Active() && inst.hidePhaseButton;
	}
	public static bool HideTotalUI() {
		return Active() && inst.hideTotalUI;
	}
	public static bool HideTimeline() {
		return Active() && inst.hideTimeline;
	}
	public static bool HideHealthTags() {
		return Active() && inst.hideHealthTags;
	}
	public static bool HideAbilityOrderEffects() {
		return Active() && inst.hideAbilityOrderEffects;
	}
	public static bool HideMainButtons() {
		return Active() && inst.hideMainButtons;
	}
	public static bool MakePhaseButtonDark() {
		return Active() && inst.makePhaseButtonDark;
	}
	public static bool DarkCursor() {
		return Active() && inst.darkCursor;
	}
}
