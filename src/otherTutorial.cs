/*
 * Scripts in-mission tutorial lessons as coroutines on top of the base tutorial class. Update
 * counts down a frame counter; on the third frame it pins the window and one demo to the top-right
 * of the UI camera and starts Tutorial, which runs the steps chosen by type. The CROSSING path
 * runs the timeline, healing-item and interaction lessons in order and waits between them for
 * enemy sets to die. HommelParry is a separate parry lesson. Lessons gate the player through
 * manager.cannotExecute and player.noDrag and show text with SetText between click waits, and the
 * crossing lessons clear those flags again before fading the window out.
 */
using UnityEngine;
using System.Collections;

public class otherTutorial : newTutorial {

    [System.Serializable]
    public enum tutorialType {
        NONE,
        CROSSING,
        HOMMEL
    }
    public tutorialType type;

    public enemySpawner[] firstSet;
    public enemySpawner[] secondSet;

    //for newCrossing tutorial
    unit ologan;
    unit oarberine;

    /// <summary>
    /// Frame countdown decremented every Update; the layout and Tutorial start run when it reaches
    /// zero, on the third Update.
    /// </summary>
    int ob = 3;

    /// <summary>
    /// CROSSING runs the whole crossing sequence and ends. HOMMEL falls through to clear
    /// STAYONNOPHASE and hide the blockers, while NONE and unknown values end without doing so.
    /// </summary>
    public override IEnumerator Tutorial() {
        switch (type) {
            case tutorialType.NONE:
                yield break;
            case tutorialType.CROSSING:
                yield return StartCoroutine(Tutorial_Crossing());
                yield break;
            case tutorialType.HOMMEL:
                break;
            default:
                yield break;
        }

        manager.STAYONNOPHASE = false;
        mainBlocker.SetActive(false);
        if (sideBlocker != null)
            sideBlocker.SetActive(false);
        yield break;
    }

    // Update is called once per frame
    public override void Update() {
        

        manager.STAYONNOPHASE = false;

        ob--;
        // The window takes clicks only while it is more than a quarter opaque, so a faded window
        // cannot be clicked.
        window.GetComponent<Collider2D>().enabled = window.color.a > 0.25f;
        if (ob == 0) {
            // The anchor is the UI camera's top-right screen corner moved 240 left and 1 down,
            // passed to tools.RoundVector with -25. It is then parented to the UI camera so it
            // follows the camera.
            transform.position = tools.RoundVector(uiCam.UICam().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) + new Vector3(-240, -1, 0), -25);
            transform.parent = uiCam.UICam().transform;
            // Demo 12 gets its own corner offset and is moved only when the array is long enough
            // to hold it.
            if (demos.Length > 12) {
                demos[12].transform.position = tools.RoundVector(uiCam.UICam().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) + new Vector3(-77, -44, 0), -25);
                demos[12].transform.parent = uiCam.UICam().transform;
            }
            StartCoroutine(Tutorial());
        }
        // Each frame the current demo fades in and the others fade out at 4 alpha per second; null
        // slots are skipped.
        for (int i = 0; i < demos.Length; i++) {
            if (demos[i] == null)
                continue;
            if (i != (int)currentDemo) {
                tools.SetAlpha(demos[i], demos[i].color.a - 4 * Time.deltaTime);
            }
            else {
                tools.SetAlpha(demos[i], demos[i].color.a + 4 * Time.deltaTime);
            }
        }

    }

    /// <summary>
    /// Locks execution and dragging and makes the last spawned enemy target Hommel every frame. It
    /// deselects any other selected unit and restores Hommel's health to its starting value
    /// whenever it drops. During planning it resets cooldown slot 1 and steps the text from
    /// selecting Hommel to choosing parry to executing, based on what is aimed or queued. It ends
    /// with praise once the enemy is dead, waits for a click, re-enables dragging and fades the
    /// window out, leaving execution locked.
    /// </summary>
    public IEnumerator HommelParry(unit hommel, newSpawner enemy) {
        yield return StartCoroutine(tools.FadeSprite(window, true, 5, 1, 0));
        manager.cannotExecute = true;
        player.noDrag = true;
        enemy.LastSpawned().aggroTarget = hommel;
        int hommelstuff = hommel.health;
        while (true) {
            if (player.inst.selected != hommel) {
                player.inst.selected = null;
            }
            enemy.LastSpawned().aggroTarget = hommel;
            yield return true;
            if (enemy.IsDead()) {
                NiceSound();
                SetText("Good Job.", "Excellent." , true);
                manager.cannotExecute = true;
                break;
            }
            if (hommel.health < hommelstuff) {
                hommel.health = hommelstuff;
            }
            if (manager.GetCurrentState() == manager.planState) {
                hommel.cooldowns[1] = 0;

                //haven't started
                if (hommel.LastQueuePoint().power == null) {
                    if (hommel.aimingPower == null) {
                        if (player.inst.selected == null) {
                            SetText("Select Unit", "Click Hommel to select him.", false);
                            currentDemo = demoType.NONE;
                        }
                        else {
                            SetText("Parry", "The enemy is about to attack Hommel. \n\nDefend by using PARRY.", false);
                            currentDemo = demoType.DISARM;
                        }
                    }
                    else {
                        SetText("Parry", "PARRY does not require any aiming. Click to set the move.", false);
                        currentDemo = demoType.NONE;
                    }
                    
                    manager.cannotExecute = true;
                }
                else {
                    SetText("Execute", "The turn is now set.\nEXECUTE the turn.", false);
                    currentDemo = demoType.NONE;
                    manager.cannotExecute = false;
                }
                
                
            }
            else {
                currentDemo = demoType.NONE;
                
                if (!enemy.IsDead()) {
                    SetText("Executing...", "Turn is executing...", false);
                }
                else {
                    NiceSound();
                    SetText("Good Job", "Excellent.\nParry deflects all damage onto the enemy.", true);
                    manager.cannotExecute = true;

                    break;
                }

            }
        }
        yield return StartCoroutine(WaitForClick());
        player.noDrag = false;
        yield return StartCoroutine(tools.FadeSprite(window, false, 5, 1, 0));
    }

    /// <summary>
    /// After the timeline and healing lessons, it calls MoveVisionCloud with 52 and re-enables both
    /// allies' first two powers, which the healing lesson may have turned off. It waits 3 seconds,
    /// rebuilds the grid and waits for the second enemy set to die. It then calls MoveVisionCloud
    /// with 580, schedules another rebuild 3 seconds later and runs the interaction lesson.
    /// </summary>
    public IEnumerator Tutorial_Crossing() {
        uiTimeline.disableTimeline = false;
        
        yield return StartCoroutine(Tutorial_Timeline());

        yield return StartCoroutine(Tutorial_Vulnerary());

        StartCoroutine(MoveVisionCloud(mainBlocker, 52));
        ologan.powers[0].enabled = true;
        ologan.powers[1].enabled = true;
        oarberine.powers[0].enabled = true;
        oarberine.powers[1].enabled = true;
        
        yield return new WaitForSeconds(3);
        Gridmap.StaticCreateFromColliderTest();
        while (!SecondSetDead())  {
            yield return true;
            
        }

        StartCoroutine(tools.FadeSprite(window, true, 10, 1, 0));
        StartCoroutine(MoveVisionCloud(mainBlocker, 580));
        StartCoroutine(RecreateFromColliderTest(3));
        yield return StartCoroutine(Tutorial_Interact());
    }


    /// <summary>
    /// Shows three click-through messages while the camera moves, with execution and dragging
    /// locked. It then unlocks both and waits until interactHighlight.toUse is set, prompting the
    /// player to move an ally to the lever meanwhile.
    /// </summary>
    public IEnumerator Tutorial_Interact() {
        manager.cannotExecute = true;
        player.noDrag = true;
        
        StartCoroutine(tools.SmoothMainCamMove(camScript.inst.truePos, new Vector2(-25, 55), 250, 15));
        SetText("Interaction", "The drawbridge ahead is open, preventing your allies from crossing.", true);
        yield return StartCoroutine(WaitForClick());
        SetText("Interaction", "However, your allies can pull the lever to lower it.", true);
        yield return StartCoroutine(WaitForClick());
        SetText("Interaction", "Note the question mark above the lever. \n\nThis indicates that the object can be INTERACTED with.", true);
        yield return StartCoroutine(WaitForClick());

        manager.cannotExecute = false;
        player.noDrag = false;
        while (interactHighlight.toUse == null) {
            yield return true;
            SetText("Interaction", "Move an ally to the lever.\n\nThis may take several turns.", false);
        }
        NiceSound();
        while (true) {
            yield return true;
            
            ability lo = ologan.LastQueuePoint().power;
            ability ar = oarberine.LastQueuePoint().power;
            if (manager.GetCurrentState() == manager.planState) {
                // Since && binds tighter than ||, this reads (lo != null && lo is interact) || (ar
                // != null && ar is interact), so either ally queuing an interact counts.
                if (lo != null && lo is interact || (ar != null && ar is interact)) {

                    SetText("Execute", "The turn is now set.\n\nExecute the turn.", false);
                }
                else if (interactHighlight.toUse == null) {
                    SetText("Move Closer", "Move an ally to the lever.", false);
                }
                else {
                    SetText("Interaction", "Click the USE button.", false);
                }
                    
            }
                

            else {
                // Success is detected during the action phase by finding an active object named
                // drawbridge_DOWN; until then the executing text stays.
                GameObject close = GameObject.Find("drawbridge_DOWN");
                if (close == null || !close.activeSelf) {
                    SetText("Executing...", "Turn is executing...", false);
                }
                else {
                    NiceSound();
                    SetText("Good Job", "Excellent.\n\nThis is how allies can interact with their environment.", true);
                    break;
                }
                    

            }
        }
        manager.cannotExecute = true;
        player.noDrag = true;
        yield return StartCoroutine(WaitForClick());
        SetText("Onward!", "Now, defeat all remaining enemies to achieve victory.", true);
        yield return StartCoroutine(WaitForClick());
        
        manager.cannotExecute = false;
        player.noDrag = false;
        StartCoroutine(tools.FadeSprite(window, false, 10, 1, 0));
        
    }
    /// <summary>
    /// Waits the given seconds, then calls Gridmap.StaticCreateFromColliderTest; it is started
    /// without yield, so the caller keeps going.
    /// </summary>
    public IEnumerator RecreateFromColliderTest(float seconds) {
        yield return new WaitForSeconds(seconds);
        Gridmap.StaticCreateFromColliderTest();
    }
    /// <summary>
    /// Finds the two allies by object name, so if LOGAN or ARBERINE is missing, GetComponent on the
    /// null result throws. It then waits until loading is done, no cutscene plays and the planning
    /// state is active.
    /// </summary>
    public IEnumerator Tutorial_Timeline() {
        manager.STAYONNOPHASE = false;
        ologan = GameObject.Find("LOGAN").GetComponent<unit>();
        oarberine = GameObject.Find("ARBERINE").GetComponent<unit>();

        tools.SetAlpha(window, 0);
        while (!loadingScreen.done || fgm.cutscene || manager.GetCurrentState() != manager.planState) {
            yield return true; //wait
        }
        manager.cannotExecute = true;
        StartCoroutine(tools.FadeSprite(window, true, 10, 1, 0));

        
        yield return new WaitForSeconds(0.5f);
        manager.STAYONNOPHASE = false;
        SetText("Timeline", "There's a clock button to the left EXECUTE button.\n\nClick it now.", false);
        

        // While waiting for the timeline to open, both allies' dragging flags are cleared every
        // frame.
        while (!uiTimeline.inst.enabled) {
            yield return true;
            ologan.dragging = false;
            oarberine.dragging = false;
        }
        NiceSound();
        // Positions are recorded once the timeline opens; a move of 10 units or more by either
        // ally counts as a drag.
        Vector2 arbPos = oarberine.truePos;
        Vector2 logPos = ologan.truePos;
        SetText("Timeline", "This is your TIMELINE.\n\nIt shows how far you've moved each ally.", true);
        yield return StartCoroutine(WaitForClick());
        SetText("Timeline", "Each turn allows 5 seconds of movement, plus any attacks or abilities.", true);
        yield return StartCoroutine(WaitForClick());
        SetText("Timeline", "This timeline will show when each of your allies are attacking/defending, as well.", true);
        yield return StartCoroutine(WaitForClick());


        //wait for ally to be dragged some amount
        if ((logPos - ologan.truePos).magnitude < 10 && (arbPos - oarberine.truePos).magnitude < 10) {
            SetText("Timeline", "Drag one of your units to see the effect on the timeline", false);
            while ((logPos - ologan.truePos).magnitude < 10 && (arbPos - oarberine.truePos).magnitude < 10) {
                yield return true;
                uiTimeline.inst.enabled = true;
            }
            NiceSound();
            yield return new WaitForSeconds(0.5f);
        }

        SetText("Timeline", "The timeline will become more useful as you control more allies in the future.", true);
        yield return StartCoroutine(WaitForClick());
        SetText("Continue", "Click here to return to the mission.", true);
        yield return StartCoroutine(WaitForClick());

        manager.cannotExecute = false;
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(tools.FadeSprite(window, false, 10, 1, 0));
    }


    /// <summary>
    /// Waits for the first enemy set to die, checking every third frame. The lesson runs only if
    /// both allies are alive; otherwise it just unlocks execution and fades the window.
    /// </summary>
    public IEnumerator Tutorial_Vulnerary() {

        while (!FirstSetDead()) {
            yield return true;
            yield return true;
            yield return true;
        }
        manager.cannotExecute = true;
        StartCoroutine(tools.FadeSprite(window, true, 10, 1, 0));
        //set di arb store to vulnerary.
        yield return new WaitForSeconds(0.5f);
        if (ologan.health > 0 && oarberine.health > 0) {
            // Any ally at full health takes 1 damage so the vulnerary has something to heal, and
            // Arberine is given a new vulnerary as her consumable.
            if (ologan.health == ologan.totalHealth) {
                ologan.Damage(this, 1);
            }
            if (oarberine.health == oarberine.totalHealth) {
                oarberine.Damage(this, 1);
            }
            oarberine.repMan.currentConsumable = new vulnerary();
            SetText("Damage", "Logan and Arberine are injured. \n\nThankfully, Arberine has an ITEM that can heal them.", true);
            // Selection is set again after each wait and frame, so Arberine stays selected through
            // the messages.
            player.inst.selected = oarberine;
            yield return StartCoroutine(WaitForClick());
            player.inst.selected = oarberine;
            yield return true;

            player.inst.selected = oarberine;
            SetText("Healing", "In the ITEMS section of Arberine's character card is a VULNERARY. \n\nWe'll use this to heal our team.", true);
            yield return StartCoroutine(WaitForClick());
            player.inst.selected = oarberine;
            yield return true;

            player.inst.selected = oarberine;
            // Both allies' first two powers are disabled for this lesson; Tutorial_Crossing
            // enables them again afterward.
            ologan.powers[0].enabled = false;
            ologan.powers[1].enabled = false;
            oarberine.powers[0].enabled = false;
            oarberine.powers[1].enabled = false;
            // pw records that nothing was being aimed on an earlier frame, so the chime plays once
            // when the item starts being aimed, not every frame.
            bool pw = false;
            while (manager.GetCurrentState() == manager.planState)
            {
                yield return true;
                unit.preventMouseClick = false;
                manager.cannotExecute = true;
                if (oarberine.LastQueuePoint().power != null) {
                    // A queued power not named UseItem is the wrong one, and only a queued UseItem
                    // allows execution. Aiming a wrong power sets unit.preventMouseClick until the
                    // next frame clears it.
                    if (oarberine.LastQueuePoint().power.name != "UseItem") {
                        SetText("Wrong Ability", "Arberine is using the wrong ability.\n\nRight-click her to reset her turn.", false);
                    }
                    else {
                        SetText("Execute", "The turn is now set.\nExecute the turn.", false);
                        manager.cannotExecute = false;
                    }
                }
                else if (player.inst.selected == oarberine) {
                    if (oarberine.aimingPower != null) {
                        if (oarberine.aimingPower.name == "UseItem") {
                            //we're good!
                            SetText("Healing", "You are aiming your healing item. Try to hit Arberine, Logan, or both.", false);
                            if (pw) {
                                pw = false;
                                NiceSound();
                            }
                        }
                        else {
                            SetText("Wrong Ability", "You are aiming the wrong ability. Right-click to cancel, then use your VULNERARY", false);
                            unit.preventMouseClick = true;
                        }
                    }
                    else {
                        pw = true;
                        SetText("Move Closer", "Try moving Arberine and Logan close to each other.\n\nThen, select the VULNERARY on Arberine's card.", false);
                    }
                }
                else {
                    SetText("Move Closer", "Try moving Arberine and Logan close to each other.\n\nThen, select the VULNERARY on Arberine's card.", false);
                }
            }

            // Health is sampled when planning ends, and the action loop stops at the first frame
            // either ally rises above its sample.
            int logworking = ologan.health;
            int arbworking = oarberine.health;

            while (manager.GetCurrentState() == manager.actionState) {
                yield return true;
                SetText("Executing...", "Turn is now executing...", false);
                if (ologan.health > logworking || oarberine.health > arbworking) {
                    break;
                }
            }
            manager.cannotExecute = true;
            // Whether both, neither or one ally was healed picks the message; healing one adds an
            // extra tip before the shared closing clicks.
            if (ologan.health > logworking && oarberine.health > arbworking) {
                SetText("Good Job", "Excellent.\n\nYou successfully healed both allies.", true);
                NiceSound();
            }
            else if (ologan.health <= logworking && oarberine.health <= arbworking) {
                SetText("Miss", "The vulnerary missed, so neither unit was healed.", true);
                NiceSound();
            }
            else {
                SetText("Good job", "Good.\n\nYou managed to heal one ally.", true);
                yield return StartCoroutine(WaitForClick());
                SetText("Good job", "Next time, know that you can heal MULTIPLE allies if more than one is hit by the VULNERARY.", true);

            }
            yield return StartCoroutine(WaitForClick());
            SetText("Continue", "Click here to return to the mission.", true);
            yield return StartCoroutine(WaitForClick());

            manager.cannotExecute = false;
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(tools.FadeSprite(window, false, 10, 1, 0));
        }
        else {
            manager.cannotExecute = false;
            StartCoroutine(tools.FadeSprite(window, false, 10, 1, 0));
        }
    }

    /// <summary>
    /// A set counts as dead when no spawner has a spawned unit with health above 0. A spawner with
    /// nothing spawned counts as dead, and an empty array returns true.
    /// </summary>
    public bool FirstSetDead()
    {
        bool ret = true;
        for (int i = 0; i < firstSet.Length; i++)
        {
            if (firstSet[i].spawned != null && firstSet[i].spawned.health > 0) {
                ret = false;
            }
                
        }
        return ret;
    }
    /// <summary>
    /// Same test as FirstSetDead, applied to secondSet.
    /// </summary>
    public bool SecondSetDead()
    {
        bool ret = true;
        for (int i = 0; i < secondSet.Length; i++)
        {
            if (secondSet[i].spawned != null && secondSet[i].spawned.health > 0)
            {
                ret = false;
            }

        }
        return ret;
    }
}
