/*
 * Holds a scene-wide set of input-blocking switches. Awake registers the component as the static
 * instance. Each static Prevent query returns its flag only while that instance exists and is
 * active and enabled. With no instance, or a disabled one, nothing is prevented.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreventGameActions : MonoBehaviour {
	public static PreventGameActions inst;
	public bool preventExecute = true;
	public bool preventPan = true;
	public bool preventZoom = true;
	public bool preventInspectEnemyRanges = true;
	public bool preventUnitSelect = true;
	public bool preventUnitDrag = true;
	public bool preventUnitHighlight = true;
	void Awake() {
		inst = this;
	}
	/// <summary>
	/// Every query below goes through this gate, so a missing or disabled instance turns all of
	/// them false.
	/// </summary>
	public static bool Active() {
		return inst != null && inst.isActiveAndEnabled;
	}
	public static bool PreventPan() {
		return Active() && inst.preventPan;
	}
	public static bool PreventExecute() {
		return Active() && inst.preventExecute;
	}
	public static bool PreventZoom() {
		return Active() && inst.preventZoom;
	}
	public static bool PreventInspectEnemyRanges() {
		return Active() && inst.preventInspectEnemyRanges;
	}
	public static bool PreventUnitSelect() {
		return Active() && inst.preventUnitSelect;
	}
	public static bool PreventUnitDrag() {
		return Active() && inst.preventUnitDrag;
	}
	public static bool PreventUnitHighlight() {
		return Active() && inst.preventUnitHighlight;
	}
}
