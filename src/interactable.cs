using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
//Any interactable object should inherit this so that the player can interact with them.
//This also means that the player will see a UI element whenever they're close. So don't add
//a script-based UI element separately to the thing you've made unless you need to.
public class interactable : MonoBehaviour {
	[System.Xml.Serialization.XmlIgnore]
	public unit parent;					//This works just like the parent system in abilities.
	public bool interactedThisTurn;		//This determines whether or not enemies that come to interact with this make the interaction happen.
										//Basically can't be two of the same interactables activated.
	[System.Xml.Serialization.XmlIgnore]
	public static List<interactable> allInteractables;

	//You'll want to use these two in your code to determine when to have allies and enemies use these interactables.
	public bool claimedByAIThisTurn;	//When enemies determine that they can use this, they call this interactable and set claimedByAIThisTurn
										//to true. This makes it so the AI doesn't try to use this twice when the first unit tries to claim it too.
										//Most commonly, this is used in an AI evaluate ability script, like with the chest.
	public bool aiming;
	public float range = 24f;//default				//The distance that the player or enemy has to be within in order to use this interactable. Default is the radius of one tile.

	[HideInInspector]
	public bool allowMoveAfterInteract;	//This is basically an option for the kinds of interactables that fling the player somewhere.
										//I recommend that you don't screw around here unless really necessary; I'll explain what this does
										//further when you really need it.

	bool selectedPrevFrame;

	bool b;

	SpriteRenderer marker;				//The sprite marker that shows below the unit. There's a toggle for this in case you want an invisible interactable;
										//I've only ever used it once.
	protected bool showMarker = true;

	public string useString = string.Empty;//Only used if you want to have more than one kind of interactable; the interactHighlight will show a string
										//below the interactable's marker so that you'll know what it is. Read how to use interactHighlight script for
										//more info on this.

	void Awake() {
		// Every interactable's Awake drops destroyed entries from the shared list, so live objects
		// that registered in an earlier Start are kept when a later one awakes.
		if(allInteractables!=null) {
			allInteractables.RemoveAll(x => x == null);
		}
		else allInteractables=new List<interactable>();
		// Subclass setup runs before the marker block, so DoAwake can turn showMarker off and no
		// marker is spawned.
		DoAwake();
		
		if(showMarker) {
			marker=((GameObject)Instantiate(Resources.Load("interactMarker"))).GetComponentInChildren<SpriteRenderer>();
			marker.transform.position=transform.position;
			// The marker is parented here so it moves with this object. The Update code that fades
			// it assumes it exists whenever showMarker is true.
			marker.transform.parent=transform;
		}

	}

	protected virtual void DoAwake() {

	}
	
	//Used in various places; checks against all interactables in the game to see if there's any
	//within range of a certain position. Do not use on Update or every awake, use sparingly.
	public static interactable Nearby(Vector2 v) {//interactable function
		// Returns the first entry in list order that is within its own range, not the closest one.
		// Returns null when none is in range.
		for(int i=0;i<allInteractables.Count;i++) {//loop through interactable
			if((v-(Vector2)allInteractables[i].transform.position).magnitude <=
				allInteractables[i].range) {//return interactable
				return allInteractables[i];
			}
		}
		return null;
	}
	
	void Start() {//starting things in interactable
		if(allInteractables == null) {
			allInteractables = new List<interactable>();
		}
		// Registration happens in Start, after Awake has pruned destroyed entries, so each live
		// interactable ends up in it once.
		allInteractables.Add(this);
		// One shared highlight is created for all interactables. Whichever Start runs first makes
		// it.
		if(interactHighlight.inst==null) {
			GameObject g=(GameObject)Instantiate(Resources.Load("interactHighlight"));//reference to interactHighlight prefab

			interactHighlight.inst=g.GetComponent<interactHighlight>();
		}
		DoStart();
		//made an object of the interactHighlight prefab set the object to interactHighlight script.
	}
	

	//Special Start method for subclasses, because, yeah, I'm an idiot.
	public virtual void DoStart() {

	}
	
	//This is what happens when an enemy uses or the player clicks on the interactable. The unit is the unit
	//that is using it, the Vector2 is the position that the player is clicking to do this in. (If an enemy is using it, then it's just
	//the position of the unit.)
	public virtual void Use(unit u,Vector2 inputVector) {//interactable use function

	}

	//Ability to make the interactable 'aim the ability.'
	//This allows the player to do things like adjust the angle that the ability is launching
	//the player or at and modify stuff, anything with relative clicks. This is a fairly easy thing to add so you can
	//check and see how to add a control to it as though it were an ability.
	public virtual void PlanUse(unit u) {//planuse interactable function

	}
	
	public virtual void DoUpdate() {
		
	}



	//Second Update() method used (they're called DoActualUpdate and DoUpdate) because this has to do with finishing the use of
	//the interactable.
	public virtual void DoActualUpdate() {//interactable

	}
	
	//Not used anymore; was used before for more complicated interactables because, really, it's the same thing as DoUpdate()
	//that I made later.
	public virtual void UseUpdate() {

	}



	public virtual void CancelAim() {//interactable

	}
	
	void Update() {//interactable
		DoActualUpdate();
		Vector2 clickPos=Camera.main.ScreenToWorldPoint(FInput.mousePosition);//position of the mouseclick
		// When another interactable is already highlighted and is at least as close to the cursor,
		// this one gives way for the rest of the frame. That includes its marker fade, hotkey and
		// turn flag resets.
		if(interactHighlight.toHighlight!=null) {//if interactable highlight toHighlight is not null...

			float highP=Vector2.Distance(interactHighlight.toHighlight.transform.position,clickPos);//highP is the distance between the object's pos and the mouseclick pos
			float currentPos=Vector2.Distance(transform.position,clickPos);//current position is the distance between the mouseclick pos and current pos
			if(currentPos>=highP) {//if the closer position is greater than the distance to the object...
				return;
			}
		}
		if(GetComponent<Collider2D>()!=null && GetComponent<Collider2D>().OverlapPoint(clickPos)) {//if the object collides with the mouseposition...
			interactHighlight.toHighlight=this;
			if(FInput.GetMouseButtonDown(0)) {//if left click is pressed...
				// Lets the player script accept this click as an interaction and not treat it as a
				// plain map click.
				player.PermitClick();
			}
		}
		if(showMarker) {
			float alpha=0.75f;
			// The marker fades toward 0.25 when no unit is selected or the game is outside state
			// 0, and toward 0.75 otherwise.
			if(player.inst.selected==null || manager.GetCurrentState()!=0) {
				alpha=0.25f;
			}
			else if(Vector2.Distance(player.inst.selected.truePos,transform.position)<200) {
				alpha=0.75f;
			}
			tools.MoveAlphaTo(marker,alpha,Time.deltaTime*4f);
		}
		// Same tie-break as above, measured from the selected unit and not the cursor. Only the
		// nearest interactable in reach is kept as toUse.
		if(interactHighlight.toUse!=null && player.inst.selected!=null) {//if interactable highlight toUse is not null...
			float highP=Vector2.Distance(interactHighlight.toUse.transform.position, player.inst.selected.truePos);//highP is the distance between the object's pos and the selected unit's position
			float currentPos=Vector2.Distance(transform.position,player.inst.selected.truePos);//current position is the distance between the mouseclick pos and current pos
			if(currentPos>=highP) {//if the current position is further than the
				return;
			}
		}
		if(player.inst.selected!=null
			&& selectedPrevFrame) {
			Vector2 dif=player.inst.selected.truePos-(Vector2)transform.position;
			if(dif.magnitude<=range) {
				if(player.inst.selected!=null
					&& player.inst.selected.aimingPower==null
					&& !player.inst.selected.usedAbility) {
					Vector2 dif2=player.inst.selected.truePos-(Vector2)transform.position;
					if(dif2.magnitude<=range) {
						unit u=player.inst.selected;
						bool check=true;
						// Skips offering this object when the selected unit already has an
						// interact ability planned against it, so it cannot be queued twice.
						for(int i=0;i<u.AbilitiesPlanned().Count;i++) {//just checking that we don't use it if it's already ()
							if(u.AbilitiesPlanned()[i] is interact && ((interact)u.AbilitiesPlanned()[i]).toInteractWith==this) {
								check=false;

							}
						}
						if(check)
							interactHighlight.toUse=this;
					}
				

				}
			}

		}
		if(FInput.GetButtonDown("InteractHotkey")
			&& player.inst.selected!=null
			&& !player.inst.selected.usedAbility) {//interactabe object uses any input..?
			if((player.inst.selected.truePos-(Vector2)transform.position).magnitude<=range) {
				soundPlayer.PlayFromResources("sounds/tutSucceed",1f,1f);

				PlanUse(player.inst.selected);
				player.PermitClick();
			}
		}
		if(aiming) {//we're aiming
			// Aiming ends on right click, on a second hotkey press, or when the selected unit
			// moves away from its previous position.
			if(FInput.GetMouseButtonDown(1) || FInput.GetButtonDown("InteractHotkey") || player.inst.selected.truePos!=player.inst.selected.prevPos) {
				CancelAim();
				aiming=false;
			}
			else DoUpdate();//calls DoUpdate() so we can see if we're in the middle of aiming
		}

		// In state 0, interactedThisTurn is cleared every frame. The AI claim is cleared only once
		// per entry into state 0, because b latches until state 1 resets it.
		if(manager.GetCurrentState()==0) {//if we're in plan state...
			interactedThisTurn=false;
			if(!b) {
				claimedByAIThisTurn=false;
				b=true;
			}
		}
		if(manager.GetCurrentState()==1) {//if we're in execute state...
			b=false;
		}
		selectedPrevFrame=player.inst.selected!=null;//selected unit in the previous frame
	}//end of update

}
