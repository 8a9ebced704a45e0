/*
 * Runs a scripted, step-by-step game tutorial as one long chain of coroutines that watch the
 * game's state every frame and react to what the player does. Update keeps the tooltip window and
 * the demo sprites in sync, and on its third frame it starts Tutorial, which runs Part1 and Part2;
 * each of those yields to smaller step coroutines in a fixed order. Each step loops once per
 * frame: it reads the turn state, what Logan or Arberine has queued or is aiming, and unit health.
 * From these it picks a prompt through SetText, a demo to show through currentDemo, and whether
 * execution is allowed through prevents.preventExecute. A step ends only when its goal is seen,
 * such as a hit, a deflected attack or a defeated enemy. The logan and enemy unit fields are
 * filled in by Part1 and Part2 and read by the later steps, so the steps depend on that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class newTutorial : MonoBehaviour {

    /// <summary>
    /// Blocker objects that MoveVisionCloud slides along the y axis to open new parts of the map.
    /// </summary>
    public GameObject mainBlocker;
    public GameObject sideBlocker;

    public newSpawner midtermSpawner;

    /// <summary>
    /// Object that Start switches on for each demo sprite; demos is indexed by the int value of
    /// demoType.
    /// </summary>
    public GameObject confirm;
    public SpriteRenderer window;
    public readOut mainText;
    public GameObject attackRangeArrow;
    /// <summary>
    /// Demo sprites, one per demoType value, so demos[0] belongs to MOVE and demos[12] to
    /// CAMERAZOOM. Update fades in only the sprite that matches currentDemo and fades out all the
    /// others.
    /// </summary>
    public SpriteRenderer[] demos;
    public GameObject moveCircle;
    public GameObject circle2;
    public Vector2 cam1pos;
    public Vector2 cam2pos;
    public Sprite regWindow;
    public Sprite hlWindow;
    public Sprite flashWindow;

    /// <summary>
    /// NONE is -1 so that it matches no index in demos, and every demo fades out while it is
    /// selected.
    /// </summary>
    protected enum demoType { NONE = -1, MOVE, EXEC, CHARGE, CHARGEAIM, DISARM, DISARMAIM, COOLDOWN, RESET,
                              FIRINGMODES, SHOOT, DODGE, CAMERAPAN, CAMERAZOOM, SELECTLOGAN }
    protected demoType currentDemo = demoType.NONE;

    public SpriteRenderer clickToContinue;

    /// <summary>
    /// Set in Awake only when the tutorial is not skipped.
    /// </summary>
    public static newTutorial inst;

    unit logan;

    unit arberine;
    unit enemy1;
    unit enemy2;
    unit enemy3;
    public enemySpawner enemy1spawner;
    public enemySpawner enemy2spawner;
    public enemySpawner enemy3spawner;

    /// <summary>
    /// Target y positions for the blockers passed to MoveVisionCloud; this class uses main1 and
    /// main2 directly.
    /// </summary>
    public float main1;
    public float main2;
    public float main3;
    public float main4;
    public float main5;
    public float corner1;
    public float corner2;

    public SpawnsUnit[] finalEnemies;

    /// <summary>
    /// Frame countdown read by Update. On the third Update it reaches 0, and that frame runs the
    /// one-time setup and starts Tutorial.
    /// </summary>
    int b = 3;

    /// <summary>
    /// True while the window text was still being read out, so the normal window sprite is put back
    /// once after the readout ends.
    /// </summary>
    bool wasReadingOut;

    PreventGameActions prevents;
    HideUIElements hides;

    /// <summary>
    /// Gets the HideUIElements and PreventGameActions components from this object. Update and the
    /// coroutines use them on every frame.
    /// </summary>
    private void Awake() {
        hides = GetComponent<HideUIElements>();
        prevents = GetComponent<PreventGameActions>();

        // Unless the save holds "Skip" under TutorialSkip, the manager is held on no phase, the
        // timeline is switched off and this instance is registered in inst.
        if (gameSave.GetString("TutorialSkip") != "Skip") {
            manager.STAYONNOPHASE = true;
            uiTimeline.disableTimeline = true;
            inst = this;
        }
    }

    // Use this for initialization
    public virtual void Start () {
        // Hides the arrow, raises both blockers and makes the prompt, window, text and every demo
        // sprite invisible, so that only Tutorial's fades reveal them.
        attackRangeArrow.SetActive(false);
        if (mainBlocker != null) {
            mainBlocker.SetActive(true);
        }
        if (sideBlocker != null) {
            sideBlocker.SetActive(true);
        }
        tools.SetAlpha(clickToContinue, 0);
        window.color = new Color(1, 1, 1, 0);
        mainText.SetInstantText(string.Empty);
        for (int i = 0; i < demos.Length; i++) {
            tools.SetAlpha(demos[i], 0);
        }
    }
	
	// Update is called once per frame
	public virtual void Update () {

        // The phase button is hidden whenever execution is blocked, so the button follows whatever
        // the current step allows.
        hides.hidePhaseButton = prevents.preventExecute;
        // The window only takes clicks once it is more than a quarter visible.
        window.GetComponent<Collider2D>().enabled = window.color.a > 0.25f;

        // Scaling to zero hides the whole tutorial overlay during cutscenes without changing its
        // state.
        if (fgm.cutscene) {
            transform.localScale = Vector3.zero;   
        }
        else {
            transform.localScale = Vector3.one;
        }

        // On victory every tutorial coroutine is stopped first, so none of them can set the flags
        // again, and then the manager, drag and execute flags are cleared before this object is
        // destroyed.
        if (manager.HasWon()) {
            StopAllCoroutines();
            manager.STAYONNOPHASE = false;
            player.noDrag = false;
            prevents.preventExecute = false;
            Destroy(gameObject);
        }

        // While text is still typing out, hovering the window highlights it and a left click makes
        // the text finish at once.
        if (window.enabled && window.color.a > 0 && !mainText.done) {
            //can click out
            wasReadingOut = true;
            if (window.GetComponent<Collider2D>().OverlapPoint(uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition))) {
                window.sprite = hlWindow;
                if (FInput.GetMouseButtonDown(0)) {
                    mainText.instantFinish = true;
                }
            }
            else {
                window.sprite = regWindow;
            }
        }
        else if (wasReadingOut) {
            wasReadingOut = false;
            window.sprite = regWindow;
        }

        // The setup waits until the third frame; after that b goes negative and this block does
        // not run again.
        b--;
        if (b == 0) {
            transform.parent = uiCam.UICam().transform;

            // demos[12] is the CAMERAZOOM demo. It is pinned to the top-right screen corner,
            // offset by (-90,-36), with the rounding that tools.RoundVector does using -25, and
            // then parented to the UI camera.
            if (demos.Length > 12) {
                demos[12].transform.position = tools.RoundVector(uiCam.UICam().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) + new Vector3(-90, -36, 0), -25);
                demos[12].transform.parent = uiCam.UICam().transform;
            }

            StartCoroutine(Tutorial());
        }

        // Alpha moves 4 per second. Going from 0 to full takes 0.25 s, and null entries in demos
        // are skipped.
        for (int i = 0; i < demos.Length; i++) {
            if (demos[i] == null) {
                continue;
            }
            if (i != (int)currentDemo) {
                tools.SetAlpha(demos[i],demos[i].color.a - 4*Time.deltaTime);
            }
            else {
                tools.SetAlpha(demos[i], demos[i].color.a + 4 * Time.deltaTime);
            }
            
        }
    }

    /// <summary>
    /// Flashes the window three times. t counts down from 0.1 s, and the flash sprite shows while t
    /// is below 0.05. Each time t goes below 0 it is reset and ti drops by one. After the third
    /// cycle ti is 0, and the first frame with the normal sprite ends the loop, so it takes about
    /// 0.3 s.
    /// </summary>
    public IEnumerator FlickerWindow() {
        float t = 0.1f;
        int ti = 3;

        while (true) {
            t -= Time.deltaTime;
            if (t < 0.05f) {
                window.sprite = flashWindow;
            }
            else {
                window.sprite = regWindow;
                if (ti == 0) {
                    break;
                }
            }

            if (t < 0) {
                t = 0.1f;
                ti--;
            }

            yield return true;
        }
    }

    /// <summary>
    /// Both overloads hand off to Tooltip. canClickOut is passed through so that the player can
    /// dismiss the tip.
    /// </summary>
    public void SetText(string title, string text, bool canClickOut = false) {
        Tooltip.Set(title, text, canClickOut);
    }

    public void SetText(List<Tip> tips, bool canClickOut = false) {
        Tooltip.Set(tips, canClickOut);
    }

    /// <summary>
    /// Finishes on the first frame that Tooltip no longer reports being active, which for a
    /// dismissable tip is when the player clicks it away.
    /// </summary>
    public IEnumerator WaitForClick() {
        while (Tooltip.Active()) {
            yield return 1;
        }
    }

    /// <summary>
    /// Older click wait that works on the window sprite instead of Tooltip. It keeps the prompt
    /// hidden until the text is done, then fades the prompt each frame until the window is clicked,
    /// and then flashes the window and plays the success sound.
    /// </summary>
    public IEnumerator WaitForClickOLD() {
        waitingForClick = true;

        while (!mainText.done) {
            yield return true;
            tools.SetAlpha(clickToContinue, 0);
        }

        tools.SetAlpha(clickToContinue, 1);

        while (true) {
            // A new fade coroutine is started on every frame of this loop.
            StartCoroutine(tools.FadeSprite(clickToContinue, true, 8f, 1, 0));
            yield return true;
            if (window.GetComponent<Collider2D>().OverlapPoint(uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition))) {
                window.sprite = hlWindow;
                if (FInput.GetMouseButtonDown(0)) {
                    StartCoroutine(FlickerWindow());
                    NiceSound();
                    break;
                }
            }
            else {
                window.sprite = regWindow;
            }
        }

        tools.SetAlpha(clickToContinue, 0);
        window.sprite = regWindow;
        waitingForClick = false;
    }

    bool waitingForClick;

    /// <summary>
    /// Top-level sequence that Update starts once.
    /// </summary>
    public virtual IEnumerator Tutorial() {
        uiTimeline.disableTimeline = true;
        yield return new WaitForSeconds(0.25f);
        // Execution is blocked both before and after each yield, so it stays blocked on every
        // frame while a cutscene or loading screen runs.
        while (fgm.cutscene || loadingScreen.isLoading || manager.cutscene) {
            prevents.preventExecute = true;
            yield return true;
            prevents.preventExecute = true;
        }
        yield return StartCoroutine(tools.FadeSprite(window, true, 5f, 1.0f, 0.0f));

        //PART 1 ============================================================================================================
        yield return StartCoroutine(Tutorial_Part1());

        //Stop enemies before part 2
        foreach (SpawnsUnit sp in finalEnemies) {
            // The final enemies are made passive between the two parts so they cannot interfere
            // while Part2 runs its steps. Part2 makes them aggressive again at its end.
            sp.Spawned().GetComponent<baseAI>().passive = true;
        }

        logan.powers[1].enabled = true;

        yield return StartCoroutine(Tutorial_Part2());
    }

    /// <summary>
    /// Finds the unit by its GameObject name and takes enemy1 from its spawner. The later steps
    /// read both fields, so this has to run before them. Logan starts with both powers off and
    /// cannot be killed.
    /// </summary>
    public IEnumerator Tutorial_Part1() {
        prevents.preventExecute = true;

        logan = GameObject.Find("LOGAN").GetComponent<unit>();
        enemy1 = enemy1spawner.spawned;

        logan.powers[0].enabled = false;
        logan.powers[1].enabled = false;
        logan.unkillable = true;


        yield return StartCoroutine(Tutorial_CamMove());

        yield return StartCoroutine(Tutorial_Move_Wrapper());

        yield return StartCoroutine(Tutorial_Charge());

        yield return StartCoroutine(Tutorial_Block());

        yield return StartCoroutine(Tutorial_FiringModes());
    }

    /// <summary>
    /// The pan goal adds up the distance the camera travels each frame. For example, 6 frames at 10
    /// units each gives 60, which is above 50 and ends the loop.
    /// </summary>
    public IEnumerator Tutorial_CamMove() {
        prevents.preventExecute = true;
        prevents.preventZoom = true;
        prevents.preventExecute = true;
        logan.dragging = false;
        SetText("Camera", "Welcome to the FLAMBERGE tutorial.\n\nPan the camera around using\nSHIFT or MIDDLE MOUSE BUTTON");
        currentDemo = demoType.CAMERAPAN;

        Vector3 prevPos = camScript.inst.transform.position;
        float p_t = 0;
        while (true) {
            p_t += (camScript.inst.transform.position - prevPos).magnitude;
            prevPos = camScript.inst.transform.position;
            if (p_t > 50) {
                break;
            }
            // Dragging is cancelled every frame so that panning cannot move Logan by accident.
            logan.dragging = false;
            yield return true;
        }

        NiceSound();

        prevents.preventZoom = false;
        SetText("Camera", "Excellent.\n\nNext, zoom the camera using the +/- buttons at the top of the screen.");
        currentDemo = demoType.CAMERAZOOM;

        float prevZoom = Camera.main.orthographicSize;
        // Any change to the orthographic size counts as a zoom, in either direction.
        while (Camera.main.orthographicSize == prevZoom) {
            logan.dragging = false;
            yield return true;
        }

        yield return new WaitForSeconds(0.25f);

        NiceSound();
        currentDemo = demoType.NONE;

        SetText("Camera", "Excellent. \n\nThe camera can also be zoomed using the mouse wheel.", true);
        player.inst.selected = null;

        yield return StartCoroutine(WaitForClick());
    }

    /// <summary>
    /// Explains phases, opens the planning phase and repeats the move step until Logan ends an
    /// executed turn inside moveCircle.
    /// </summary>
    public IEnumerator Tutorial_Move_Wrapper() {
        //Introduction to Planning Phase
        SetText("Phases", "On to movement. \n\nTurns in FLAMBERGE consist of two phases: a PLANNING phase, where you plan out your turn...", true);
        yield return StartCoroutine(WaitForClick());
        SetText("Phases", "...and an EXECUTION phase, where movement and combat take place.\n\nLet's start the PLANNING phase.", true);
        yield return StartCoroutine(WaitForClick());


        manager.STAYONNOPHASE = false;
        manager.inst.TryPlanningPhase(false);
        yield return new WaitForSeconds(1);
        prevents.preventExecute = true;

        SetText("Planning", "Right now we are PLANNING a turn.\n\nClick and drag Logan to the circle.");
        moveCircle.SetActive(true);
        // A temporary object 64 units below the circle is the camera target handed to the cutscene
        // command.
        GameObject csAction = new GameObject("Temp Object");
        csAction.transform.position = moveCircle.transform.position + new Vector3(0,-64,0);
        StartCoroutine(cutsceneActionReader.DoScene("/movecamtoobj:0:1.2", new GameObject[] { csAction }));
        logan.ResetMoveSpeed();

        currentDemo = demoType.MOVE;

        bool makingSure = true;
        prevents.preventExecute = true;
        // Each pass lets the player plan and execute. The code waits until state 0 returns after
        // execution, then checks Logan's real position. If he stopped outside the circle, the pass
        // runs again.
        while (makingSure) {
            yield return StartCoroutine(Tutorial_Move());

            SetText("Executing", "Turn is now executing...");
            while (manager.GetCurrentState() != 0) {
                yield return true;
            }

            // On success the particles stop and the camera goes to cam1pos.
            if (moveCircle.GetComponent<Collider2D>().OverlapPoint(logan.truePos)) {
                NiceSound();

                makingSure = false;

                moveCircle.GetComponent<ParticleSystem>().Stop();
                GameObject csAction1 = new GameObject("c1p");
                csAction1.transform.position = cam1pos;
                StartCoroutine(cutsceneActionReader.DoScene("/movecamtoobj:0:1.2", new GameObject[] { csAction1 }));
            }
        }

        prevents.preventExecute = true;
        // Started without yield, so the blocker slides away while the next step begins.
        StartCoroutine(MoveVisionCloud(mainBlocker, main1));
        
        moveCircle.SetActive(false);
    }

    /// <summary>
    /// Ends when execution starts after the last queued point has been in the circle. overlapping
    /// makes the prompt, demo and sound change only when the queued end point enters or leaves the
    /// circle.
    /// </summary>
    public IEnumerator Tutorial_Move() {
        bool overlapping = false;

        prevents.preventExecute = true;

        while (true) {

            // The queued end point is checked, not Logan's current position, because he only moves
            // during execution.
            if (moveCircle.GetComponent<Collider2D>().OverlapPoint(logan.LastQueuePoint().position)) {
                if (!overlapping) {
                    overlapping = true;
                    SetText("Executing", "Now, hit EXECUTE (or the space bar twice) to enter the EXECUTION phase.");
                    currentDemo = demoType.EXEC;
                    prevents.preventExecute = false;

                    NiceSound();
                }
            }
            else if (logan.spendingLeft <= 0) {
                // With no stamina left and the point outside the circle, the player is told to
                // reset. overlapping is set so that after the reset the else branch puts the move
                // prompt back.
                currentDemo = demoType.RESET;
                SetText("Out of Stamina", "Logan cannot move any farther.\nRight-click him to start over.");
                overlapping = true;
            }
            else {
                if (overlapping) {
                    overlapping = false;
                    prevents.preventExecute = true;
                    currentDemo = demoType.MOVE;
                    SetText("Planning", "Right now we are PLANNING a turn.\n\nClick and drag Logan to the circle.");
                }
            }
            // State 1 is treated as the execution phase, so the step ends once the player has
            // executed.
            if (overlapping && manager.GetCurrentState() == 1) {
                currentDemo = demoType.NONE;
                break;
            }

            yield return true;
        }
    }


    /// <summary>
    /// Teaches CHARGE in manual mode and ends once a hit leaves enemy1 with less than 3 health.
    /// </summary>
    public IEnumerator Tutorial_Charge() {

        BoxCollider2D hitbox = enemy1.FindHitbox();
        if (hitbox != null) {
            print("Increasing tutorial enemy hitbox size.");
            // The hitbox grows by 20%; a 20 by 20 box becomes 24 by 24.
            hitbox.size *= 1.2f;
        }

        logan.powers[0].enabled = true;
        logan.powers[0].Reset();
        logan.powers[0].canUseManual = true;
        logan.powers[0].canUseAuto = false;

        prevents.preventExecute = false;
        while (true) {

            yield return true;

            // In the planning state, the cooldown and enemy1's aggro target are reset on every
            // frame, so each new try starts from the same state.
            if (manager.GetCurrentState() == 0) {
                enemy1.aggroTarget = null;

                bool hitArrowThisTime = false;
                bool hitCircleThisTime = false;

                logan.cooldowns[0] = 0;

                // A queued point with no power means CHARGE has not been set yet.
                if (logan.LastQueuePoint().power == null) {

                    //CHARGE hasn't been set yet
                    if ((logan.truePos - enemy1.truePos).magnitude > logan.powers[0].range-12) {
                        prevents.preventExecute = true;
                        //Logan can't use charge yet
                        if (logan.spendingLeft <= 0) {
                            currentDemo = demoType.RESET;
                            attackRangeArrow.SetActive(true);
                            SetText("Out of Stamina", "Logan is not in combat range of the enemy. \n\nReset Logan by right-clicking him.");
                        }
                        else {
                            //Logan has more stamina, so they should keep moving
                            currentDemo = demoType.MOVE;
                            attackRangeArrow.SetActive(true);
                            SetText("Combat Range", "There's an enemy up ahead.\n\nMove Logan to the circle.");
                        }
                    }
                    else {
                        prevents.preventExecute = true;
                        //Logan can use CHARGE
                        if (currentDemo == demoType.MOVE) {
                            NiceSound();
                        }

                        // Three prompts are chosen in order: select Logan, choose CHARGE, then aim
                        // and confirm.
                        if (logan.aimingPower == null) {
                            if (player.inst.selected == null) {
                                SetText("Attacking", "Let's attack.\nClick Logan to select him.");
                                currentDemo = demoType.SELECTLOGAN;
                            }
                            else {
                                SetText("Attacking", "Select CHARGE from Logan's character card, or press q");
                                hitArrowThisTime = true;
                                currentDemo = demoType.CHARGE;
                            }
                        }
                        else {
                            currentDemo = demoType.CHARGEAIM;
                            SetText("Attacking", "Aim CHARGE at the enemy, then CLICK to confirm.");
                        }
                    }
                }
                else {
                    prevents.preventExecute = false;
                    SetText("Execute Attack", "The turn is now set.\nEXECUTE the turn.");
                    currentDemo = demoType.EXEC;
                    hitCircleThisTime = true;
                }
            }
            else {
                prevents.preventExecute = false;
                
                currentDemo = demoType.NONE;
                // A health of 3 or more means the hit has not landed yet, so the loop goes back to
                // planning after execution.
                if (enemy1.health >= 3) {
                    SetText("Executing Attack", "Turn is executing...");
                    currentDemo = demoType.NONE;
                }
                else {
                    SetText("Good Job", "Excellent.\n\nThis is how damage is dealt in FLAMBERGE.", true);
                    currentDemo = demoType.NONE;
                    NiceSound();

                    attackRangeArrow.SetActive(false);

                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Teaches BLOCK and ends once a turn log shows a deflected hit.
    /// </summary>
    public IEnumerator Tutorial_Block() {

        prevents.preventExecute = true;
        // Units cannot be dragged during this step, so the player can only use the ability.
        player.noDrag = true;

        logan.powers[0].enabled = false;
        logan.cooldowns[0] = 0;
        
        yield return StartCoroutine(WaitForClick());

        logan.powers[1].enabled = true;

        List<Tip> noutips = new List<Tip>();
        noutips.Add(new Tip("Defense", "This enemy is now about to attack Logan."));
        noutips.Add(new Tip("Defense", "Logan can defend himself with his second ability. \n\nIt is called BLOCK."));
        Tooltip.Set(noutips, true);
        currentDemo = demoType.DISARM;

        yield return StartCoroutine(WaitForClick());

        // h and turn are taken after the intro tips. h is used to put back any health Logan loses,
        // and turn is used to tell whether this is a retry.
        int h = logan.health;
        int turn = manager.TurnNumber();

        while (true) {

            yield return true;
            // Logan's health is raised back to h on every frame, so he cannot lose health during
            // this step.
            if (logan.health < h) {
                logan.health = h;
            }

            if (manager.GetCurrentState() == 0) {
                // Both cooldowns are reset in each planning frame, so enemy1 attacks and BLOCK can
                // be used on every turn.
                enemy1.cooldowns[0] = 0;
                logan.cooldowns[1] = 0;

                if (logan.LastQueuePoint().power == null) {

                    if (logan.aimingPower == null) {
                        if (player.inst.selected == null) {
                            SetText("Select Your Unit", "Click Logan to select him.");
                            currentDemo = demoType.SELECTLOGAN;
                        }
                        else {
                            string prefix = string.Empty;
                            // Once the turn number has gone past the recorded one, the prompt is
                            // prefixed to show this is a retry.
                            if (manager.TurnNumber() > turn) {
                                prefix = "Let's try again.\n";
                            }
                            SetText("Defense", prefix + "The enemy is about to attack Logan. \n\nDefend by using BLOCK.");
                            currentDemo = demoType.DISARM;
                        }
                    }
                    else {
                        SetText("Defense", "BLOCK is directional. Aim it toward the attacker.");
                        currentDemo = demoType.DISARMAIM;
                    }
                    prevents.preventExecute = true;
                }
                else {
                    SetText("Execute", "The turn is now set.\nEXECUTE the turn.");
                    prevents.preventExecute = false;
                    currentDemo = demoType.EXEC;
                }
            }
            else {
                bool usedDisarm = false;
                // During execution the latest turn log is scanned on every frame, and any damage
                // event with a deflected verdict counts as a successful block.
                foreach (LoggedActionEvent lae in manager.inst.LatestTurnLog().events) {
                    if (lae is LAE_Damage) {
                        LAE_Damage ladmg = (LAE_Damage)lae;
                        if (ladmg.final_verdict == unit.DamageReturn.deflected) {
                            usedDisarm = true;
                        }
                    }
                }

                if (!usedDisarm) {
                    SetText("Execute", "Turn is executing...", true);
                    currentDemo = demoType.NONE;
                }
                else {
                    //move on
                    enemy1.cooldowns[0] = 2;
                    NiceSound();
                    SetText("Good Job", "Excellent. \n\nYou have successfully blocked the enemy attack.", true);
                    prevents.preventExecute = true;
                    break;
                }
            }
        }

        yield return StartCoroutine(WaitForClick());

        SetText("Cooldowns", "Note that BLOCK has a cooldown now. It cannot be used this turn.", true);
        // Logan is selected so that his card shows BLOCK's cooldown for the tip.
        player.inst.selected = logan;
        currentDemo = demoType.COOLDOWN;

        yield return StartCoroutine(WaitForClick());

        SetText("Attacking", "Because they cannot attack, the enemy will now try to evade you.\n\nThis makes them more difficult to hit.", true);
        currentDemo = demoType.NONE;

        Debug.Log("A");

        yield return StartCoroutine(WaitForClick());

        player.noDrag = false;
    }

    /// <summary>
    /// Teaches the AUTO firing mode and ends when enemy1 is defeated. BLOCK and enemy1's attack are
    /// switched off, and CHARGE starts in Manual mode so the player has to switch modes.
    /// </summary>
    public IEnumerator Tutorial_FiringModes() {

        prevents.preventExecute = true;

        logan.powers[1].enabled = false;
        logan.cooldowns[1] = 0;
        logan.powers[0].enabled = true;
        logan.powers[0].canUseAuto = true;
        enemy1.powers[0].enabled = false;

        logan.powers[0].fMode = ability.FiringMode.Manual;

        while (true) {
            yield return true;

            // Mouse clicks and execute are allowed again at the start of each frame. The branches
            // below block them again where needed.
            unit.preventMouseClick = false;
            prevents.preventExecute = true;

            if (manager.GetCurrentState() == 0) {
                if (logan.aimingPower == null) {
                    // Only a first ability in Auto mode lets the turn run; in any other mode the
                    // player is asked to reset.
                    if (logan.FirstAbilityNextTurn() != null) {
                        if (logan.FirstAbilityNextTurn().fMode == ability.FiringMode.Auto) {
                            SetText("Execute", "The turn is set.\nEXECUTE the turn.");
                            prevents.preventExecute = false;
                            currentDemo = demoType.EXEC;
                        }
                        else {
                            SetText("Wrong Move", "Right-click Logan to start over.");
                            currentDemo = demoType.RESET;
                        }
                    }
                    else {
                        // Range is measured from enemy1's home position with a margin of 5, not 12
                        // as in Tutorial_Charge.
                        if ((logan.truePos - enemy1.GetHome()).magnitude > logan.powers[0].range - 5f) {
                            if (logan.spendingLeft <= 0) {
                                currentDemo = demoType.RESET;
                                SetText("Combat Range", "Logan is not in combat range of the enemy. \n\nYou can start over by right-clicking Logan.");
                            }
                            else {
                                currentDemo = demoType.MOVE;
                                SetText("Combat Range", "Move Logan into combat range of the enemy.");
                            }
                        }
                        else {
                            if (player.inst.selected == null) {
                                SetText("Select unit", "Click Logan to select him.");
                                currentDemo = demoType.SELECTLOGAN;
                            }
                            else {
                                SetText("Attacking", "Select CHARGE from Logan's character card, or press q");
                                currentDemo = demoType.CHARGE;
                            }
                        }
                    }
                    
                }
                else {
                    // While CHARGE is aimed in a mode other than Auto, mouse clicks are blocked so
                    // the player cannot confirm it before switching modes.
                    if (logan.aimingPower.fMode != ability.FiringMode.Auto) {
                        SetText("Firing Mode", "Switch firing modes by pressing TAB or q.\n\nUse the AUTO firing mode.");
                        currentDemo = demoType.FIRINGMODES;
                        unit.preventMouseClick = true;
                    }
                    else {
                        SetText("Aim...", "Aim the cone toward the enemy.\nLogan will attack automatically within this area.");
                        currentDemo = demoType.NONE;
                    }
                }
            }
            else {
                // The step continues while enemy1 still exists and is not defeated.
                if (enemy1 != null && enemy1.gameObject != null && !enemy1.Defeated()) {
                    currentDemo = demoType.NONE;
                    SetText("Executing", "Turn is executing...");
                }
                else {
                    //move on
                    NiceSound();
                    SetText("Good Job", "Excellent. \n\nAUTO deals less damage, but allows Logan to lead his targets, and attack in more versatile ways.", true);
                    break;
                }
            }
        }

        //Tutorial_AutoMode
        logan.powers[0].canUseAuto = true;
        unit.preventMouseClick = false;
        prevents.preventExecute = true;

        yield return StartCoroutine(WaitForClick());

        SetText("Good Job", "Logan can move while aiming his auto attack.\nFeel free to try this another time.");

    }

    /// <summary>
    /// Counter-attack drill that moves Logan to the center, then spawns an enemy during execution.
    /// It finishes when that enemy is defeated during a turn in which Logan's Auto CHARGE was set.
    /// </summary>
    public IEnumerator Tutorial_AutoMode() {

        yield return StartCoroutine(GetLoganToCenter());

        prevents.preventExecute = true;
        player.noDrag = true;

        Vector2 logSpot = new Vector2(-24, -78);
        // Spawn delay in unit time. Each execution frame takes unit.dt() off t, and the enemy
        // appears once t reaches 0.
        float t = UnityEngine.Random.Range(1f, 3.5f);
        // This local shadows the enemy2 field.
        unit enemy2 = null;
        Vector2 v = new Vector3(-80, -75);

        bool tryAgain = false;

        SetText("'Auto' Firing Mode", "An enemy is about to attack from the trees.\nLet's have Logan prepare a counterattack.", true);

        yield return StartCoroutine(WaitForClick());

        while (true) {
            logan.dragging = false;
            yield return true;

            unit.preventMouseClick = false;
            prevents.preventExecute = true;

            if (manager.GetCurrentState() == 0) {
                manager.preventTurnEnd = false;
                // A defeated enemy seen back in planning is the success case. The turn state is
                // forced to Summary before the loop ends.
                if (enemy2 != null && enemy2.Defeated()) {
                    NiceSound();
                    SetText("Good Job", "Perfect. \n\nAUTO deals less damage, but allows Logan to wait for targets and hit them accurately.", true);
                    manager.preventTurnEnd = false;
                    manager.inst.currentState = manager.TurnState.Summary;
                    break;
                }

                // An enemy that survived the turn is removed. tryAgain is already set, so the next
                // prompt is a retry.
                if (enemy2 != null) {
                    enemy2.Die(null, true, false);
                    enemy2 = null;
                }

                if (logan.aimingPower == null) {
                    if (logan.LastQueuePoint().power != null) {
                        if (logan.LastQueuePoint().power.fMode == ability.FiringMode.Auto) {
                            SetText("Execute", "Logan will now wait until there is a target to attack.\nEXECUTE the turn.");
                            prevents.preventExecute = false;
                            currentDemo = demoType.EXEC;
                        }
                        else {
                            SetText("Wrong Move", "Start over by right-clicking Logan.");
                            currentDemo = demoType.RESET;
                        }
                    }
                    else {
                        // On a retry Logan is sent back to the center before the CHARGE prompt.
                        // GetLoganToCenter returns at once if his home is already in the circle.
                        if (tryAgain) {
                            if (player.inst.selected == null) {
                                SetText("Select Unit", "Click Logan to select him.");
                                currentDemo = demoType.SELECTLOGAN;
                            }
                            else {
                                yield return StartCoroutine(GetLoganToCenter());

                                SetText("'Auto' Firing Mode", "Let's try that again. An enemy will appear near Logan next turn.\n\nSelect CHARGE from Logan's character card, or press q");
                                currentDemo = demoType.CHARGE;
                            }
                        }
                        else {
                            if (player.inst.selected == null) {
                                SetText("Select Unit", "Click Logan to select him.");
                                currentDemo = demoType.SELECTLOGAN;
                            }
                            else {
                                SetText("'Auto' Firing Mode", "Select CHARGE from Logan's character card, or press q");
                                currentDemo = demoType.CHARGE;
                            }
                        }
                    }
                    
                }
                else {
                    if (logan.aimingPower.fMode != ability.FiringMode.Auto) {
                        SetText("'Auto' Firing Mode", "Switch CHARGE'S firing mode by pressing the CHARGE button or pressing q again.\n\nUse the AUTO firing mode.");
                        unit.preventMouseClick = true;
                        currentDemo = demoType.FIRINGMODES;
                    }
                    else {
                        SetText("'Auto' Firing Mode", "Click anywhere to set the attack.");
                        currentDemo = demoType.NONE;
                    }
                }
            }
            else {

                // The turn cannot end until t has gone below -2, which is about 2 time units after
                // the spawn. For example, with t starting at 1.5, the enemy appears at 0 and the
                // turn may end only after about 3.5 units.
                if (t < -2) {
                    manager.preventTurnEnd = false;
                }
                else {
                    manager.preventTurnEnd = true;
                }


                // After the enemy is defeated the turn may end, and t is no longer reduced for
                // that turn.
                if (enemy2 != null && enemy2.Defeated()) {
                    manager.preventTurnEnd = false;
                    continue;
                }

                currentDemo = demoType.NONE;
                SetText("Executing Move", "Turn is executing...");

                t -= unit.dt();
                if (enemy2 == null) {
                    if (t <= 0) {
                        // The enemy is spawned at v, faces down and is pushed with a diagonal
                        // (56,-56) velocity.
                        enemy2 = spawnTool.SpawnUnit(v, fjob.Soldier, 1, 1, 1, 24, 60);
                        soundPlayer.PlaySound(SoundCode.harpoonLaunch);
                        enemy2.facingUp = false;
                        enemy2.initialStatusVelocity = new Vector3(56, -56);

                        tryAgain = true;
                    }
                }
            }
        }

        yield return StartCoroutine(WaitForClick());

        unit.preventMouseClick = false;
        player.noDrag = false;
    }

    /// <summary>
    /// Heals Logan, moves the camera and spawns one enemy from midtermSpawner that targets only
    /// Logan. The fight runs until that enemy's health reaches 0.
    /// </summary>
    public IEnumerator Tutorial_Midterm() {
        logan.Heal(5);
        int initHealth = logan.health;

        StartCoroutine(tools.SmoothMainCamMove(camScript.inst.truePos, new Vector2(39, -105), 250));
        yield return new WaitForSeconds(1);

        // The state is set to Summary while the enemy is spawned and introduced, and then to Plan
        // before the planning phase is requested.
        manager.inst.currentState = manager.TurnState.Summary;
        midtermSpawner.Spawn();
        midtermSpawner.LastSpawned().onlyAggro = logan;
        soundPlayer.PlaySound(SoundCode.harpoonLaunch);
        yield return new WaitForSeconds(0.5f);
        SetText("Defense", "Now, use what you've learned to defeat this enemy.\nTry using BLOCK to block their attack.", true);
        yield return StartCoroutine(WaitForClick());

        manager.inst.currentState = manager.TurnState.Plan;
        logan.powers[1].enabled = true;
        prevents.preventExecute = false;
        manager.inst.TryPlanningPhase(false);

        bool usedDisarm = false;
        while (midtermSpawner.LastSpawned().health > 0) {
            yield return true;
            // usedDisarm stays true once BLOCK has been on cooldown on any frame, and that value
            // chooses the final message.
            if (logan.cooldowns[1] > 0) {
                SetText("Defense", "While DISARM is on cooldown, try attacking.");
                usedDisarm = true;
            }
            else {
                SetText("Defense", "While DISARM is available, use it to defend yourself.");
            }
        }

        // The softer message appears only if Logan lost health and never used BLOCK.
        if (logan.health < initHealth && !usedDisarm) {
            SetText("Defense", "Good job.\n\nHowever, not using DISARM has cost Logan some health.", true);
        }
        else {
            SetText("Defense", "Excellent.", true);
        }
        yield return StartCoroutine(WaitForClick());


    }

    /// <summary>
    /// Opens the area above, keeps enemy2 and enemy3 passive, waits until Arberine has spawned and
    /// no execution, cutscene or menu is running, then runs the Arberine step. Afterwards it
    /// restores control and wakes the final enemies.
    /// </summary>
    public IEnumerator Tutorial_Part2() {

        StartCoroutine(MoveVisionCloud(mainBlocker, main2));
        currentDemo = demoType.NONE;

        logan.Heal(5);
        logan.cooldowns[0] = 0;

        SetText("Next Phase", "Continue upward.\n\nPan the camera with SHIFT or MIDDLE MOUSE BUTTON");
        currentDemo = demoType.CAMERAPAN;
        prevents.preventExecute = false;

        // The unit fields are filled from their spawners here, and Tutorial_Arberine reads them.
        enemy2 = enemy2spawner.spawned;
        enemy3 = enemy3spawner.spawned;

        enemy2.currentAI.passive = true;
        enemy3.currentAI.passive = true;

        // Waits until spawnedArberine on clearing_arberine is set.
        while (clearing_arberine.spawnedArberine == null) {
            yield return true;
        }

        Tooltip.Clear();

        StartCoroutine(tools.FadeSprite(window, false, 10, 1f, 0.0f));

        arberine = clearing_arberine.spawnedArberine;
        arberine.unkillable = true;

        // The waits are staged with short delays, so that a cutscene or menu that starts right
        // after execution ends is also waited out.
        while (manager.GetCurrentState() == 1) {
            yield return 1; //wait for execution phase to end
        }

        yield return new WaitForSeconds(0.1f);
        while (fgm.cutscene || manager.GetCurrentState() == 1) {
            yield return true;
        }

        yield return new WaitForSeconds(0.5f);
        while (manager.MenuOrCutscene() || fgm.cutscene || manager.GetCurrentState() == 1) {
            yield return true;
        }

        yield return StartCoroutine(tools.FadeSprite(window, true, 5f, 1.0f, 0.0f));


        yield return StartCoroutine(Tutorial_Arberine());

        logan.noDrag = false;
        logan.powers[0].enabled = true;
        logan.powers[1].enabled = true;

        foreach (SpawnsUnit sp in finalEnemies) {
            sp.Spawned().GetComponent<baseAI>().passive = false;
        }

        SetText("Onward", "Excellent.\n\nClear the rest of the enemies to achieve victory.", true);

        yield return new WaitForSeconds(2);
        // The grid is rebuilt 2 s after the final clouds start moving and again 4 s later.
        // MoveVisionCloud also rebuilds it when each move finishes.
        Gridmap.StaticCreateFromColliderTest();

        currentDemo = demoType.NONE;
        StartCoroutine(MoveVisionCloud(sideBlocker, 1050));
        StartCoroutine(MoveVisionCloud(mainBlocker, 650));

        yield return new WaitForSeconds(4);
        Gridmap.StaticCreateFromColliderTest();
    }

    /// <summary>
    /// Gives the player 2 seconds. If the camera moves more than 5 units in that time, the
    /// coroutine ends without a reminder. If not, the pan reminder is shown on every frame until
    /// the camera has moved more than 5 units from where it started.
    /// </summary>
    public IEnumerator PanReminder() {
        Vector2 camPos = camScript.inst.truePos;
        float t = 2;
        while (t > 0) {
            yield return true;
            t -= Time.deltaTime;
            if ((camScript.inst.truePos-camPos).magnitude > 5) {
                yield break;
            }
        }

        while (true) {
            yield return true;
            currentDemo = demoType.CAMERAPAN;
            SetText("Reminder", "You can pan the camera via SHIFT or MOUSE3");
            if ((camScript.inst.truePos - camPos).magnitude > 5) {
                yield break;
            }
        }
    }

    /// <summary>
    /// Teaches Arberine's ranged SHOOT and DODGE, then waits until both enemy2 and enemy3 reach 0
    /// health.
    /// </summary>
    public IEnumerator Tutorial_Arberine() {

        prevents.preventExecute = true;

        while (fgm.cutscene || dialogueScreen.doingCutscene || manager.MenuOrCutscene()) {
            yield return true;
        }

        SetText("New Ally", "Arberine is an ARCHER. She can shoot over gaps like the one ahead.", true);
        Gridmap.StaticCreateFromColliderTest();

        prevents.preventExecute = true;

        yield return true;
        // Execution is blocked again one frame later as well.
        prevents.preventExecute = true;

        yield return StartCoroutine(WaitForClick());

        int init1 = enemy2.health;
        int init2 = enemy3.health;
        int dmg = 0;

        prevents.preventExecute = false;
        while (true) {
            yield return true;

            // The step ends as soon as either enemy loses health. dmg becomes the larger of the
            // two losses; for example, enemy2 going from 10 to 8 with enemy3 unhurt gives dmg 2.
            if (enemy2.health < init1 || enemy3.health < init2) {
                dmg = (init1 - enemy2.health);
                if (dmg < (init2 - enemy3.health)) {
                    dmg = (init2 - enemy3.health);
                }

                break;
            }

            SetText("Ranged Attacks", "Use Arberine's attack ('SHOOT'), to hit enemies over the gap.");
            currentDemo = demoType.SHOOT;
        }

        enemy2.currentAI.passive = false;
        enemy3.currentAI.passive = false;

        // Both enemies turn aggressive but can only target Arberine, which sets up the DODGE
        // lesson.
        enemy2.onlyAggro = arberine;
        enemy3.onlyAggro = arberine;

        enemy2.aggroTarget = arberine;
        enemy3.aggroTarget = arberine;

        currentDemo = demoType.NONE;
        player.noDrag = true;
        arberine.powers[0].enabled = false;
        prevents.preventExecute = true;

        SetText("Ranged Attacks", "Excellent.\n\n", true);

        // A hit of less than 2 damage is followed at once by a second message with a MANUAL
        // reminder.
        if (dmg < 2) {
            SetText("Ranged Attacks", "Good.\nRemember that MANUAL deals more damage and is easy to use on stationary targets.", true);
        }

        yield return StartCoroutine(WaitForClick());

        bool skipp = false;

        player.inst.selected = arberine;
        prevents.preventExecute = true;
        arberine.CancelAim();


        while (true) {
            yield return true;
            prevents.preventExecute = true;

            // The loop ends when execution starts; until then execute stays blocked unless a power
            // is queued.
            if (manager.GetCurrentState() == 1) {
                SetText("Defense", "Turn is executing...");
                currentDemo = demoType.NONE;
                break;
            }

            if (arberine.LastQueuePoint().power == null) {
                if (arberine.aimingPower == null) {
                    SetText("Defense", "Avoid the enemy attack by using Arberine's second ability, DODGE.");
                    currentDemo = demoType.DODGE;
                }
                else {
                    SetText("Defense", "DODGE is successful regardless of direction. \nClick in any direction to set the move.");
                    currentDemo = demoType.DODGE;
                }
            }
            else { 
                SetText("Defense", "The turn is now set. \nExecute the turn.");
                currentDemo = demoType.EXEC;
                prevents.preventExecute = false;
            }
        }

        currentDemo = demoType.NONE;
        Vector2 arbPos = arberine.truePos;
        // Once execution starts, the success sound plays when Arberine moves more than 4 units
        // from where she was.
        while (manager.GetCurrentState() == 1) {
            yield return true;
            if ((arberine.truePos-arbPos).magnitude > 4) {
                NiceSound();
                break;
            }
        }

        player.noDrag = false;
        arberine.noDrag = false;

        arberine.powers[0].enabled = true;
        arberine.cooldowns[0] = 0;
        prevents.preventExecute = false;

        // The first loop lasts while both enemies are alive and the second while either is, so the
        // prompt switches from plural to singular after the first one dies.
        while (enemy2.health > 0 && enemy3.health > 0) {
            SetText("Ranged Attacks", "Clear the remaining archers from across the gap.");
            yield return true;
        }

        while (enemy2.health > 0 || enemy3.health > 0) {
            SetText("Ranged Attacks", "Clear the remaining archer from across the gap.");
            yield return true;
        }
    }

    public void NiceSound() {
        soundPlayer.PlayFromResources("sounds/tutSucceed");
    }

    /// <summary>
    /// Slides the cloud to y = toHere while keeping its x and z. Its child colliders are switched
    /// off during the move and back on at the end, and the grid is rebuilt after that.
    /// </summary>
    public IEnumerator MoveVisionCloud(GameObject cloud, float toHere) {
        foreach (Collider2D col in cloud.GetComponentsInChildren<Collider2D>()) {
            col.enabled = false;
        }

        tools.speedReturn spRet = new tools.speedReturn();
        Vector3 endy = cloud.transform.position;
        StartCoroutine(tools.SmoothMove(cloud, cloud.transform.position, new Vector3(endy.x, toHere, endy.z), 150, 10, false, spRet));
        GetComponent<AudioSource>().volume = 0;
        GetComponent<AudioSource>().Play();
        // The loop runs while the speed reported by SmoothMove in spRet is above 0. Volume is
        // speed/50, and the rumble strength is speed×0.3/50, so a speed of 50 gives volume 1 and
        // rumble 0.3.
        while (spRet.speed > 0) {
            GetComponent<AudioSource>().volume = spRet.speed / 50;
            camScript.inst.StartRumble((spRet.speed * 0.3f)/50, 0.5f, 30);
            yield return true;
        }
        GetComponent<AudioSource>().volume = 0;
        GetComponent<AudioSource>().Stop();

        foreach (Collider2D col in cloud.GetComponentsInChildren<Collider2D>()) {
            col.enabled = true;
        }
        Gridmap.StaticCreateFromColliderTest();
    }

    

    /// <summary>
    /// Returns at once if Logan's home is already inside circle2. If not, the player can drag and
    /// execute until a turn ends with Logan inside the circle. In both cases dragging is turned off
    /// again at the end.
    /// </summary>
    public IEnumerator GetLoganToCenter() {
        player.noDrag = false;

        circle2.SetActive(true);
        if (circle2.GetComponent<Collider2D>().OverlapPoint(logan.GetHome())) {
            circle2.SetActive(false);
        }
        else {
            prevents.preventExecute = false;
            SetText("Move Logan", "Move Logan to the center of the clearing, then execute the turn.");
            bool qb = false;
            while (true) {
                yield return true;
                // qb records that an execution happened, so the circle is only checked on the
                // first frame back in state 0 after a turn.
                if (manager.GetCurrentState() == 1) {
                    qb = true;
                }
                else if (qb && manager.GetCurrentState() == 0) {
                    qb = false;
                    if (circle2.GetComponent<Collider2D>().OverlapPoint(logan.truePos)) {
                        circle2.SetActive(false);
                        NiceSound();
                        break;
                    }
                }
            }
        }

        player.noDrag = true;
    }
}
