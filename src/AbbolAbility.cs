/*
 * One totem ability slot that the player drags left to arm a power. Refresh loads the icon and
 * name from the power string and reads uses per battle from TotemPower. Update hides the slot when
 * there is no power, its uses are spent, the icon is missing or a unit is selected; otherwise it
 * shows the slot, highlights it on hover and starts a pull on mouse press. PullUpdate then tracks
 * the drag, and StartPlace hands off to an AbbolAbilityPlacer that holds this slot and adds to its
 * use count when it drops.
 */
using UnityEngine;
using System;


public class AbbolAbility : MonoBehaviour {
	
	public string power = string.Empty;
	public int totalUses = 1;
	
	public void Refresh(){
		// An empty power hides the slot and leaves the icon, name and totalUses as they were.
		if (power.Length < 1) {
			transform.localPosition = hide;
			return;
		}
		
		Sprite s = Resources.Load<Sprite>("Totem Powers/" + power.ToLower());
		icon.sprite = s;
		nameText.text = power;
		
		TotemPower tp = TotemPower.GetTotemPower(power);
		// Falls back to one use when no TotemPower matches the name.
		totalUses = 1;
		if (tp != null) {
			totalUses = tp.usesPerBattle;
		}
	}
	
	public SpriteRenderer highlight;
	public TextMesh nameText;
	public SpriteRenderer icon;
	
	public int usesSoFar = 0;
	
	Collider2D col;
	Vector3 home, hide;
	
	void Awake(){
		col = GetComponentInChildren<Collider2D>();
		home = transform.localPosition;
		// The hidden position is 100 units to the right of home.
		hide = transform.localPosition + new Vector3(100,0,0);
		transform.localPosition = hide;
		usesSoFar = 0;
		
	}
	
	public bool available = true;
	
	bool pulling = false;
	Vector3 pull_homeMP;
	
	void PullUpdate(){
		//when you press and drag it around
		
		Vector3 mp = uiCam.GetMousePosition();
		
		//check if it's been let go
		foreach (menuButton q in GetComponentsInChildren<menuButton>()){
			if (q.ClickOff()){
				StartPlace();
				return;
			}
		}
		
		
		// If the button is not held, pressed or released this frame, the pull ends without
		// placing.
		if (!FInput.GetMouseButton(0) && !FInput.GetMouseButtonDown(0) && !FInput.GetMouseButtonUp(0)){
			pulling = false;
			placing = false;
			return;
		}
		if (!available){
			pulling = false;
			placing = false;
			return;
		}
		
		float xDif = mp.x - pull_homeMP.x;
		// Only leftward drags count; any rightward offset is clamped to zero.
		if (xDif > 0){
			xDif = 0;
		}
		
		// Adds the square of the scaled offset, which damps the pull: a 40-unit drag gives -40 +
		// 5.76 = -34.24, and the result only reaches -40, triggering placement, after about 48
		// units.
		float mou = xDif * 0.06f * (xDif * 0.06f);
		
		xDif += mou;
		
		if (xDif < -40 || GetComponentInChildren<menuButton>().ClickOff()){
			StartPlace();
			return;
		}
		
		Vector3 placeTo = home + new Vector3(-4 + xDif, 0, 0);
		
		transform.localPosition = Vector3.Lerp(transform.localPosition, placeTo, Time.deltaTime * 20);
	}
	
	void StartPlace(){
		
		placing = true;
		pulling = false;
		// The placer takes over the drag and the slot hides; the use is counted only when the
		// placer drops.
		GameObject pl = tools.CreateFromResources("AbbolAbilityPlacer");
		pl.transform.position = transform.position;
		pl.GetComponent<AbbolAbilityPlacer>().power = power;
		pl.GetComponent<AbbolAbilityPlacer>().parent = this;
		// When ClickOff is true at this moment, the placer drops on the next mouse press instead
		// of on release.
		if (GetComponentInChildren<menuButton>().ClickOff()) {
			pl.GetComponent<AbbolAbilityPlacer>().onClickOff = false;
		}
		
		soundPlayer.PlayFromResources("sounds/power01", 0.5f, 1f);
		
		transform.localPosition = hide;
	}
	
	
	bool placing = false;
	
	void Update () {
		
		if (mapInfo.inst != null && mapInfo.inst.noTotems){
			transform.localPosition = hide;
			return;
		}
		
		if (power == null || power.Length < 1 || power == string.Empty || usesSoFar >= totalUses || icon.sprite == null || player.inst.selected != null || player.inst.highlighting != null || player.inst.enemySelected != null){
			transform.localPosition = hide;
			return;
		}
		
		highlight.enabled = true;
		
		
		if (pulling){
			PullUpdate();
		}
		else if (placing){
			// While placing, the slot stays frozen until the mouse button is released.
			if (!FInput.GetMouseButton(0)) placing = false;
			else
				return;
		}
		
		bool h = false;
		
		available = manager.GetCurrentState() == 0;
		
		
		bool overlap = col.OverlapPoint(uiCam.GetMousePosition());
		
		//choose now position
		Vector3 tPos = home;
		// Hovering and pulling work only in state 0 with no placer being dragged; otherwise the
		// slot hides and any pull is cancelled.
		if (available && AbbolAbilityPlacer.dragged == null) {
			if (overlap){
				h = true;
				tPos = home + new Vector3(-4,0,0);
				if (FInput.GetMouseButtonDown(0)){
					pulling = true;
					pull_homeMP = uiCam.GetMousePosition();
				}
			}
			else {
				h = false;
				tPos = home;
			}
		}
		else{
			h = false;
			pulling = false;
			tPos = hide;
		}
		// During a pull, PullUpdate sets the position itself.
		if (pulling == false) transform.localPosition = Vector3.Lerp(transform.localPosition, tPos, Time.deltaTime * 5);
		
		
		if (h) {
			tools.MoveAlphaTo(highlight, 1, Time.deltaTime * 14);
		}
		else {
			tools.MoveAlphaTo(highlight, 0.4f, Time.deltaTime * 6);
		}
	}
}
