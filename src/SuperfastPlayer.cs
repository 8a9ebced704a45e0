/*
 * An auto-play mode, unlocked by a button combo, that runs the game at playSpeed and drives it
 * through menus, battles and the world map. Rtn waits for the combo and then loops frame by frame.
 * It skips the title menu, waits out loading and cutscenes, and presses through preparation and
 * planning while damaging each non-player unit. On the world map it walks the avatar to a chosen
 * location and requests a synthetic click. Update steps that request through a click state read by
 * ClickDown, Click and ClickUp. OverrideMouse and mousePosition let other code use the synthetic
 * pointer.
 */
using UnityEngine;
using System.Collections;

public class SuperfastPlayer : MonoBehaviour
{
    bool active = false;
    bool overrideMouse = false;

    public float playSpeed = 12;

    /// <summary>
    /// Cycles -1 idle, 0 down, 1 held, 2 up, moving one step per Update while active.
    /// </summary>
    int click = -1;

    /// <summary>
    /// The button index does not change the result: each of these three checks reads the same
    /// synthetic click state.
    /// </summary>
    public static bool ClickDown(int i)
    {
        if (inst == null)
        {
            return false;
        }
        return inst.click == 0;
    }
    public static bool Click(int i)
    {
        if (inst == null)
        {
            return false;
        }
        return inst.click == 1;
    }
    public static bool ClickUp(int i)
    {
        if (inst == null)
        {
            return false;
        }
        return inst.click == 2;
    }

    public static SuperfastPlayer inst;

    public Vector2 mousePosition;

    bool doClick = false;

    void Start()
    {
        StartCoroutine(Rtn());
        inst = this;
    }


    public static bool Active()
    {
        return inst != null && inst.active;
    }
    public static bool OverrideMouse()
    {
        return inst != null && inst.active && inst.overrideMouse;
    }

    void Update()
    {
        if (active)
        {
            // timeScale is also reapplied in LateUpdate and in Rtn, so a value set elsewhere
            // between these points lasts only until the next of them.
            Time.timeScale = playSpeed;

            if (click == 0)
            {
                click = 1;
            }
            else if (click == 1)
            {
                click = 2;
            }
            else if (click >= 2)
            {
                click = -1;
            }
            // The request is handled after the step above, so a click reads 0 for the rest of this
            // frame, then 1, then 2, then -1 on the following frames.
            if (doClick)
            {
                click = 0;
                doClick = false;
            }
        }
    }

    void LateUpdate()
    {
        if (active)
        {
            Time.timeScale = playSpeed;
        }
    }

    IEnumerator Rtn()
    {
        while (true)
        {
            yield return 1;


            // Blocks until tools.ButtonComboRtn finishes for this sequence, and only then enables
            // auto-play.
            yield return StartCoroutine(tools.ButtonComboRtn(new string[] { "Win", "Fire1", "Win", "Win", "Win", "Fire1" }));

            active = true;

            while (active)
            {
                yield return 1;
                Time.timeScale = playSpeed;
                overrideMouse = false;
                if (TitleMenu.Active())
                {
                    TitleMenu.inst.current = 3;
                    while (TitleMenu.Active())
                    {
                        yield return 1;
                        overrideMouse = false;
                    }

                    yield return 1;
                }
                while (loadingScreen.isLoading)
                {
                    yield return 1;
                }
                while (fgm.cutscene)
                {
                    yield return 1;
                }

                // The battle steps run only when both the battle manager and the UI instance
                // exist.
                if (manager.inst != null && totalUI.inst != null)
                {
                    yield return new WaitForSeconds(1);
                    while (fgm.cutscene)
                    {
                        yield return 1;
                    }
                    overrideMouse = true;
                    yield return new WaitForSeconds(1);

                    // Preparation is pressed through first, with a two second wait, so that the
                    // planning check below can see the new phase.
                    if (preparationsMenu.preparing)
                    {
                        manager.PressPhaseButton();
                        yield return new WaitForSeconds(2);
                    }

                    if (manager.GetCurrentState() == manager.gameState.PLANNING)
                    {
                        manager.PressPhaseButton();
                        yield return new WaitForSeconds(1);
                        for (int i = 0; i < manager.allUnits.Length; i++)
                        {
                            unit u = manager.allUnits[i];
                            if (u != null && u.team != player.Team())
                            {
                                // The damage is one more than health plus defense; for example, 10
                                // health and 3 defense give 14.
                                u.Damage(this, u.health + u.Defense() + 1, null, default(Vector2));
                            }
                        }
                        yield return new WaitForSeconds(1);
                    }


                    overrideMouse = false;
                }
                if (worldMapAvatar.inst != null)
                {
                    overrideMouse = true;
                    yield return new WaitForSeconds(.5f);
                    // goal becomes the first location whose saved mapState is non-empty and not
                    // "noVisit", and which either equals the saved overrideObjective or contains
                    // "peaceful" in any case. If no location matches, goal stays null.
                    mapLocation goal = null;
                    for (int i = 0; i < mapLocation.allLocations.Length; i++)
                    {
                        mapLocation m = mapLocation.allLocations[i];
                        if (m == null)
                        {
                            continue;
                        }
                        string state = gameSave.GetString("mapState_" + m.gameObject.name, null);
                        if (m != null && state != string.Empty && state != "noVisit" && state != null)
                        {
                            // When no overrideObjective is saved, the fallback "qqq" is compared
                            // instead.
                            if (gameSave.GetString("overrideObjective", "qqq") == state || state.ToLower().Contains("peaceful"))
                            {
                                goal = m;
                                break;
                            }

                        }
                    }

                    worldMapAvatar.inst.GoTo(goal);

                    // Waits until the avatar's host is the goal; with a null goal, this waits
                    // until host is null.
                    while (worldMapAvatar.inst.host != goal)
                    {
                        yield return 1;
                    }
                    yield return new WaitForSeconds(.5f);
                    // The go button's screen point is stored two frames before the click is
                    // requested, and the click reaches ClickDown on the next Update that sees
                    // doClick.
                    mousePosition = Camera.main.WorldToScreenPoint(goButton.inst.transform.position);
                    yield return 1;
                    yield return 1;
                    doClick = true;
                    overrideMouse = false;
                }
                // While a peaceful avatar exists, the loop idles here without automating anything.
                while (peacefulAvatar.inst != null)
                {
                    overrideMouse = false;
                    yield return 1;
                }
            }
        }
    }
}
