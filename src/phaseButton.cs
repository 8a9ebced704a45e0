/*
 * Turn-phase button anchored to the UI camera. Update picks the sprite from game state: "ready"
 * while preparing, "execute" in state 0, dots in state 1, "calculating" with a progress bar while
 * AIs path. A click calls preparationsMenu.Ready or manager.PressPhaseButton and starts two fast
 * flickers. Update and FlickerUpdate only set the visible flag; LateUpdate fades the alpha toward
 * it and dims the button to 0.3 while execution is blocked or the player is aiming. The static
 * inst lets RepositionButton work from elsewhere.
 */
using UnityEngine;

public class phaseButton : MonoBehaviour
{
    #region SPRITES
    private float flickerTimer;
    private int fastFlicks;
    public Sprite dots;
    public Sprite execute;
    public Sprite executeDark;
    public Sprite nextTurn;
    public Sprite nextTurnDark;
    public Sprite calculating;
    public Sprite mpWaiting;

    public Sprite ready;
    public Sprite readyDark;

    private SpriteRenderer sr;
    #endregion

    private Vector2 mousePosition;
    private Vector2 touchPosition;
    private bool mouseOver;
    private bool touchHold;

    public static phaseButton inst;

    private float orthoSize;

    public Transform calcBar;

    public Vector2 displace;

    void Awake() {
        sr = GetComponent<SpriteRenderer>();
        // Starts transparent so it fades in.
        tools.SetAlpha(sr, 0);
        inst = this;
    }

    public static void RepositionButton() {
        if (inst != null) {
            inst.Reposition();
        }
    }

    void Start()
    {
        Reposition();
    }

    public void Reposition() {
        // Screen point (Screen.width, 0) is the bottom-right corner. displace offsets from it, and
        // the result is rounded to whole units.
        Vector2 camBottomLeft = uiCam.UICam().ScreenToWorldPoint(new Vector2(Screen.width, 0));
        camBottomLeft = new Vector2(camBottomLeft.x, camBottomLeft.y) + displace;
        transform.position = new Vector3(Mathf.Round(camBottomLeft.x), Mathf.Round(camBottomLeft.y), transform.position.z);
    }

    void LateUpdate() {
        // Winning or losing hides the button regardless of what Update set.
        if (manager.HasWon() || manager.HasLost()) {
            visible = false;
        }
        // While blocked, alpha falls by 8 per second but never below 0.3; an invisible button
        // jumps straight to 0.3. The return skips the normal fade.
        if (manager.cannotExecute || player.Aiming()) {
            calcBar.gameObject.SetActive(false);
            tools.SetAlpha(sr, sr.color.a - Time.deltaTime * 8);
            if (sr.color.a < 0.3f) {
                tools.SetAlpha(sr, 0.3f);
            }
            return;
        } else {
            calcBar.gameObject.SetActive(visible);
        }
        // Otherwise alpha moves toward the flag at 8 per second.
        if (!visible) {
            tools.SetAlpha(sr, sr.color.a - Time.deltaTime * 8);
        } else {
            tools.SetAlpha(sr, sr.color.a + Time.deltaTime * 8);
        }
    }


    private bool visible;

    void Update()
    {
        // Outside preparation a blocked button shows "execute" and returns before visible is set,
        // only running any pending fast flickers.
        if (!preparationsMenu.preparing) {
            if (manager.cannotExecute || player.Aiming()) {
                if (fastFlicks > 0) {
                    FlickerUpdate();
                }
                sr.sprite = execute;
                return;
            }
        }
        
        visible = true;

        // orthoSize starts at 0, so the first Update repositions, and later ones do so only after
        // the UI camera's size changes.
        if (uiCam.UICam().orthographicSize != orthoSize) {
            Reposition();
            orthoSize = uiCam.UICam().orthographicSize;
        }

        mouseOver = false;
        mousePosition = uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition);
        calcBar.GetComponent<Renderer>().enabled = false;
        if (GetComponent<Collider2D>().OverlapPoint(mousePosition)) {
            mouseOver = true;
        }
        // Dots when not waiting, while AIs calculate, or during fast flickers.
        if (!manager.GetWaiting() || manager.inst.waitingForAIs || fastFlicks > 0) {
            sr.sprite = dots;
            if (manager.inst.waitingForAIs) {
                sr.sprite = calculating;
                calcBar.GetComponent<Renderer>().enabled = true;
                // Counts "unit"-tagged objects that have a commander and how many are pathed. With
                // 3 of 4 the bar width is floor(0.75 * 32) = 24 and its x is -32 + 24 = -8.
                int total = 0;
                int calculated = 0;
                GameObject[] allUnits = GameObject.FindGameObjectsWithTag("unit");
                foreach (GameObject unit in allUnits) {
                    unit u = unit.GetComponent<unit>();
                    if (u != null && u.commander != null) {
                        total++;
                        if (u.pathed) {
                            calculated ++;
                        }
                    }
                }
                calcBar.transform.localScale = new Vector3(Mathf.FloorToInt((float)calculated / (float)total * 32), 1, 1);
                calcBar.transform.localPosition = new Vector3(-32 + calcBar.transform.localScale.x, -7, -1);
                calcBar.transform.localScale = Vector3.zero;
            }
            FlickerUpdate();
        } else {
            Visible(true);

            if (preparationsMenu.preparing) {
                sr.sprite = ready;

                if (!preparationsMenu.onscreen) {
                    Visible(false);
                } else if (partyMenu.inst.GetNumChosen() <= 0) {
                    Visible(false);
                } else if (mouseOver || touchHold) {
                    sr.sprite = readyDark;
                    // debugSpeedPlayer.HITTINGBUTTONS also confirms readiness without a click.
                    if (FInput.GetMouseButtonDown(0) || debugSpeedPlayer.HITTINGBUTTONS) {
                        preparationsMenu.Ready();
                        fastFlicks = 2;
                    }
                }

            } else if (manager.GetCurrentState() == 0) {
                sr.sprite = execute;
                if (mouseOver || touchHold) {
                    sr.sprite = executeDark;
                    if (FInput.GetMouseButtonDown(0)) {
                        manager.PressPhaseButton();
                        fastFlicks = 2;
                    }
                }
            } else if (manager.GetCurrentState() == 1) {
                sr.sprite = dots;
                FlickerUpdate();
            }
        }
    }

    /// <summary>
    /// Timer driven by unit.dt(). Fast flicks run 0.15 s cycles shown for the last 0.07 s.
    /// Otherwise a cycle is 0.4 s outside state 1 and 0.8 s in it. The button is hidden while the
    /// timer is above 0.15 s (above 0.35 s in state 1 or while preparing). In state 1 it is hidden
    /// about 0.45 s, then shown 0.35 s.
    /// </summary>
    void FlickerUpdate() {
        flickerTimer -= unit.dt();
        if (flickerTimer < 0) {
            if (fastFlicks > 0) {
                fastFlicks --;
                flickerTimer += 0.15f;
            } else if (manager.GetCurrentState() != 1) {
                flickerTimer += 0.4f;
            } else {
                flickerTimer += 0.8f;
            }
        }
        if (fastFlicks > 0) {
            if (flickerTimer > 0.07f) {
                Visible(false);
            } else {
                Visible(true);
            }
        } else if (manager.GetCurrentState() != 1 && !preparationsMenu.preparing) {
            if (flickerTimer > 0.15f) {
                Visible(false);
            } else {
                Visible(true);
            }
        } else {
            if (flickerTimer > 0.35f) {
                Visible(false);
            } else {
                Visible(true);
            }
        }
    }

    void Visible(bool vis) {
        visible = vis;
    }

    /// <summary>
    /// Same effect as clicking "ready", plus the equip sound.
    /// </summary>
    public void HitPrepareReady() {
        soundPlayer.PlayFromResources("sounds/equipWeapon");
        preparationsMenu.Ready();
        fastFlicks = 2;
    }
}
