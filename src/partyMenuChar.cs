/*
 * Shows one party member as a menu card with its level, name, figure and three item-slot icons.
 * SetPartyMember turns the member into a man and rebuilds the card only when the member, its job
 * or its level differs from the last call. LateUpdate shows the pin exactly while drafted is set.
 */
using UnityEngine;

public class partyMenuChar : MonoBehaviour {

	public TextMesh level;
	public TextMesh name;
	public SpriteRenderer[] items;
	public manDrawer drawer;
	public SpriteRenderer mobDraw;

	public SpriteRenderer front;
	public SpriteRenderer back;

	public Collider2D col;

	public ParticleSystem draftParticles;

	public SpriteRenderer pin;
	public SpriteRenderer selected;
	public GameObject drawerParent;
	Sprite[] ss;

	public bool drafted;
	public partyMember current_pm;
	public man current_man;

	int prevLevel = -1;
	fjob lastJob;


	public void SetMan(man m){
		current_man = m;

		// A mob name longer than one character hides the drawn figure by scaling its parent to
		// zero and shows the first sprite found under mobs/ instead.
		if(m.mobName.Length > 1){
			drawerParent.transform.localScale = Vector3.zero;
			mobDraw.sprite = Resources.LoadAll<Sprite> ("mobs/"+m.mobName) [0];
		}
		else{
			drawerParent.transform.localScale = Vector3.one;
			mobDraw.sprite = null;
		}
		drawer.current = null;
		m.ReadFromSerializedItems();
		drawer.SetMan(m);
		level.text = m.level.ToString();
		name.text = m.currentCharacter.ToString();
		prevLevel = m.level;

		if(ss == null){
			ss = Resources.LoadAll<Sprite>("itemBoxSimplified");
		}
		// ss is loaded once and then reused. Every slot starts at frame 0, and frames 1, 2 and 3
		// replace it when a weapon, accessory or consumable is held.
		items[0].sprite = ss[0];
		items[1].sprite = ss[0];
		items[2].sprite = ss[0];

		if(m.currentWeapon != null){
			items[0].sprite = ss[1];
		}
		if(m.currentAccessory != null){
			items[1].sprite = ss[2];
		}
		if(m.currentConsumable != null){
			items[2].sprite = ss[3];
		}
	}

	public void SetPartyMember(partyMember pm){
		if(pm != current_pm || lastJob != pm.job || prevLevel != pm.level){
			lastJob = pm.job;
			man _m = pm.ToMan ();
			SetMan (_m);
		}
		current_pm = pm;
	}

	void LateUpdate(){
		if(pin != null){
			pin.enabled = drafted;
		}
	}


}
