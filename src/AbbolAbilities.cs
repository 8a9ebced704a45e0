/*
 * Drives a bar of totem ability slots. Refresh copies the lowercased name of each equipped, active
 * totem into the slot with the same index, or an empty string when there is none, and then has
 * that slot refresh itself. Update eases the bar on screen only in manager state 0 while the
 * player has nothing selected or highlighted.
 */
using UnityEngine;
using System;



public class AbbolAbilities : MonoBehaviour {
	
	public AbbolAbility[] abilities;
	
	
	public static AbbolAbilities inst;
	void Awake(){
		inst = this;
		home = transform.localPosition;
		// The hidden position is 200 units to the right of where the bar was placed, and the bar
		// starts there.
		hide = transform.localPosition + new Vector3(200,0,0);
		transform.localPosition = hide;
	}
	
	void Start () {
		Refresh();
	}
	
	
	public void Refresh(){
		//set up abilities based on totem equip
		for (int i = 0; i < abilities.Length; i++){
			if (TotemMenu.inst == null || TotemMenu.inst.equipped == null || TotemMenu.inst.equipped.Length <= i || TotemMenu.inst.equipped[i] == null || TotemMenu.inst.equipped[i].gameObject.activeSelf == false){
				abilities[i].power = string.Empty;
			}
			else {
				abilities[i].power = TotemMenu.inst.equipped[i].gameObject.name.ToLower();
			}
			abilities[i].Refresh();
		}
	}
	
	Vector3 home, hide;
	bool available = false;
	void Update () {
		if (manager.GetCurrentState() == 0 && player.inst.selected == null && player.inst.highlighting == null){
			available = true;
		}
		else {
			available = false;
		}
		
		if (available){
			// A lerp factor of deltaTime*12 closes a fraction of the remaining gap each frame, so
			// the motion slows as it nears the target.
			transform.localPosition = Vector3.Lerp(transform.localPosition, home, Time.deltaTime * 12);
		}
		else {
			transform.localPosition = Vector3.Lerp(transform.localPosition, hide, Time.deltaTime * 12);
		}
	}
}
