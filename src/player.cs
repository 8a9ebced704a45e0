/*
 * Turns mouse and key input into selecting, dragging and aiming the units the player commands, and
 * into inspecting enemy units. Awake creates the selector sprites and a drag-simulator body, then
 * registers the first active instance in the static inst. FixedUpdate moves that body toward the
 * cursor and publishes dragPosition. Update handles ability keys, debug keys, drag release, the
 * selector sprite and the enemy range circle, and calls RegularUpdate and then RayUpdate when the
 * cursor is not over GUI. A click on empty ground sets willDeselect, which the next Update acts on
 * unless PermitClick has cleared it that frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class player : MonoBehaviour {
    
	/// <summary>
	/// Side the player controls; the DebugTwo debug key swaps it between 0 and 1, and Team() reads
	/// it from inst.
	/// </summary>
	public int team;

	public LayerMask unitsOnly;

	/// <summary>
	/// Update and LateUpdate drop this selection whenever the unit is not PlayerIsCommander.
	/// </summary>
	public unit selected;

	/// <summary>
	/// Unit under the cursor, refreshed on each RayUpdate; the debug commands in Update act on it.
	/// </summary>
	public unit highlighting;
	/// <summary>
	/// Set by a left click that hits no unit; the next Update clears both selections instead of
	/// running RegularUpdate that frame.
	/// </summary>
	public bool willDeselect;
	/// <summary>
	/// Set by PermitClick and cleared in LateUpdate; while it is true, a click on empty ground does
	/// not set willDeselect, and Select and EnemySelect return early.
	/// </summary>
	public bool excuseDeselect;

	public SpriteRenderer select;
	
	public SpriteRenderer highlight;
	public SpriteRenderer attackHighlight;
	/// <summary>
	/// World-space distance from the cursor within which commanded units join a group drag.
	/// </summary>
	public static readonly float GROUP_DRAG_RADIUS = 32.0f;

    public int cid = -1; //Character id

	/// <summary>
	/// Active instance; Awake assigns it only when no other active instance already holds it.
	/// </summary>
	public static player inst;

	public GameObject attackClick;
	public GameObject assistClick;
	private GameObject currentAttackClick;
    private GameObject currentAssistClick;

	/// <summary>
	/// Select sets this to 0.34 and RegularUpdate lowers it by unit.dt(); clicking the selected
	/// unit again while it is positive calls Reset instead of starting a drag.
	/// </summary>
	private float doubleClickTimer;

    /// <summary>
    /// Units picked up in group-move mode; emptied when the left mouse button is released.
    /// </summary>
    private List<unit> group_dragging = new List<unit>();

	bool firstUpdate = true;

	public static bool noBlips;

    /// <summary>
    /// Returns 0 when no instance exists; otherwise returns cid, which stays -1 until something
    /// sets it.
    /// </summary>
    public static int CID()
    {
        if (player.inst == null)
            return 0; // default ID
        return player.inst.cid;
    }

    public bool IsGroupDragging(unit u)
    {
        return group_dragging.Contains(u);
    }

	/// <summary>
	/// An object with no fgm component is destroyed. The selector sprites and drag body are built
	/// for each remaining instance before the inst check, but only the instance that becomes inst
	/// parks its sprites far off-screen and hides them.
	/// </summary>
	void Awake(){
        if(GetComponent<fgm>() == null)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
		select = (Instantiate (Resources.Load ("selectSelector")) as GameObject).GetComponent<SpriteRenderer> ();
		select.transform.parent = transform;
		highlight = (Instantiate (Resources.Load ("highlightSelector")) as GameObject).GetComponent<SpriteRenderer> ();
		highlight.transform.parent = transform;
		unitSim = (Instantiate (Resources.Load ("unitDragSimulator")) as GameObject).GetComponent<Rigidbody2D> ();
		unitSim.transform.parent = transform;

		if (player.inst != null && player.inst.gameObject.activeSelf)
			return;
		player.inst = this;

		select.transform.position = new Vector3(-100000, 0, -20);
		highlight.transform.position = new Vector3(-100000, 0, -20);

		select.enabled = false;
		highlight.enabled = false;
	}

    /// <summary>
    /// Clears both selections and rebuilds the friendlies array.
    /// </summary>
    public void Reset()
    {
        selected = null;
        enemySelected = null;
        UpdateFriendliesLocal();
    }

	/// <summary>
	/// Builds the enemy range circle, keeps its material colour in emcc, and starts it hidden with
	/// alpha 0.
	/// </summary>
	void Start(){
        selected = null;
		enemyMoveCircle = (Instantiate (Resources.Load ("enemyMoveCircle")) as GameObject).GetComponent<radialReticle> ();
		enemyMoveCircle.transform.parent = transform;
		emcc = enemyMoveCircle.GetComponent<Renderer> ().material.color;
		emca = 0;
		enemyMoveCircle.gameObject.SetActive (false);

	}

	/// <summary>
	/// Picks the unit whose point five units above its position is nearest the cursor and within 14
	/// world units. Only live units are considered, and only those visible to team and having a
	/// drawer. Each pick shrinks dist, so a later unit must be closer still. Example: a unit at
	/// (0,0) with the cursor at (0,10) measures 5 from (0,5), so it becomes chosen and dist becomes
	/// 5.
	/// </summary>
	unit GetHit(){
		Vector2 point = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
		Vector2 circlePos = new Vector2 (0, 0);
		float dist = 14;

		unit chosen = null;
        if (manager.inst == null || manager.AllUnits() == null)
            return chosen;
		foreach (var u in manager.AllUnits()) {
			if (u == null)
				continue;
			if(u.Dead())
				continue;
			bool circleBonus = (Vector2.Distance (u.transform.position + new Vector3 (0, 5, 0), point) < dist);
			if (circleBonus && u != null && u.VisibleToTeam (team) && !u.noDrawer)
                if (chosen == null || (!chosen.PlayerIsCommander() && (circleBonus) || (!chosen.PlayerIsCommander() && u.PlayerIsCommander() || chosen.PlayerIsCommander () && u.PlayerIsCommander () && circleBonus))) {
					chosen = u;
					dist = Vector2.Distance (u.transform.position + new Vector3 (0, 5, 0), point);
				}
		}
		return chosen;
	}
	public static Vector2 dragPosition;

	public Rigidbody2D unitSim;

	/// <summary>
	/// While no manager exists, notBattle stays set, so the first fixed step of a battle outside
	/// cutscenes and menus calls Reset.
	/// </summary>
	void FixedUpdate(){
        if (manager.inst == null) {
            notBattle = true;
			return;
		}
        if (fgm.CutsceneOrMenu())
            return;
		if (notBattle){
			notBattle = false;
			Reset ();
		}

		// The drag body is active only while the selected unit is being dragged.
		unitSim.gameObject.SetActive (selected != null && selected.dragging);
        
		if (manager.menu)
			return;
		lastSolution = unitSim.position;
		fixedUpdated = true;
		// In a group drag, dragPosition is the raw cursor position.
		if (group_dragging.Count > 0) {
			CursorControl.hovering = true;
			Vector2 smartMousePos = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
			dragPosition = smartMousePos;
			prevMP = smartMousePos;
		}
		else if (selected != null && selected.dragging) {
			CursorControl.hovering = true;
			Vector2 smartMousePos = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
			
			// If the cursor has not moved since the previous step, the body and dragPosition are
			// left unchanged.
			if (smartMousePos == prevMP)
				return;
			// dragPosition comes from where physics left the body after the previous step, plus
			// the grab offset, so it trails the cursor by one step.
			dragPosition = unitSim.position + selected.dragDisplace;
			unitSim.MovePosition (smartMousePos - selected.dragDisplace);
			prevMP = smartMousePos;
		} else {
			// When nothing is dragged, the body rests on the selected unit, or on the cursor if
			// nothing is selected.
			dragPosition = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
			unitSim.transform.position = dragPosition;
			if(selected != null)
				unitSim.transform.position = selected.truePos;
		}

	}

    public void SetSimLayersCollision()
    {
    }

    radialReticle groupDragField;
    /// <summary>
    /// Creates the group drag field the first time; Update reads groupDragField.dotHolder right
    /// after this call.
    /// </summary>
    private void PreUpdate()
    {
        if(groupDragField == null)
        {
            groupDragField = tools.CreateFromResources("GroupDragField").GetComponent<radialReticle>();
            groupDragField.AssignDotHolder();
        }
    }
    /// <summary>
    /// Chooses which range the enemy circle shows; clicking the same enemy again toggles it, and
    /// VISION pulses yellow where MOVEMENT pulses red.
    /// </summary>
    public enum enemyCircleType
	{
		MOVEMENT,
		VISION
	}

    private bool notBattle;

	void Update(){
        PreUpdate();
        if (fgm.CutsceneOrMenu())
        {
            // During cutscenes or menus all visuals are hidden, and a cutscene also cancels any
            // aim and clears the selection.
            groupDragField.dotHolder.SetActive(false);
            highlighting = null;
            if (fgm.cutscene)
            {
                if (selected != null && selected.aimingPower != null)
                    selected.CancelAim();
                selected = null;
            }
			highlight.enabled = false;
			select.enabled = false;
            return;
        }
        
		if (manager.inst == null) {
            groupDragField.dotHolder.SetActive(false);
        }

        // In group-move mode the drag field follows the mouse at depth 60.
        if (UI_GroupMove.ACTIVE && systemMenu.CursorVisible() && camScript.inst != null) {
            groupDragField.dotHolder.SetActive(true);
            Vector3 mousePos = camScript.GetMousePos();
            mousePos.z = 60;
            groupDragField.transform.position = mousePos;
		}
        else {
            groupDragField.dotHolder.SetActive(false);
        }

		if (PreventGameActions.PreventUnitHighlight()) {
			highlight.enabled = false;
			highlighting = null;

            selected = null;
			select.enabled = false;
		}

		// Drops a selection the player no longer commands, such as after a team swap.
		if (selected != null && !selected.PlayerIsCommander ()) {
			selected.dragging = false;
			selected = null;
		}
		
		if (manager.inst == null)
			return;



		// ecttt wraps by adding 1 when it drops below zero, so it cycles through a one-second
		// period. The text sits at height 17 for half of it and 18 for the other half.
		ecttt -= Time.deltaTime;
		if (ecttt < 0)
			ecttt++;
		if (enemyMoveText != null) {
			if (ecttt < 0.5f){
				enemyMoveText.transform.localPosition = new Vector3(0.0f, 17.0f, 0f);
			}
			else {
				enemyMoveText.transform.localPosition = new Vector3(0.0f, 18.0f, 0f);
			}
		}


		// Ability keys act only while the selected unit has not used its ability. Pressing a
		// disabled ability, one on cooldown, or one during the buffer timer plays a deny sound.
		// Otherwise the key toggles a toggled ability, switches firing mode on the power being
		// aimed, or cancels the current aim and starts aiming power i.
		if (selected != null && selected.usedAbility == false) {
			for (int i = 0; i < selected.VisualPowers(true).Length; i++) {
				if (selected.powers[i] != null) {
					if (FInput.GetButtonDown ("FiringMode", false) && selected != null && selected.aimingPower == selected.powers [i]) {
						selected.aimingPower.SwitchFiringMode ();
					}
					if (FInput.GetButtonDown ("Ability" + i.ToString (), false)) {
						ability[] p = selected.VisualPowers(true);
						int[] cd = selected.VisualCooldowns(true);
						if (p[i].enabled == false || cd [i] > 0 || selected.abilityBufferTimer > 0)
							soundPlayer.PlayFromResources ("sounds/deny", 1.0f, 1.0f);
						else {
							if (selected.aimingPower != p[i])
								selected.CancelAim ();
							if (selected != null) {
								if (p [i].toggled == true)
									p [i].Toggle ();
								
								else if (selected.aimingPower == p [i])
									selected.aimingPower.SwitchFiringMode ();
								else {
									if (selected.aimingPower != null) {
										selected.CancelAim ();
										justCanceledAim = true;
									}
									selected.TryAiming (i, true);
									
								}
							}
						}
					}
					// Right click cancels any aim and clears aimingPower.
					if (FInput.GetMouseButtonDown (1)) {
						selected.CancelAim ();
						justCanceledAim = true;
						selected.aimingPower = null;
					}
				}
			}
		}

		if (enemyMoveCircle != null) {
			enemyMoveCircle.GetComponent<Renderer> ().material.color = new Color (emcc.r, emcc.g, emcc.b, emca);
		}
		enemyMoveCircle.SetColor (emcc);




		if (selected != null) {
			enemySelected = null;
		}
		if (manager.menu)
			return;

		if (PreventGameActions.PreventUnitHighlight())
			highlighting = null;
		//Debug commands for setting health and team
		if (highlighting != null) {
			CursorControl.hovering = true;
			// Win plus Alt deals more than health plus defense to the highlighted unit, which
			// kills it.
			if (FInput.GetButton ("Win", false) && FInput.GetButtonDown ("Alt", false))
				highlighting.Damage ((object)this, highlighting.health + 1 + highlighting.repMan.Defense (), (unit)null);
			// Win plus middle click flips the highlighted unit's team between 0 and 1.
			if (FInput.GetButton ("Win", false) && Input.GetMouseButtonDown (2))
				highlighting.team = 1 - highlighting.team;
			if (FInput.GetButton ("Win", false) && FInput.GetMouseButtonDown (0))
				highlighting.Damage ((object)this, 1, (unit)null);
		}
		if (manager.GetCurrentState () == 1)
			enemySelected = null;
		// Win plus DebugTwo, in state 0 and single-player only, stops any drag, clears selections,
		// swaps the player's team and rebuilds friendlies.
		if (manager.GetCurrentState () == 0 && FInput.GetButton ("Win", false) && FInput.GetButtonDown ("DebugTwo", false) && !manager.multiplayer) {
			if (selected != null) {
				selected.moving = false;
				selected.StopDrag ();
			}
			selected = null;
			enemySelected = null;
			if (team == 0) {
				team = 1;
			} else if (team == 1) {
				team = 0;
			}
			UpdateFriendliesLocal ();
		}



		// While aiming, the click that fires the power must not also deselect the unit.
		if(selected != null && selected.aimingPower != null)
			PermitClick ();


		if (!uiCam.overlapGUI) {

			if (willDeselect) {
				willDeselect = false;
				selected = null;
				enemySelected = null;
			} else {
				RegularUpdate ();
			}
		}
		if (FInput.GetMouseButtonUp (0)) {

            if (unit.draggingUnit != null || group_dragging.Count > 0){
                // The i++, i-- pair leaves i at 0, so each pass stops and removes the first unit
                // until the list is empty.
                for(int i = 0; i < group_dragging.Count; i++, i--)
                {
                    if (group_dragging[i].dragging)
                        group_dragging[i].StopDrag();
                    group_dragging.RemoveAt(i);
                }
                group_dragging.Clear();
                if (unit.draggingUnit != null)
                    unit.draggingUnit.StopDrag();
            }
		}

		if (selected != null) {
			// The select sprite sits seven units above the selected unit, or above the inspected
			// enemy.
			select.transform.localPosition = selected.transform.position + new Vector3 (0, 7, 0);
			select.enabled = true;
		} else if (enemySelected != null) {
			select.transform.localPosition = enemySelected.transform.position + new Vector3 (0, 7, 0);
			select.enabled = true;
		} else {
			select.enabled = false;
		}


		if (PreventGameActions.PreventInspectEnemyRanges() && enemySelected != null) {
			enemySelected = null;
		}
			
		// Alpha changes by 5 per second and is capped at 0.3, so the circle fades fully in or out
		// in 0.06 seconds.
		if (enemySelected == null) {
			emca -= Time.deltaTime * 5.0f;
			if (emca < 0)
				emca = 0;
			enemyMoveCircle.gameObject.SetActive (false);
		} else {
			enemyMoveCircle.gameObject.SetActive (true);
			emca += Time.deltaTime * 5.0f;
			if (emca > 0.3f)
				emca = 0.3f;
			SetRadius ();


			// emct counts down from 0.4. Below 0.2 the colour eases toward the warning colour,
			// otherwise toward white, so the circle pulses every 0.4 seconds.
			emct -= Time.deltaTime;
			Color warnColor = Color.red;
			if (circType == enemyCircleType.VISION)
				warnColor = Color.yellow;
			if (emct < 0.2f) {
				ccc = Color.Lerp (ccc, warnColor, Time.deltaTime * 7);
			} else {
				ccc = Color.Lerp (ccc, Color.white, Time.deltaTime * 7);
			}
			if (emct < 0){
			emct = 0.4f;
			}
			enemyMoveCircle.SetColor (ccc);
		}
	}

	/// <summary>
	/// Runs after Update, so excuseDeselect lasts only for the frame in which PermitClick was
	/// called.
	/// </summary>
	void LateUpdate(){
		if (selected != null && !selected.PlayerIsCommander ()) {
			selected.dragging = false;
			selected = null;
		}
		if (manager.inst == null)
			return;
		excuseDeselect = false;
		
		if(enemySelected == null)
			enemyMoveCircle.transform.localScale = Vector3.zero;
	}
	Vector2 lastSolution = Vector2.zero;
	Vector2 prevMP;

	radialReticle enemyMoveCircle;
	TextMesh enemyMoveText;
	Color emcc; //enemy move circle color
	float emca; //enemy move circle alpha
	float ecttt = 0.5f;
	Color ccc = Color.red;
	float circTextT = 0.5f;

	public int numFriendlies, numEnemies;

    public unit enemySelected;

	public static bool noDrag;
	public static enemyCircleType circType;
	bool justCanceledAim;
	float emct;
	Vector2 prevEMGPos;
	
	bool fixedUpdated;

	/// <summary>
	/// Rebuilt by UpdateFriendliesLocal; holds only units for which PlayerIsAlly is true.
	/// </summary>
	public unit[] friendlies;
	public unit[] enemies;
	/// <summary>
	/// Requires inst to be set.
	/// </summary>
	public static void UpdateFriendlies(){
		inst.UpdateFriendliesLocal ();
	}
    /// <summary>
    /// Makes two passes over the first manager.numUnits slots of allUnits, skipping nulls. The
    /// first pass counts allies so the array is sized exactly, and the second fills it in order.
    /// </summary>
    public void UpdateFriendliesLocal()
    {
        int num = 0;
        for (int i = 0; i < manager.numUnits; i++)
        {
            if (manager.allUnits[i] != null && manager.allUnits[i].PlayerIsAlly())
                num++;
        }
        friendlies = new unit[num];
        num = 0;
        for (int i = 0; i < manager.numUnits; i++)
        {
            if (manager.allUnits[i] != null && manager.allUnits[i].PlayerIsAlly())
            {
                friendlies[num] = manager.allUnits[i];
                num++;
            }
        }
    }

	/// <summary>
	/// The unit card shows the first non-null unit in this order: highlighted, selected, inspected
	/// enemy, spawn highlight.
	/// </summary>
	private void RegularUpdate(){
        doubleClickTimer -= unit.dt();
		RayUpdate ();

		justCanceledAim = false;
		
		if(highlighting != null)
            UnitCard.CURRENT = highlighting;
        else if (selected != null)
            UnitCard.CURRENT = selected;
        else if (enemySelected != null)
            UnitCard.CURRENT = enemySelected;
        else if (spawnAllies.Highlighting() != null)
            UnitCard.CURRENT = spawnAllies.Highlighting();
        else
            UnitCard.CURRENT = null;
	}

    /// <summary>
    /// While the group mover is active, highlighting and selection are cleared and no clicks are
    /// handled.
    /// </summary>
    private void RayUpdate()
    {
        if (groupMover.Active())
        {
            highlighting = null;
            selected = null;
            return;
        }

        // Clear highlighting
        if (menuButton.Hovering() && menuButton.CurrentMouseOver().BelongsToUnit() == null || fgm.CutsceneOrMenu())
        {
            highlighting = null;
            return;
        }

		// Number keys jump the camera to a living follower and select it, except while aiming.
		int numPressed = NumberKey ();
		if (selected != null && selected.aimingPower != null)
			numPressed = -1;
        if (numPressed != -1 && spawnAllies.spawned && numPressed < spawnAllies.followersUnits.Count)
        {
            unit followerAtNumPress = spawnAllies.followersUnits[numPressed];
            if (followerAtNumPress != null && !followerAtNumPress.Dead())
            {
                camScript.inst.truePos = followerAtNumPress.truePos;
                selected = followerAtNumPress;
            }
        }

		Input.simulateMouseWithTouches = true;
		unit newHighlight = GetHit ();

		if (PreventGameActions.PreventUnitHighlight())
			newHighlight = null;
		// The highlight sprite is hidden over a unit that is already selected or inspected,
		// because the select sprite marks it.
		if (newHighlight != null && !newHighlight.noDrawer && unit.draggingUnit == null && (inst.selected == null || inst.selected.aimingPower == null)) {
			if (newHighlight != selected && newHighlight != enemySelected) {
				highlight.transform.localPosition = newHighlight.transform.position + new Vector3 (0, 7, 0);
				highlight.enabled = true;
			} else {
				highlight.enabled = false;
			}
			highlighting = newHighlight;
		} else {
			highlight.enabled = false;
			highlighting = null;
		}

		if (PreventGameActions.PreventUnitDrag ())
			return;
		
		if (manager.GetCurrentState () == 0 && FInput.GetMouseButtonDown (0) && !actionPauser.paused) {
            // In group-move mode a left click grabs every living, active, commanded unit within
            // GROUP_DRAG_RADIUS of the mouse.
            if (UI_GroupMove.ACTIVE)
            {
                for (int i = 0; i < manager.AllUnits().Length; i++)
                {
                    unit u = manager.AllUnits()[i];
                    if (u == null || !u.PlayerIsCommander() || u.Dead() || !u.isActiveAndEnabled)
                        continue;
                    var dif = u.truePos - (Vector2)camScript.GetMousePos();
                    float dist = dif.magnitude;
                    if (dist <= GROUP_DRAG_RADIUS)
                    {
                        if(!group_dragging.Contains(u))
                            group_dragging.Add(u);
                        u.StartDrag(camScript.GetMousePos());
                    }
                }
                
            }
			else if (newHighlight != null && !newHighlight.noDrawer && !PreventGameActions.PreventUnitDrag ()) {
                

                // A second click on the selected unit within the double-click window resets it;
                // otherwise the unit starts dragging when it is state 0 and no AI is pending. The
                // unit is selected unless a power is being aimed. A non-commanded unit is
                // inspected instead.
                if (newHighlight.PlayerIsCommander ()) {
                    if (newHighlight == selected && doubleClickTimer > 0)
                        newHighlight.Reset();
					else if (manager.GetCurrentState () == 0 && !manager.inst.waitingForAIs) {
						newHighlight.StartDrag (Camera.main.ScreenToWorldPoint (FInput.mousePosition));
					}
                    if (selected == null || selected.aimingPower == null)
                    {
                        Select(newHighlight);
                    }
                } else
				    EnemySelect (newHighlight);

			} else {
				if(!excuseDeselect)
				willDeselect = true;
			}
		}

        if (manager.GetCurrentState() == 0 && FInput.GetMouseButtonDown(1))
        {
            if(selected == null || selected.aimingPower == null)
            {
                if (!actionPauser.paused)
                {
                    if(newHighlight != null && !newHighlight.noDrawer)
                    {
                        if (newHighlight.PlayerIsCommander())
                        {
                            bool twice = false;
                            // A unit with more than three queue points gets a flash before and
                            // after its Reset, both offset by (16,5) and narrowed to 0.6 width.
                            if (newHighlight.queuePoints > 3)
                            {
                                twice = true;
                                GameObject yay = TotemMenu.Flash(newHighlight.gameObject, false, -1);
                                yay.transform.position += new Vector3(16, 5, 0);
                                yay.transform.localScale = new Vector3(0.6f, 1, 1);
                            }
                            newHighlight.Reset();
                            if (twice)
                            {
                                GameObject yay = TotemMenu.Flash(newHighlight.gameObject, false, -1);
                                yay.transform.position += new Vector3(16, 5, 0);
                                yay.transform.localScale = new Vector3(0.6f, 1, 1);
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Starts the double-click window, snaps the drag body onto the unit, and sets dragPosition and
	/// prevMP to the cursor for FixedUpdate.
	/// </summary>
	private void Select(unit u){
		if (PreventGameActions.PreventUnitSelect ()){
			selected = null;
			return;
		}
		if (inst.excuseDeselect)
			return;
		doubleClickTimer = 0.34f;
        
		soundPlayer.PlayFromResources ("sounds/select", 1.0f, 1.0f);
		selected = u;
	    	unitSim.transform.position = selected.truePos;
		dragPosition = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
		prevMP = Camera.main.ScreenToWorldPoint (FInput.mousePosition);
	}
	
	/// <summary>
	/// Clicking the already inspected enemy toggles circType. A newly inspected enemy resets alpha
	/// to 0 so the circle fades in. Either way the friendly selection is cleared.
	/// </summary>
	private void EnemySelect(unit u){
		if (PreventGameActions.PreventInspectEnemyRanges ())
			return;
		if (fgm.cutscene)
			return;
		    
		if (inst.excuseDeselect)
			return;
		
		if (enemySelected == u) {
			soundPlayer.PlayFromResources ("sounds/examine", 1.0f, 1.0f);
			if (circType == enemyCircleType.MOVEMENT)
				circType = enemyCircleType.VISION;
			else {
				circType = enemyCircleType.MOVEMENT;
            }
		}

		selected = null;
		if (enemySelected != u) {
			emca = 0f;
			soundPlayer.PlayFromResources ("sounds/examine", 1.0f, 1.0f);
		}
		enemySelected = u;

		SetRadius ();
	}

	
	private void SetRadius(){
	}

	public static int Team(){
		return inst.team;
	}

	/// <summary>
	/// Cancels a pending deselect and blocks new ones until LateUpdate.
	/// </summary>
	public static void PermitClick(){
		inst.willDeselect = false;
		inst.excuseDeselect = true;
	}

    /// <summary>
    /// Sorts each object tagged unit that has a unit component and a drawer into local ally and foe
    /// arrays of 50 slots each.
    /// </summary>
    public static void CountUnits()
    {
        unit[] friends = new unit[50];
        unit[] foes = new unit[50];
        int numF = 0;
        int numE = 0;
        GameObject[] gameObjects;
        gameObjects = GameObject.FindGameObjectsWithTag ("unit");
        foreach(GameObject go in gameObjects)
        {
			unit u = go.GetComponent<unit>();
			if (u != null && !u.noDrawer) {
				if (u.PlayerIsAlly()) {
					friends [numF] = u;
					numF++;
				} else {
					foes [numE] = u;
					numE++;
				}
			}
        }
    }

	/// <summary>
	/// Replaces any current aim with a useitem whose slot index follows the equipment kind: weapon,
	/// accessory, or 2 for anything else.
	/// </summary>
	public void PlanUseItem(battleEquipable be){
        if (selected == null)
            return;
		if (selected.aimingPower != null)
			selected.CancelAim ();
		useitem ui = new useitem ();
		int bsi = 0;
		if (be is battleWeapon)
			bsi = (int)firingmode.WEAPON;
		else if (be is battleAccessory)
			bsi = (int)firingmode.ACCESSORY;
		else
			bsi = 2; //shoes
		ui.toUse = bsi;
		ui.StartUp (selected);
		selected.aimingPower = ui;
	}


    /// <summary>
    /// Returns true only with a unit selected, and then when it is aiming a power or the group
    /// mover is dragging.
    /// </summary>
    public static bool Aiming()
    {
        if (inst == null || inst.selected == null)
            return false;
        if (inst.selected.aimingPower != null)
            return true;
        if (groupMover.inst != null && groupMover.inst.dragging)
            return true;
        return false;
    }
    /// <summary>
    /// Top-row keys 1 to 9 give 0 to 8 and key 0 gives 9; the first key found in that order wins,
    /// and -1 means none.
    /// </summary>
    public int NumberKey()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1) == true)
            return 0;
        if (Input.GetKeyDown(KeyCode.Alpha2) == true)
            return 1;
        if (Input.GetKeyDown(KeyCode.Alpha3) == true)
            return 2;
        if (Input.GetKeyDown(KeyCode.Alpha4) == true)
            return 3;
        if (Input.GetKeyDown(KeyCode.Alpha5) == true)
            return 4;
        if (Input.GetKeyDown(KeyCode.Alpha6) == true)
            return 5;
        if (Input.GetKeyDown(KeyCode.Alpha7) == true)
            return 6;
        if (Input.GetKeyDown(KeyCode.Alpha8) == true)
            return 7;
        if (Input.GetKeyDown(KeyCode.Alpha9) == true)
            return 8;
        if (Input.GetKeyDown(KeyCode.Alpha0) == true)
            return 9;
        return -1;
    }
    
}
/// <summary>
/// Shows PLAYER followed by the team number in the team colour, on this TextMesh and on each child
/// TextMesh.
/// </summary>
public class playerLabel : MonoBehaviour {
    TextMesh tm;
    int team = -1;

    void Awake()
    {
        tm = GetComponent<TextMesh>();
    }
    /// <summary>
    /// f starts at 2, so the third Update places the label at the UI camera's top-right corner,
    /// rounded and offset by (-28,-2).
    /// </summary>
    int f = 2;
    void Update()
    {
        if (f >= 0)
        {
            if (f == 0)
                transform.position = tools.RoundVector(uiCam.UICam().ScreenToWorldPoint(new Vector3((float)Screen.width, (float)Screen.height, 0)), 0) + new Vector3(-28, -2, 0);
            f --;
        }
        // team starts at -1, so the first Update always writes the text; player.inst must exist.
        if (team != player.inst.team)
        {
            team = player.inst.team;
            tm.color = manager.GetTeamColor(team);
            tm.text = "PLAYER " + team;
            foreach(TextMesh oth in GetComponentsInChildren<TextMesh>())
            {
                oth.text = "PLAYER " + team;
            }
        }
    }
}
/// <summary>
/// Removes the nextLevel PlayerPrefs key when started.
/// </summary>
public class playerPrefsDebugClear : MonoBehaviour {
    void Start()
    {
        PlayerPrefs.DeleteKey("nextLevel");
    }
}
