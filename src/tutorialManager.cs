/*
 * Runs the scripted tutorial as a single coroutine. It walks the player through panning the
 * camera, moving Logan into a circle, attacking with CHARGE, guarding with DISARM, and landing
 * hits in two firing modes, then shows the win screen and loads the title level. Start locks play
 * through manager's cutscene, menu and cannotExecute flags and hides the zoom and ability buttons;
 * the coroutine lifts each one only when a step needs it. Text steps wait for readOut to report
 * done and for a non-menu key. Action steps poll game state once per frame and rewrite the hint to
 * match what the player has done. Between steps, unit abilities, cooldowns and health are
 * rewritten to set up the situation each step teaches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class tutorialManager : MonoBehaviour
{
    public musicPlayer music;

    public SpriteRenderer textBox;
    public readOut text;

    public Transform tutBoxAnchor;

    public AudioClip succeed;
    public AudioClip prompt;

    public unit logan;
    public enemySpawner loganSpawner;
    public enemySpawner enemySpawner;
    public unit enemy;
    public teamAI enemyAI;

    public GameObject confirmIcon;

    public Collider2D moveCircle;

    /// <summary>
    /// Frame countdown: the tutorial box anchor is placed once, on the second Update, when i
    /// reaches 0.
    /// </summary>
    int i = 2;

    private void Start()
    {
        manager.cutscene = true;
        manager.menu = true;
        manager.cannotExecute = true;
        StartCoroutine(TutorialBeginning());
        Debug.Log("THIS");
        zoomButton.inst.gameObject.SetActive(false);
        abilityButton.SetButtonsActive(false);
    }

    private void Update()
    {
        i--;
        if (i == 0)
        {
            // Puts the anchor at the top-right screen corner of this object's Camera, converted to
            // world space and passed through tools.RoundVector.
            tutBoxAnchor.transform.position = tools.RoundVector(GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)), 0f);
        }
    }

    /// <summary>
    /// Counts only fresh key presses that are not the Menu button and not made while the system
    /// menu is open, so opening the menu never advances a step.
    /// </summary>
    bool AnyKey()
    {
        if (FInput.GetButtonDown("Menu", false) || systemMenu.active)
        {
            return false;
        }
        return Input.anyKeyDown;
    }

    public IEnumerator TutorialBeginning()
    {
        // Waits two frames before reading the spawners' spawned units.
        yield return true;

        yield return true;

        logan = loganSpawner.spawned;
        enemy = enemySpawner.spawned;

        text.SetText("Welcome to the tutorial.", 1f);

        // Advances only on a frame where the line has finished displaying and a key is pressed. A
        // press made while the text is still running is ignored.
        while (!text.done || !AnyKey())

        { yield return true; }

        text.SetText("This tutorial will take about 2 minutes.", 1f);

        while (!text.done || !AnyKey()) { yield return true; }

        // Lifts the cutscene lock so the camera can move for the panning step, while menu and
        // cannotExecute stay set.
        manager.cutscene = false;

        text.SetText("Hold [SHIFT] or [Middle Mouse Button] and pan the camera with the mouse.", 1f);
        confirmIcon.SetActive(false);
        // Any change in camera position from where it was when this step began counts as panning.
        Vector3 v = camScript.inst.transform.position;
        bool panned = false;
        while (!panned)
        {
            panned = v != camScript.inst.transform.position;
            yield return true;
        }
        // Half-second pause after panning is detected, before the success sound and the next line.
        float timer = .5f;
        while (timer > 0)
        { timer -= Time.deltaTime; yield return true; }
        soundPlayer.PlayClip(succeed);
        confirmIcon.SetActive(true);
        text.SetText("Good. Now on to movement.", 1f);

        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }
        // Clearing manager.menu here, just before Logan and the circle appear, opens the movement
        // step.
        manager.menu = false;

        logan.gameObject.SetActive(true);
        moveCircle.gameObject.SetActive(true);
        confirmIcon.SetActive(false);

        // m becomes true once a turn runs with Logan inside the circle. d records that the drag
        // prompt was shown, so the success sound plays once when he first arrives.
        bool m = false;
        bool d = false;
        while (!m)
        {
            // In state 0 the step checks Logan's position and blocks execution until he is inside
            // the circle. In any other state it shows an ellipsis and finishes once he ends up
            // inside.
            if (manager.GetCurrentState() == 0)
            {
                if (!moveCircle.GetComponent<Collider2D>().OverlapPoint(logan.truePos))
                {
                    manager.cannotExecute = true;
                    // The drag prompt shows when spendingLeft exceeds the distance to the circle's
                    // centre minus 17; otherwise the reset prompt shows. With the circle 100 units
                    // away, spendingLeft must be above 83.
                    if (logan.spendingLeft > ((Vector2)moveCircle.transform.position - logan.truePos).magnitude - 17f)
                    {
                        text.SetText("Click and drag Logan to the circle.", 3);
                        d = true;
                    }
                    else
                    {
                        text.SetText("Right-click or double-click Logan to reset him and try again.", 3);
                    }
                }
                else
                {
                    if (d)
                    {
                        d = false;
                        soundPlayer.PlayClip(succeed);
                    }
                    manager.cannotExecute = false;
                    text.SetText("Great. Press [SPACE] twice or click the EXECUTE button in the bottom right corner.", 3);
                }
            }
            else
            {
                text.SetText("...", 3);
                if (moveCircle.GetComponent<Collider2D>().OverlapPoint(logan.truePos))
                {
                    m = true;
                }
            }

            yield return true;
        }
        // Execution is locked again while the combat explanation plays.
        manager.cannotExecute = true;
        soundPlayer.PlayClip(succeed);
        moveCircle.GetComponent<ParticleSystem>().Clear();
        moveCircle.gameObject.SetActive(false);

        text.SetText("Very good. Now, let's discuss combat. Make sure Logan is selected.", 1f);
        confirmIcon.SetActive(true);

        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        enemy.gameObject.SetActive(true);
        abilityButton.SetButtonsActive(true);

        // Leaves Logan with only CHARGE, disallows its Auto mode and switches its firing mode. It
        // also sets Logan invincible and the enemy incremental and immortal before the first
        // attack.
        logan.powers[1] = null;
        logan.powers[0].canUseAuto = false;
        logan.powers[0].SwitchFiringMode();
        logan.SetInvincible(true);
        enemy.SetIncremental(true);
        enemy.SetImmortal(true);
        text.SetText("Logan has an attack called 'CHARGE'. It is signified by an orange button on his card.", 1f);

        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        // One extra frame passes after the key press before execution is unlocked.
        yield return true;
        manager.cannotExecute = false;
        int prevHealth = enemy.health;
        confirmIcon.SetActive(false);
        // Any change in enemy.health ends this step, so a single landed hit completes it.
        while (enemy.health == prevHealth)
        {
            if (manager.GetCurrentState() == 0)
            {
                // Hints are checked in order of progress: queued ability, then aiming, then
                // selection with a range check, and finally no selection.
                if (logan.usedAbility)
                {
                    text.SetText("Press [SPACEx2]/EXECUTE to commence. OR right-click Logan to reset.", 3);
                }
                else if (logan.aimingPower != null)
                {
                    text.SetText("Click to finish aiming, or right-Click to cancel aiming.", 3);
                }
                else if (player.inst.selected != null)
                {
                    // The range hint compares the straight-line distance between the two units
                    // with CHARGE's range.
                    Vector2 diff = enemy.truePos - logan.truePos;

                    if (diff.magnitude > logan.powers[0].range)
                    {
                        text.SetText("Move Logan closer to the enemy.", 3);
                    }
                    else
                    {
                        text.SetText("Press [Q] or the orange button on Logan's card to begin aiming 'CHARGE'.", 3);
                    }
                }
                else
                {
                    text.SetText("Click Logan to select him.", 1f);
                }
            }
            else
            {
                text.SetText("...", 3);
            }
            yield return true;
        }

        // The enemy's AI object is activated only from this point on.
        enemyAI.gameObject.SetActive(true);

        manager.cannotExecute = true;

        soundPlayer.PlayClip(succeed);

        text.SetText("Fantastic. This is the primary way to defeat enemies in FLAMBERGE.", 1f);
        confirmIcon.SetActive(true);

        // Swaps CHARGE out for a new disarm in slot 1, started up and reset for Logan.
        logan.powers[0] = null;
        logan.powers[1] = new disarm();
        logan.powers[1].StartUp(logan);
        logan.powers[1].DoReset();

        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("You may notice the red dots at the enemy's feet.", 1f);

        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("The red dots are the enemy's aggression, or \"aggro\" indicator.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("Currently, it's telling us that the enemy will attack Logan next turn.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("This is where defensive abilities come into play.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("Defense abilities are called 'GUARDS'. Logan has a guard called 'DISARM'.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        // Execution is unlocked one line before the prompts end, so a turn can already run during
        // the last explanation.
        manager.cannotExecute = false;

        text.SetText("Logan can use 'DISARM' to repel enemy attacks.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        confirmIcon.SetActive(false);
        // Waits for enemy.cooldowns[1] to leave 0. In state 0, each frame clears Logan's slot-1
        // cooldown and refills his health to repMan.vitality, so he can retry DISARM any number of
        // times.
        while (enemy.cooldowns[1] == 0)
        {
            if (manager.GetCurrentState() == 0)
            {
                logan.cooldowns[1] = 0;
                logan.health = logan.repMan.vitality;
                if (logan.usedAbility)
                {
                    text.SetText("Press [SPACEx2]/EXECUTE to commence. OR right-click Logan to reset.", 3);
                }
                else if (logan.aimingPower != null)
                {
                    text.SetText("Disarm has no direction. Click to finish aiming, or right-click to cancel aiming.", 3);
                }
                else if (player.inst.selected != null)
                {

                    text.SetText("Press [W] or the orange button on Logan's card to begin aiming 'DISARM'.", 3);
                }
                else
                {
                    text.SetText("Click Logan to select him.", 1f);
                }
            }
            else
            {
                text.SetText("...", 3);
            }
            yield return true;
        }
        manager.cannotExecute = true;
        soundPlayer.PlayClip(succeed);

        text.SetText("Beautiful. While disarmed, enemies can be attacked without consequence.", 1f);
        confirmIcon.SetActive(true);

        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("Last technique. Firing modes.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("'CHARGE' has 3 firing modes. 'Manual', 'Adjusted', and 'Auto'", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("'Manual' is what you used earlier. Logan charges directly to your cursor.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("'Adjusted' and 'Auto', however, let Logan adjust his attack to increase the chance of a hit.", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        text.SetText("Use 'Adjusted' and 'Auto' to see their affects. Cycle firing modes with [Q].", 1f);
        timer = 15f;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        confirmIcon.SetActive(false);

        // Final step setup: the enemy loses its first power, and Logan gets a new CHARGE in slot 0
        // with Manual disallowed and Auto allowed, then CheckFiringMode runs under those limits.
        enemy.powers[0] = null;
        logan.powers[0] = new charge();
        logan.powers[0].StartUp(logan);
        logan.powers[0].DoReset();

        logan.cooldowns[0] = 0;
        logan.powers[1] = null;

        logan.powers[0].canUseManual = false;
        logan.powers[0].canUseAuto = true;
        logan.powers[0].CheckFiringMode();

        enemyAI.radiusForAttack = 0;

        enemy.Reset(false);
        // Resets the enemy and sends it toward a random point 32 units away in a random direction.
        enemy.PathfindBlipsAllAtOnce(enemy.truePos + Random.insideUnitCircle.normalized * 32f, true, true, null);

        bool hitWithAdjusted = false;
        bool hitWithAuto = false;

        manager.cannotExecute = false;
        // Enemy health is refilled to repMan.vitality and becomes the baseline for hit detection.
        enemy.health = enemy.repMan.vitality;
        int prevPoint = manager.GetCurrentState();
        prevHealth = enemy.health;
        confirmIcon.SetActive(false);

        ability a = logan.powers[0];
        // fm is refreshed on each state-0 frame, so after a hit it holds the mode that was set
        // when that turn was planned.
        ability.FiringMode fm = logan.powers[0].fMode;
        while (!hitWithAuto || !hitWithAdjusted)
        {

            // Inner loop waits for one hit, giving the same staged hints as before, plus a prompt
            // to cycle with [Q] toward the mode not yet used.
            while (enemy.health == prevHealth)
            {
                if (manager.GetCurrentState() == 0)
                {
                    fm = logan.powers[0].fMode;
                    if (logan.usedAbility)
                    {
                        text.SetText("Press [SPACEx2]/EXECUTE to commence. OR right-click Logan to reset.", 3);
                    }
                    else if (logan.aimingPower != null)
                    {
                        if (hitWithAuto && logan.aimingPower.fMode == ability.FiringMode.Auto)
                        {
                            text.SetText("Press [Q] again to switch firing modes to 'ADJUSTED'", 3);
                        }
                        else
                        if (hitWithAdjusted && logan.aimingPower.fMode == ability.FiringMode.Manual)
                        {
                            text.SetText("Press [Q] again to switch firing modes to 'AUTO'", 3);
                        }
                        else
                        {
                            text.SetText("Click to finish aiming, or right-click to cancel aiming.", 3);
                        }
                    }
                    else if (player.inst.selected != null)
                    {

                        text.SetText("Press [Q] or the orange button on Logan's card to begin aiming 'CHARGE'.", 3);
                    }
                    else
                    {
                        text.SetText("Click Logan to select him.", 1f);
                    }
                }
                else
                {
                    text.SetText("...", 3);
                }

                yield return true;
            }

            // The baseline moves to the health left after the hit, so the next pass waits for a
            // further hit.
            prevHealth = enemy.health;

            // A hit in the Manual enum value is credited and messaged as the 'Adjusted' hit, and a
            // hit in Auto as the 'Auto' hit. A hit in any other mode only moves the baseline. The
            // outer loop ends once both have been credited.
            if (fm == ability.FiringMode.Manual)
            {
                if (hitWithAuto)
                {
                    text.SetText("Smashing! All the basics have been covered.", 1f);
                }
                else
                {
                    text.SetText("Great job. Now hit the enemy using 'Auto'.", 1f);
                }
                hitWithAdjusted = true;
                confirmIcon.SetActive(true);
                while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }
                confirmIcon.SetActive(false);
            }
            else if (fm == ability.FiringMode.Auto)
            {
                hitWithAuto = true;
                if (hitWithAdjusted)
                {
                    text.SetText("Smashing! All the basics have been covered.", 1f);
                }
                else
                {
                    text.SetText("Great job. Now hit the enemy using 'Adjusted'.", 1f);
                }
                confirmIcon.SetActive(true);
                while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }
                confirmIcon.SetActive(false);
            }
            enemy.health = prevHealth;
        }

        confirmIcon.SetActive(true);
        timer = 8f;
        manager.cannotExecute = true;
        while (!text.done || !AnyKey()) { timer -= Time.deltaTime; yield return true; }

        // After the win call, waits until at least 3 seconds have passed and a key has been
        // pressed at some point, in either order, before loading the title scene.
        winner.Win(string.Empty);
        timer = 3f;
        bool dad = false;
        while (!dad || timer > 0)
        {
            if (AnyKey())
            {
                dad = true;
            }
            timer -= Time.deltaTime;
            yield return true;
        }

        loadingScreen.LoadLevel(-1, "newTitle", 0, true, false);
        gameObject.SetActive(false);
    }
}
