using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class ability{
	protected static T Instantiate<T>(T original) where T : Object { return Object.Instantiate(original); }
	protected static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Object.Instantiate(original, position, rotation); }
	protected static void Destroy(Object obj) { Object.Destroy(obj); }

	//inspector variables
	public bool enabled = true;

	public string name;

	[XmlIgnore]
	public unit parent;
	[XmlIgnore]
	public man overrideParentMan;

	public int code = 1;//just for passing around one variable

	//times until this ability can be executed again
	public int totalCooldown;
	public int cooldownLeft;

	//is this the active ability (or is the char in the process of using it)
	public bool active;

	public bool auto_los_needed = true;

	public string description = "N/A";

	//for stuff like spin slash or buckbuster
	//(abilities that both fire over AND obstruct things...)
	public bool firesOver = false;

	public bool noMoveAfterCast = true;
	public bool noMoveDuringCast = true;
	public bool expendsMove = true;

	public bool guard = false;

	//is this a heal
	public bool isHeal = false;

	private bool _ignoreForContinue;
	public bool ignoreForContinue{
		// Auto mode always counts as ignored, whatever was assigned.
		get{ return (fMode == FiringMode.Auto || _ignoreForContinue); }
		set{ _ignoreForContinue = value; }
	}

	//is there an autotarget candidate
	public bool found_auto_target = false;

	//certain abilities shouldn't move anywhere when you use them...
	//used for ai as well as for the player move() function
	//(i don't know why it's abstracted like this...)
	public bool PreventMoveAfter(){
		// In Auto only stopMovingForAuto decides. In Manual only noMoveAfterCast decides.
		if(fMode == FiringMode.Auto){
			if(stopMovingForAuto)
				return true;
			return false;
		} //else
		if(noMoveAfterCast)
			return true;
		return false;
	}
	//(SEPARATE (but INTERCONNECTED) from noMoveAfterCast, preventMoving is, is basically,
	//"should a unit stop moving the turn they cast this ability")
	public bool noMoveWhileAuto = false;
	//individually set whenever changing fMode (or initializing)
	//everything seems fine, i just really don't like the way this works
	//at all (too clunky/confusing i think)
	//if just stopMovingForAuto then no need for NoMoveWhileAuto bc setting one implies the other condition
	public bool stopMovingForAuto = false;
	//certain enemies need overriding for this
	//(bazooka, megazooka for example...)
	public bool overrideNoMove = false;

	public bool canUseAbilityAfterward = false;

	//if this ability consumes the units turn but they can still kick during it
	//(buck, specifically)
	//the reason we cant just compare moveOverride to false is that buck,
	//you want the character to move in, then kick, then move in and hit,
	//whereas charge, you want the character to be able to move in and hit
	//once, then kick and stop...
	public bool canKickDuring = false;

	//if you can still kick: decide whether to use your range or the preset
	//kick range (will ignore these modifications if canKickDuring false)
	//e.g. any healing ability, buck
	public bool overrideKick = false;
	//kick range as stated above
	//-1 default value to indicate that we're not overriding w this
	public float overrideKickRange = -1;
	public virtual void DoOverrideKick(unit target,Vector2 dir){
		//prototype method to "do" overrideKick, just being used
		//to overwrite previous values
	}

	public bool no_start_effect = false;


	public int damage = 0;
	public int healAmount = 0;

	public float autoRadius = 0;

	//what directions does the ability start in auto mode (?) 
	//also there is sound cue check thing
	public bool enforceFacing = true;
	//is this a directional ability (not the same reticle from everywhere)
	public bool _directional = true;
	public bool unstealths = true;

	public string aimingMessage = "Aim the ability, then click to set.";

	public string[] other_formulae;
	private int reticleType = 0;
	public bool toggled = false;
	public Vector2 clickPos = Vector2.zero;

	//if the clickPos is relative, where is it relative to
	public Vector2 relativeClickPos = Vector2.zero;
	//is click pos direct or relative
	public bool isRelative = false;
	public bool useAutoTrack = true;
	public bool autoInWalkDirection = false;
	public bool autoTowardAggroTarget = false;//used in basicfoe turret
	//activates the feature wherein after you use an ability it stops you from moving
	public bool currentlyPreventingMove;
	public bool no_manual_damage_boost;

	public bool overrideCharDirection = false;

	public bool ignoreColliders = false;

	public bool queued = false;

	public bool noExtraDamage = false;

	public bool movesUnit = false;
	public float moveTime;

	public float bufferTilNextAbility = 0.5f;
	public Vector2 movePosition = Vector2.zero;

	private System.Collections.IEnumerator aimRtn;
	private System.Collections.IEnumerator actRtn;

	public bool _is_aim_routine_running(){
		return aimRtn != null;
	}

	//readies reticles etc.
	public virtual void AimUpdate(){}
	public virtual System.Collections.IEnumerator AimRtn(){
		yield return 1;
	}

	//carry out the effect on the player
	public virtual void ActUpdate(){

	}
	//(not putting "I travel x units " stuff here, bc depends on ability)
	public virtual System.Collections.IEnumerator ActRtn(){
		yield return 1;
	}
	public void IsActing(){
		// The flag is only ever set here, never cleared, and only when the ability is not ignored
		// for continuing.
		if(!ignoreForContinue)
			mob.mobActing = true; //meant to always be true, only used in manager to
		//check if  enemies are acting, so that you wont be inputting...
	}
	private bool pressing;
	protected bool FullClick(){
		// A full click needs the press to have begun in AimUpdateParent while not over the GUI, so
		// a release alone doesn't count.
		return pressing && FInput.GetMouseButtonUp(0);
	}

	public bool noReticle = false;
	[XmlIgnore]
	public GameObject reticle;
	[XmlIgnore]
	public List<GameObject> extra_reticles = new List<GameObject>();
	public FiringMode fMode = FiringMode.Manual;
	public bool canUseAuto = true;
	public bool canUseManual = true;

	public string overrideSpriteFilePath;

	public ability(){
		//this should auto-populate the name with the name of the class
		name = GetType().ToString();
		description = "n/a";
	}

	#region improved ability component init/deinit
	public static ability QSEToAbility(QuickSerializedEntity qse,unit parent){
		// The ability is created from the saved type name, attached to its unit and reset through
		// StartUp before the saved fields are applied over it.
		ability loaded_ability = GetAbility(qse.S_ID);
		if(loaded_ability != null){
			loaded_ability.parent = parent;
			loaded_ability.StartUp(parent);
			Debug.Log(qse.S_ID);
			loaded_ability.ReadFromSerializedEntity(qse);
		}
		return loaded_ability;
	}

	//for saving purposes
	public QuickSerializedEntity WriteToSerializedEntity(){
		QuickSerializedEntity qse = new QuickSerializedEntity();
		qse.S_ID = GetType().ToString();
		// The common fields are written first, then the subclass hook, then the extra hook.
		// ReadFromSerializedEntity runs them in the same order.
		DoSerializedReadWrite(qse,true);
		WriteToSerializedEntityChild(qse);
		//recent change:
		ExtraSerialization(qse,true);
		return qse;
	}
	protected virtual void ExtraSerialization(QuickSerializedEntity qse,bool write){

	}
	/// <summary>
	/// Each value type has its own slot numbering, so Vector2 0 and Bool 0 are different slots.
	/// Reading and writing share this one method, so the slots must keep the same order and meaning
	/// in both directions.
	/// </summary>
	protected void DoSerializedReadWrite(QuickSerializedEntity se,bool write){
		//variables common to all abilities that should be read/written
		clickPos = se.Vector2(0,write,clickPos);
		relativeClickPos = se.Vector2(1,write,relativeClickPos);
		useAutoTrack = se.Bool(0,write,useAutoTrack);
		queued = se.Bool(1,write,queued);
		isRelative = se.Bool(2,write,isRelative);
		// The type name is written only on save and is never read back here.
		if(write)
			se.String(0,write,GetType().ToString());
		int r = se.Int(0,write,(int)fMode);
		if(!write){
			// Auto is 0 and Manual is 1, so any stored value above 1 is read as Auto rather than
			// cast to an undefined enum value.
			if(r > 1){ //catch so old saves with fmode 2 (automatic) still process as being auto
				fMode = FiringMode.Auto;
			} else {
				fMode = (FiringMode)r;
			}
		}
	}

	protected virtual void WriteToSerializedEntityChild(QuickSerializedEntity qse){

	}
	/// <summary>
	/// State is reset first so that fields not present in the entity start from their defaults
	/// instead of leftovers.
	/// </summary>
	public void ReadFromSerializedEntity(QuickSerializedEntity se){
		DoReset();
		DoSerializedReadWrite(se,false);
		ReadFromSerializedEntityChild(se);
		ExtraSerialization(se,false);
	}
	protected virtual void ReadFromSerializedEntityChild(QuickSerializedEntity qse){

	}
	#endregion


	//VARIOUS
	public Vector2 GetDirection(){
		Vector2 result = _GetDirection();
		// A zero result from the override means the base direction is used instead: the relative
		// click if isRelative is set, otherwise the click relative to the parent.
		if(result.Equals(Vector2.zero)){
			if(isRelative)
				return relativeClickPos.normalized;
			return (clickPos - parent.Pos()).normalized;
		}
		return result;
	}
	protected virtual Vector2 _GetDirection(){
		return Vector2.zero;
	}

	//basically a cue to the char to play the attack sound on hit
	public string SimplifiedType(){
		if(guard) return "guard";
		if(isHeal) return "assist";
		if(firesOver) return "ranged";
		return "melee";
	}

	public bool CanMoveDuring(){
		// Movement is allowed if casting doesn't forbid it, or if the ability is in Auto without
		// stopMovingForAuto set.
		return !noMoveDuringCast || (!stopMovingForAuto && fMode == FiringMode.Auto);
	}
	public Sprite GetSprite(){
		// A path of one character or less is treated as no override.
		if(overrideSpriteFilePath != null && overrideSpriteFilePath.Length > 1)
			return Resources.Load<Sprite>(overrideSpriteFilePath);
		Sprite result = _GetSprite();
		if(result != null) return result;
		//load our sprite
		result =  Resources.Load<Sprite> ("abilityArt/16/"+name.ToLower());
		return result;
	}

	protected virtual Sprite _GetSprite(){
		return null;
	}

	protected Vector2 Pos(){
		if(parent == null)
			return Vector2.zero;
		return parent.Pos();
	}

	//TYPE DATA
	public static ability GetAbility(string s){
		if(s == null) return null;
		s = s.ToLower ();
		string type = s;
		System.Type t = System.Type.GetType(type, false, true);
		if(t == null){
			return null;
		}
		ability toReturn;
		toReturn = (ability)System.Activator.CreateInstance(t);
		toReturn.SetWeapons();
		return toReturn;
	}

	//MAN MEMORY
	public man GetParentMan(){
		// Without a unit, the override man stands in.
		if(parent == null)
			return overrideParentMan;
		return parent.repMan;
	}
	public void DoReset(){
		found_auto_target = false;
		// Without a parent only the auto-target flag is cleared; stats, weapons and Reset are
		// skipped.
		if(parent == null)
			return;
		SetStats(parent.repMan);
		SetWeapons ();
		Reset ();
	}
	public void SetStats(man m,bool FALLTHROUGH = false){
		if(m == null) return; //that's not good (:P) 
		// FALLTHROUGH applies the ability's own stats directly instead of going through the man.
		if(FALLTHROUGH){
			_SetStats(m);
			return;
		}
		m.SetAbilityStats(this);
	}
	public float autoAngle = 35.0f;
	public float range = 5000f;
	//NOTE: multihit abilities just need a bool, and an int
	public int numHits = 1;
	public string dmg_formulae = "";
	public string rng_formulae = "";
	public string adj_formulae = "";
	public string cd_formulae = "";
	public string heal_formulae = "";
	protected virtual void _SetStats(man m){
	}
	public bool CanUseTool(toolType wep){
		// toolType.total accepts any ability; SetWeapons also always adds total and none to every
		// list.
		if(wep == toolType.total) return true;
		return weapons.Contains(wep);
	}
	public bool CanUseTool(battleWeapon bw){
		return CanUseTool(bw.wepType);
	}
	public List<toolType> weapons = new List<toolType>();
	public void SetWeapons(){//works
		List<toolType> w = new List<toolType>();
		w.Add (toolType.total);
		// Matching is on the exact name string, case included. Names not listed only get total and
		// none.
		switch(name){
		case "Charge":
			w.Add(toolType.spear);
			w.Add(toolType.sword);
			break;
		case "Interceptor":
		case "Advance":
		case "Blitz":
			w.Add(toolType.spear);
			break;
		case "Shoot":
		case "Piercer":
		case "Volley":
		case "Stunshot":
			w.Add(toolType.bow);
			break;
		case "Blast":
		case "Rapidblast":
		case "Scatterblast":
			w.Add(toolType.gun);
			break;
		case "Lunge":
		case "Spin Slash":
		case "Cyclone":
			w.Add(toolType.sword);
			w.Add(toolType.axe);
			break;
		case "Blockade":
		case "Riposte":
		case "Parry":
			w.Add(toolType.sword);
			w.Add(toolType.knife);
			w.Add(toolType.shield);
			break;
		case "Stab":
		case "Assassinate":
			w.Add(toolType.knife);
			break;
		case "Trap":
			w.Add(toolType.trap);
			break;
		case "Cure":
			w.Add(toolType.vial);
		w.Add (toolType.boon);
			break;
		case "Ember":
			w.Add (toolType.vial);
			w.Add (toolType.blight);
			break;
		case "ram":
		case "buck":
			w.Add(toolType.horns);
			break;
		}
		w.Add (toolType.none);
		weapons = w;
	}
	//REWRITTEN SO THAT UNITS ARE ONLY EVER CAUGHT IN CASTS IF THEY CAN BE ATTACKED...
	public unit FindInAutoCone(bool needLineOfSight = true,bool whoCaresAboutAggroTarget = false,bool fireOverGaps = false,bool targetPassives = false){
		//this is used for aiming abilities, different from the automatch for ability effect...
		Vector2 cast_pos = clickPos;
		if (autoInWalkDirection) {
			cast_pos = Pos() + parent.walkingDirection.normalized;
		} else if(isRelative){
			cast_pos = relativeClickPos + Pos();
		}
		// A zero cast position means nothing has been aimed yet, so there is no target.
		if(cast_pos == Vector2.zero) 
			return null;
		if(fMode==FiringMode.Manual) return null;
		Collider2D[] targets = Physics2D.OverlapCircleAll(cast_pos,autoRadius,abilityPrefabs.inst.justHitBoxMask);
		//cast circle at location, return unit if it is hit, otherwise return null
		//priority order:
		//1st. the unit the char is targeting
		//2nd. the closest unit to the cast location (or to the caster, near the edge of the range)
		unit auto = null;
		float closest = 10000f;
		float closestToYou = 10000000f;
		for(int i = 0;i < targets.Length;i ++){
			unit u = targets[i].transform.parent.GetComponent<unit>();
			if(!targetPassives && u != null && u.IsPassive()){ continue; }
			//whether or not to hit a unit only if it's an aggro target...
			if(parent.onlyAggro != null){
				if(u == parent.onlyAggro){
					return u;
				}
				continue;
			}
			if(parent.aggroTarget != null && u != null && !whoCaresAboutAggroTarget && u == parent.aggroTarget && u.VisibleToTeam(parent.team)){
				// A concealed aggro target can still be picked in single player when the caster is
				// on team 0.
				if((!u.Concealed() || (!manager.multiplayer && parent.team == 0))){ //then there can be a hit on it?...
					return u;
				}
			}
			if(u != null && parent.CanAttack(u)){ //only if not <distraction> or ally
				if(parent.aggroTarget == null || whoCaresAboutAggroTarget){ //if there's no aggro target, 
					if(u.VisibleToTeam(parent.team)){
						bool alwaysAcceptRange = false;
						// Beyond three quarters of the range the candidate is ranked by distance
						// to the caster rather than to the cast point. With range 5000, that
						// switch happens past 3750.
						if((u.truePos - parent.truePos).magnitude > range*0.75f){
							//this isnt too obstructive
							alwaysAcceptRange = true;
						}
						// The line-of-sight cast runs only for a candidate that would beat the
						// current best, so the checks stay cheap.
						if(auto == null || (!alwaysAcceptRange && (u.truePos-cast_pos).magnitude < closest) || (alwaysAcceptRange && (u.truePos-parent.truePos).magnitude < closestToYou)){
							LayerMask obstacles = abilityPrefabs.inst.obstMask;
							if(fireOverGaps)
								obstacles = abilityPrefabs.inst.justObstMask;
							// The sweep has a radius of 6, so narrow gaps narrower than the sweep
							// also block the shot.
							if(!needLineOfSight || Physics2D.CircleCast(parent.truePos,6f,u.truePos-parent.truePos,(u.truePos-parent.truePos).magnitude,obstacles).collider == null){
								auto = u;
								closest = (u.truePos - cast_pos).magnitude;
								closestToYou = (u.truePos-parent.truePos).magnitude;
							}
						}
					}
				}
			}
		}
		return auto;
	}
	private void SetReticleParent(){
		if(parent == null){
			Debug.Log("CANT FIND PARENT????");
		}
		if(reticle == null){
			return;
		}
		switch(reticleType){
		default:
			break;
		case 1:
			reticle.GetComponent<radialReticle>().parent = parent;
			break;
		case 2:
			reticle.GetComponent<AutoReticle>().owner = parent;
			break;
		}
	}
	//handles units -_- insane ass parameters (reticle and all sorts)
	public void SetReticle(int type = 0,float radius = 0,int numdots = 0){
		// Type 0 in Auto becomes the auto reticle, type 2.
		if(type == 0 && fMode == FiringMode.Auto)
			type = 2;
		// When the type is unchanged the existing reticle is kept and only re-parented, so the
		// instance and its settings survive.
		if(type == reticleType && reticle != null){
			SetReticleParent();
			return;
		}
		// A different type replaces the reticle instead of reusing it.
		if(type != reticleType && reticle != null){
			GameObject.Destroy(reticle);
			reticle = null;
		}
		reticleType = type;
		if(reticle == null){
			switch(reticleType){
			default:
				break;
			case 0:
				reticle = GameObject.Instantiate(abilityPrefabs.inst.dotsToReticle);
				reticle.GetComponent<abilityReticle>().parent = parent;
				reticle.GetComponent<abilityReticle>().blockedByObstacles = !firesOver;
				break;
			case 1:
				reticle = GameObject.Instantiate(abilityPrefabs.inst.leapReticle);
				reticle.GetComponent<radialReticle>().parent = parent;
				if(radius != 0)
					reticle.GetComponent<radialReticle>().radius = radius;
				break;
			case 2:
			//load something from resources here im sorry that it's so cluttered/ugly
				reticle = GameObject.Instantiate(Resources.Load("AutoReticle")) as GameObject;
				reticle.GetComponent<AutoReticle>().owner = parent;
				reticle.GetComponent<AutoReticle>().angle = autoAngle;
				reticle.GetComponent<AutoReticle>().range = range;
			break;
			}
		}
		
		if(reticle != null){
			// The reticle follows the unit through parenting, and its scale is reset to 1 after
			// parenting.
			reticle.transform.parent = parent.transform;
		}

		reticle.transform.localScale = new Vector3(1,1,1);
	}
	//AUTO TARGETING
	//finds a unit to autotarget (unoriented by current parent
	//rotation, at the designated autoposition, based on
	//how close the hitbox is to the autoradius
	public unit FindForAutoMode(bool needLineOfSight = true,bool targetPassives = false,unit one_and_only_target = null){
		// This overrides the argument, so passive units are always eligible here.
		targetPassives = true; //only for automode
		//autocast position variable (where will it be, focused on)
		Vector2 castPos = parent.truePos+relativeClickPos; //come back for chars on top of a chef
		if(autoInWalkDirection){
			castPos = Pos() + parent.walkingDirection.normalized;
		} else if(!isRelative){
			castPos = clickPos;
		}
		//the default position, treat it as if it is raised when the person is on top of a chef
		//^is true^ (remember heal works like that)
		
		//get all hitboxes in the zone that the ability is supposed to go in
		Collider2D[] targets = Physics2D.OverlapCircleAll(parent.Position(),range,abilityPrefabs.inst.justHitBoxMask);
		//cast circle at location, return unit if it is hit, otherwise return null
		unit auto = null;
		LayerMask extra = abilityPrefabs.inst.obstMask;
		if(firesOver){
			extra = abilityPrefabs.inst.justObstMask;
		}
		//method clarification: the hitbox was hit by the cast, but does the unit
		//associated with it satisfy the conditions needed to be hit?
		float closest = autoRadius;

		Vector2 relativePos = castPos - parent.Pos();
		relativePos = relativePos.normalized;


		for(int i = 0;i < targets.Length;i ++){
			unit u = targets[i].transform.parent.GetComponent<unit>();
			if(u == null) continue;
			if(one_and_only_target != null && u != one_and_only_target) continue;
			if(u != null && !targetPassives && u.IsPassive()) continue;
			Vector2 dirVector = u.truePos - parent.truePos;
			if(dirVector.magnitude > range){
				continue;
			}
			Vector2 relativeTargetPos = u.Pos() - parent.Pos();
			//what this does is limit the cast of the ability to only in a specific direction
			//relative to the direction the caster is facing
			//(negative angles are impossible)
			float angle = Vector2.Angle(relativeTargetPos.normalized,relativePos);

			//
			if(autoAngle < 355 && Vector2.Angle(relativeTargetPos.normalized,relativePos) > autoAngle){
				continue;//ensure that the directional restrictions of autoaiming are adhered to. (pretty good catch i think. i think it's the only one too)
			}
			//
			if(u != null && u.ProperHeightForAutoTarget() && parent.CanAttack(u) && u.VisibleToTeam(parent.team))
			{
				//(this is by no means perfect, and you have to be aware of the raytracing)

				Collider2D obstacle = null;
				// Abilities that fire over things use a radius-6 sweep against the fire-over mask;
				// others use a thin ray against the full obstacle mask.
				if(firesOver){
					Vector2 origin = parent.truePos;
					float radius = 6f;
					Vector2 direction = u.truePos - parent.truePos;
					float magnitude = (u.truePos - parent.truePos).magnitude;
					RaycastHit2D rch = Physics2D.CircleCast(origin,radius,direction,magnitude,extra);
					obstacle = rch.collider;
				} else {
					obstacle = Physics2D.Raycast(parent.truePos,u.truePos - parent.truePos,(u.truePos-parent.truePos).magnitude,extra).collider; 
				}
					// Later qualifying units overwrite earlier ones, so the last accepted hit in
					// collider order wins.
					if(!needLineOfSight || ignoreColliders || obstacle == null){
						auto = u;
						closest = (u.truePos - castPos).magnitude;
					}
				}
		}
		return auto;
	}
	public unit FindForAutoModeDEPREC(bool needLineOfSight = true,bool targetPassives = false){
		Vector2 castPos = parent.truePos+relativeClickPos; //come back for chars on top of a chef
		if(!isRelative){
			castPos = clickPos;
		}
		Collider2D[] targets = Physics2D.OverlapCircleAll(castPos,autoRadius,abilityPrefabs.inst.justHitBoxMask);
		//cast circle at location, return unit if it is hit, otherwise return null
		unit auto = null;
		LayerMask extra = abilityPrefabs.inst.obstMask;
		if(firesOver){
			extra = abilityPrefabs.inst.justObstMask;
		}
		//method clarification: the hitbox was hit by the cast, but does the unit
		//associated with it satisfy the conditions needed to be hit?
		float closest = autoRadius;
		for(int i = 0;i < targets.Length;i ++){
			unit u = targets[i].transform.parent.GetComponent<unit>();
			if(u != null && !targetPassives && u.IsPassive()){ continue; }
			//ignore unit if too far from the character...
			Vector2 dirVector = u.truePos - parent.truePos;
			if(dirVector.magnitude > range){
				continue;
			}
			if(u != null && u.ProperHeightForAutoTarget() && parent.CanAttack(u) && u.VisibleToTeam(parent.team))
			{
				//is it closest to the auto "cursor"?
				//(what's the case for a tie? does it matter?) - latter since closest will get overwritten if closer
				//(this is by no means perfect, and you have to be aware of the raytracing)
				if((u.truePos-castPos).magnitude < closest && (!needLineOfSight || ignoreColliders || Physics2D.CircleCast(parent.truePos,6f,u.truePos-parent.truePos,(u.truePos-parent.truePos).magnitude,extra).collider == null)){
					auto = u;
					closest = (u.truePos - castPos).magnitude;
				}
			}
		}
		return auto;
	}

	//press button, open input
	public virtual void ButtonPressed(){
		//what should probably happen: does the ability have reticles in it when the character is aimingPower,
		//if no reticle then just switch
		//if reticle:
		//set the reticle to not target people until neatly thought out
	}
	public void SwitchFiringMode(){ //ability
		//play a sound effect
		soundPlayer.PlayFromResources("staminaRelease",1f,1f);
		ButtonPressed();
		// If the new mode isn't allowed it flips straight back, and each flip plays the sound and
		// calls ButtonPressed again.
		if(fMode == FiringMode.Manual){
				fMode = ability.FiringMode.Auto;
				if(!canUseAuto){
					SwitchFiringMode();
				}
		} else if(fMode == FiringMode.Auto){
			fMode = ability.FiringMode.Manual;
			if(!canUseManual){
				SwitchFiringMode();
			}
		}
	}
	public bool AttemptSetFiringMode(FiringMode fm){
		if(fm == FiringMode.Auto && canUseAuto)
			fMode = FiringMode.Auto;
		if(fm == FiringMode.Manual && canUseManual)
			fMode = FiringMode.Manual;
		// This returns false when the requested mode is disabled, leaving the current mode
		// unchanged.
		return (fMode == fm);
	}
	public void CheckFiringMode(){
		if(fMode == FiringMode.Manual){
			if(!canUseManual){
				SwitchFiringMode();
			}
		} else if(fMode == FiringMode.Auto){
			if(!canUseAuto){
				SwitchFiringMode();
			}
		}
	}
	//accessibility by other abilities...(this is how penetrate works)
	public virtual void Stop(){}
	//UPDATE METHODS
	//run whenever char/ability are created within the scene
	public void StartUp(unit u){
		parent = u;
		cooldownLeft = 0;
		toggled = false;
		found_auto_target = false;
		DoReset();
	}

	//run every frame
	public void PassivePlanningUpdate(){ //performed every frame
		if(parent != null){
			// Once another ability becomes the one being aimed, this routine is discarded so it
			// restarts from the beginning next time.
			if(parent.aimingPower != this){
				if(aimRtn != null){
					aimRtn = null; //reset it...
				}
			}
		}
	}

	//run every frame when aiming
	public void AimUpdateParent(){
		// The aim routine is created lazily and advanced one step per frame. When it ends it is
		// dropped, so the next frame starts a fresh one.
		if(aimRtn == null){
			aimRtn = AimRtn ();
		}
		if(!aimRtn.MoveNext()){
			aimRtn = null;
		}
		AimUpdate ();
		// The press is latched only when it starts outside the GUI, and it clears on release or
		// once the button is no longer held.
		if(FInput.GetMouseButtonDown(0) && !uiCam.overlapGUI){
			pressing = true;
		} else if(pressing){
			if(FInput.GetMouseButtonUp(0) || !FInput.GetMouseButton(0)){
				pressing = false;
			}
		}
	}
	public void AimUpdateManager(){

	}
	//run every frame when acting
	public virtual void ActUpdateParent(){
		// This follows the same lazy one-step-per-frame pattern as the aim routine, and it
		// restarts after finishing.
		if(actRtn == null){
			actRtn = ActRtn ();
		}
		if(!actRtn.MoveNext()){
			actRtn = null;
		}
		ActUpdate ();
	}

	//run every frame when doing nothing
	public virtual void PassiveUpdate(){
		//what goes in here? damage overtime abilities (on ability finish)
		//promotion abilities (on ability finished)
	}

	//AI methods for mobs who use the ability (surely this will be important)
	public void AIEvaluate(int queuePoint){
		if(!enabled) return;
		AIEvaluateChild(queuePoint);
	}
	public virtual void AIEvaluateChild(int queuePoint){
		//handle whatever in child classes...
	}
	public virtual Vector2 AIDesiredPosition(){
		return Vector2.zero;
	}
	public virtual void Reset(){}
	public unit.DamageReturn OnDamageParent(int dmg,unit attacker){
		unit.DamageReturn r = OnDamage(dmg, attacker);
		return r;
	}
	protected virtual unit.DamageReturn OnDamage(int dmg,unit attacker){
		return unit.DamageReturn.damaged;
	}
	public virtual void Toggle(){}

	protected GameObject GetExtraReticle(int index,string resource_path = ""){
		GameObject prefab = null;
		// An empty path means no prefab, so only an existing reticle at that index can be
		// returned.
		if(!resource_path.Equals(string.Empty)){
			prefab = Resources.Load<GameObject>(resource_path);
		}
		return GetExtraReticle(index,prefab);
	}
	protected GameObject GetExtraReticle(int index,GameObject prefab = null){
		if(extra_reticles == null){
			extra_reticles = new List<GameObject>();
		}
		// The list is padded with nulls so that any index is valid. An instance is only created
		// when a prefab is given and the slot is empty.
		while(extra_reticles.Count <= index){
			extra_reticles.Add(null);
		}
		if(extra_reticles[index] == null && prefab != null){
			extra_reticles[index] = GameObject.Instantiate(prefab);
		}
		return extra_reticles[index];
	}
	public void ReticleUpdate(){
		if(reticle == null){
			return;
		}
		//ability indicator should only show when the ability is active, and the unit is aiming
		if(reticle.activeSelf != (parent.aimingPower == this && !noReticle) ){
			reticle.SetActive(parent.aimingPower == this && !noReticle);
		}
	}
	/// <summary>
	/// The order here matters: the hook runs before the parent is notified and Reset is called, and
	/// the extra reticles are destroyed last.
	/// </summary>
	public void FinishAiming(){ //FinishAiming();
		tracking = null;
		//recent change:
		OnFinishAiming();
		aimingMessage = "";
		soundPlayer.PlayFromResources("confirm", 1, 1);
		if (reticle != null) {
			reticle.SetActive (false);
		}
		if(parent != null){
			parent.FinishAiming(this);
			Reset();
		} else {
			Debug.Log ("Parent null for some reason");
		}
		aimRtn = null;
		DestroyExtraReticles();
	}
	private void DestroyExtraReticles(){
		if(extra_reticles != null){
			// The decrement and increment cancel, so i stays at 0; each pass destroys and removes
			// the head until the list is empty.
			for(int i=0;i<extra_reticles.Count;i--,i++){
				GameObject.Destroy(extra_reticles[i]);
				extra_reticles.RemoveAt(i);
			}
		}
	}
	protected virtual void OnFinishAiming(){

	}
	public void FinishActing(){
		// Clearing the click positions means a stale aim can't be reused; FindInAutoCone returns
		// null for a zero cast point.
		actRtn = null;
		clickPos = Vector2.zero;
		relativeClickPos = Vector2.zero;
	}

	public static float AUTO_PARENT_SPEED_MULTIPLIER = 0.75f;
	public float parentSpeedMultiplier = 1f;


	public bool was_auto;
	public void StartAbilityParent(bool _was_auto){
		was_auto = _was_auto;
		// This multiplies the current move speed, so calling it twice compounds the change.
		parent.moveSpeed *= parentSpeedMultiplier;
		currentlyPreventingMove = true;
		if(parent.Disguised()){
			parent.UnDisguise();
		}
		if(guard){
			//maybe when the animations are finalized,
			//just have this be controlled by the animations?
			parent.drawer.crouched = true;
		}
		if(!no_start_effect)
			parent.StartAbilityEffect(this);
		if(LOG_ABILITY_START_REPORTS){
			LogAbilityStartReport();
		}
		StartAbility ();
	}
	public static readonly bool LOG_ABILITY_START_REPORTS = false;
	private void LogAbilityStartReport(){
		Debug.Log("Ability: " + name + " type of " + GetType() + " used.\n" +
			"clickPos: " + clickPos + "\nrelativeClickPos:" + relativeClickPos +
			"\nisRelative:" + isRelative + "\ntracking:" +tracking + "\nuseAutoTrack:" + useAutoTrack +
			"\nautoInWalkDirection: " + autoInWalkDirection + "\nwas_auto:" + was_auto + "" 
			);
	}
	//additional abstraction (howboutda)
	public virtual void StartAbility(){
	}
	public void CancelAim(){
		DestroyExtraReticles();
		_CancelAim();
	}
	protected virtual void _CancelAim(){
		//cancel aiming, this is the hands-down easiest way to cancel from an ability (how about the annoying aim-using ones?)
	}
	public void SetWeaponSprite(Sprite s = null){
		if(parent.drawer != null && parent.drawer.wep != null)
			parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = s;
	}
	public void ResetWeaponSprite(){
		// Warriors keep their current weapon sprite.
		if(GetParentMan().jobType != fjob.Warrior){
			parent.drawer.wep.GetComponent<SpriteRenderer>().sprite = spriteRef.JobWeapon(GetParentMan().jobType);
		}
	}
	public virtual void NewTurn(){ //ability reset
		//reset various properties on turn start (multi use abilities especially)
	}
	public virtual void EndAct(){

	}
	public static unit HitboxToUnit(Collider2D col){
		// Hitboxes are child colliders, so the unit sits on the parent; a collider without a
		// parent yields null.
		if(col.transform.parent != null)
			return col.transform.parent.GetComponent<unit>();
		return null;
		}
	public List<unit> UnitCast(Vector2 a,Vector2 b,float radius,bool blockedByObstacles,bool blockedByObstFireable){
		RaycastHit2D[] toCheck = ActCast(a,b,radius,true,blockedByObstacles,blockedByObstFireable);
		List<unit> allHit = new List<unit>();
		for(int i=0;i<toCheck.Length;i++){
			unit u = HitboxToUnit(toCheck[i].collider);
			// The caster is excluded from its own cast results.
			if(u != null && u != parent){
				allHit.Add(u);
			}
		}
		return allHit;
	}
	public static List<unit> UnitsInCircle(Vector2 a,float radius,bool blockedByObstacles = false,int team = -1){
		List<unit> toReturn = new List<unit>();
		for(int i=0;i<manager.allUnits.Length;i++){
			unit u = manager.allUnits[i];
			// A negative team includes every team. Dead units and null entries are skipped.
			if(u == null || u.Dead() || (u.team != team && team >= 0)){
				continue;
			}
			// This is a plain distance test; blockedByObstacles is not consulted.
			if((u.Position() - a).magnitude <= radius){
				//Hit an enemy
				toReturn.Add(u);
			}
		}
		return toReturn;
	}
	public unit UnitCastAlone(Vector2 a,Vector2 b,float radius,bool blockedByObstacles , bool blockedByObstFireable){
		List<unit> hit = UnitCast(a,b,radius,blockedByObstacles,blockedByObstFireable);
		// Returns the first hit in the order the cast reports, or null if nothing was hit.
		if(hit.Count > 0)
			return hit[0];
		return null;
	}
	//both obstacles and units (hitbox/ed) is hit by this
	public static RaycastHit2D[] ActCast(Vector2 a,Vector2 b,float radius,bool units = true,bool obstacles = true,bool obstFireable = true){
		List<string> active_tags = new List<string>();
		if(units)
			active_tags.Add("hitbox");
		if(obstacles)
			active_tags.Add("obstacle");
		if(obstFireable)
			active_tags.Add("obstFireable");
		LayerMask extra = LayerMask.GetMask(active_tags.ToArray());
		// A positive radius sweeps a circle from a to b; otherwise a thin line is cast.
		if(radius > 0)
			return Physics2D.CircleCastAll(a, radius, b-a, (b-a).magnitude, extra);
		return Physics2D.LinecastAll(a, b,extra);
	}
	public static bool ClearShot(Vector2 a,Vector2 b,float radius,bool obstacles = true,bool obstFireable = true){
		RaycastHit2D[] cast = ActCast(a,b,radius,false,obstacles,obstFireable);
		if(cast != null && cast.Length > 0){
			for(int i=0;i<cast.Length;i++){
				// Empty hit entries are skipped, so any real collider makes the shot unclear.
				if(cast[i] == false || cast[i].collider == null)
					continue;
				return false;
			}
		}
		return true;
	}
	//abstraction of damage adjustment for auto vs manual
	public static int AdjustDamage(int damage,ability a){
		FiringMode fm = a.fMode;
		if(a.was_auto)
			fm = FiringMode.Auto;
		switch(fm){
		case FiringMode.Auto:
			// Auto never deals less than 1, so a zero or negative input becomes 1 and a positive
			// one passes through unchanged.
			if(damage <= 0) damage = 1;
			return damage;
		case FiringMode.Manual:
			// Abilities with no boost flag, or that can never fire in Auto, keep their raw damage
			// in Manual.
			if(a.no_manual_damage_boost || !a.canUseAuto)
				return damage;
			// damage/5 is integer division before rounding, so 10 gives 10+1+2=13, 4 gives 4+1+0=5
			// and 0 gives 1.
			return damage+1+Mathf.RoundToInt(damage/5);
		}
		return damage;
	}
	public void HitObstacle(GameObject obst,int damage){
		damageable comp = obst.GetComponent<damageable>();
		if(comp == null)
			return;
		comp.Hit(damage);
	}
	public static void HitObstacleStatic(GameObject obst,int damage){
		damageable comp = obst.GetComponent<damageable>();
		if(comp == null)
			return;
		comp.Hit(damage);
	}
	protected List<unit> HitsInCircle(Vector2 position,float radius){
		Collider2D[] hits = Physics2D.OverlapCircleAll(position,radius,abilityPrefabs.inst.justHitBoxMask);
		List<unit> result = new List<unit>();
		for(int i=0;i<hits.Length;i++){
			Collider2D cc = hits[i];
			unit hit_u = cc.transform.parent.GetComponent<unit>();
			result.Add(hit_u);
		}
		return result;
	}
	public unit tracking;

	public enum FiringMode{
		Auto = 0,
		Manual = 1
	}
}
