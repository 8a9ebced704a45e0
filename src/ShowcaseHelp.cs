/*
 * Runs a scripted tutorial as one coroutine started from Start. It waits a frame, takes the unit
 * from the assigned spawner, hides the timeline and allows execution. It then shows a chain of
 * tooltips, each held until a condition polled every frame is met: tooltip dismissal, unit
 * dragging, queued points, trigger circles, the aimed power or the manager's state. Between steps
 * it plays a success sound or clears the tips. The last step blocks execution until its tip is
 * dismissed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowcaseHelp : MonoBehaviour {

    public GameObject moveCircle;
    public GameObject circle2;
    public GameObject circle3;

    public SpawnsUnit logan;

    void Start () {
        StartCoroutine(Rtn());
	}
    IEnumerator Rtn()
    {
        // Yields one frame before reading the spawned unit from logan.
        yield return 1;
        unit log = logan.Spawned();

        uiTimeline.disableTimeline = true;

        manager.cannotExecute = false;

        yield return new WaitForSeconds(1f);

        DoTip("Welcome", new[] { "Welcome to FLAMBERGE! Press the A button to advance the text." }, true, true);
        // The welcome tip ends when it is dismissed or as soon as the player starts dragging the
        // unit.
        while (Tooltip.Active())
        {
            yield return 1;
            if (log.dragging)
                break;
        }

        DoTip("Planning", new[] { "Right now we are PLANNING a turn.\nUsing the A button, click and drag Logan to plan out his move.\nClick execute or press START to execute your turn." }, false, true);
        
        // Both must hold to continue: the state has left 0 and the unit has at least 3 queued
        // points.
        while (manager.GetCurrentState() == 0 || log.queuePoints < 3)
        {
            yield return 1;
        }
        NiceSound();

        DoTip("Moving", new[] { "Great job. Continue upward whenever you're ready.\nThe camera can be panned with the right stick." }, false, true);
        while(!moveCircle.GetComponent<BattleTrigger>().HasBeenTriggered())
        {
            yield return 1;
        }
        NiceSound();
        // Once the circle has fired, waits for state 1 to end before moving on.
        while (manager.GetCurrentState() == 1)
        {
            yield return 1;
        }
        NiceSound();
        moveCircle.SetActive(false);
        DoTip("Attacking", new[] { "Logan has two abilities: CHARGE and DISARM.\nCHARGE can be used to attack enemies.", "With Logan selected, press X or click CHARGE in his character card." }, false, true);
        // Loops while nothing is aimed or the aimed power is a disarm, so only aiming some other
        // power lets the tutorial continue.
        while(log.aimingPower == null || log.aimingPower is disarm)
        {
            yield return 1;
        }
        NiceSound();
        Tooltip.Clear();

        while (!circle2.GetComponent<BattleTrigger>().HasBeenTriggered())
        {
            yield return 1;
        }
        while (manager.GetCurrentState() == 1)
        {
            yield return 1;
        }

        DoTip("Battle", new[] { "Up ahead are enemy soldiers. They have not noticed Logan." }, false, true);
        
        while (manager.GetCurrentState() == 0)
        {
            yield return 1;
        }
        Tooltip.Clear();
        while(manager.GetCurrentState() == 1)
        {
            yield return 1;
        }
        DoTip("Defending", new[] { "In addition to CHARGE, Logan's other ability (DISARM) can be used to deflect enemy attacks." }, true, true);
        while (manager.GetCurrentState() == 0)
        {
            yield return 1;
        }
        Tooltip.Clear();


        while (!circle3.GetComponent<BattleTrigger>().HasBeenTriggered())
        {
            yield return 1;
        }
        NiceSound();

        // Execution stays blocked while the team tip is up and is allowed again once WaitForClick
        // finishes, that is, when no tooltip is active.
        manager.cannotExecute = true;

        DoTip("Team Play", new[] { "Good job. You have been given two new allies to control.", "Arberine is a long-range ARCHER, and Hommel is a short-range SWORDSMAN.", "Before hitting execute, try planning moves for all three units at once." }, true, true);
        yield return WaitForClick();
        manager.cannotExecute = false;
    }

    public void NiceSound()
    {
        soundPlayer.PlayFromResources("sounds/tutSucceed");
    }

    /// <summary>
    /// Wraps WaitForClickRtn in a Coroutine so that Rtn can yield on it directly.
    /// </summary>
    Coroutine WaitForClick()
    {
        return StartCoroutine(WaitForClickRtn());
    }
    IEnumerator WaitForClickRtn()
    {
        while(Tooltip.Active())
        {
            yield return 1;
        }
    }

    /// <summary>
    /// Makes one Tip per text, all with the same title. clickOut reaches only MenuTipSet, and every
    /// call in this class passes menu as true.
    /// </summary>
    void DoTip(string title, string[] texts, bool clickOut = true, bool menu = false)
    {
        List<Tip> tips = new List<Tip>();
        for (int i = 0; i < texts.Length; i++)
            tips.Add(new Tip(title, texts[i]));
        if (menu)
            Tooltip.MenuTipSet(tips, clickOut);
        else
            Tooltip.Set(tips);
    }
}
