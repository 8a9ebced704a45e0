/*
 * A placeable timed power marker. DoStart loads the power's sprite and effect prefab from
 * Resources, sizes the reticle and mouse-over circle to the power's radius, registers the marker
 * in the static list and on the timeline, and starts EditRtn. EditRtn lets the player move the
 * marker, set its delay by dragging the icon vertically, or remove it. In state 1, DoFixedUpdate
 * stops the editing and counts time down against the turn timer. It launches the pre-effect once,
 * then spawns the effect and destroys the marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimedBattleEffect : updateMe {
    public SpriteRenderer powerSprite;
    public SpriteRenderer line;
    public TextMesh num;
    Collider2D dragCol;
    Collider2D timeCol;
    public static List<TimedBattleEffect> effects;
    /// <summary>
    /// Delay in seconds. EditRtn keeps it within 0–5, and in state 1 the time left is this minus
    /// the turn timer.
    /// </summary>
    public float time = 2;
    /// <summary>
    /// The delay rounded to 0.2 s steps. Both a new time drag and the switch to state 1 copy it
    /// back into time, so the rounded value is the one that counts down.
    /// </summary>
    float actualTime = 2;
    public int team = 0;
    public GameObject effectObj;
    /// <summary>
    /// Units of vertical mouse travel per second of delay, and the number of rounding steps per
    /// second.
    /// </summary>
    private readonly float TSCALE = 5f;
    public GameObject preEffect;
    public float preEffectTime = 0.5f;
    private bool launchedPreEffect;
    public bool draggable = true;
    public bool timeable = true;

    public string power = string.Empty;


    Coroutine editRtn;
    /// <summary>
    /// The marker whose time is being dragged right now; timelineFlag lifts and prioritises this
    /// marker's flag.
    /// </summary>
    public static TimedBattleEffect interacting;

    public AbbolAbility parent;

    CircleCollider2D mouseOverCircle;
    radialReticle radial;
    Vector2 radialReticlePos;
    public static TimedBattleEffect currentMouseOver;

    void DoEffect() {
        GameObject e = Instantiate(effectObj);
        // The loaded prefab must carry a TotemPowerEffect, which is placed on the marker before it
        // runs.
        TotemPowerEffect t = e.GetComponent<TotemPowerEffect>();
        e.transform.position = transform.position;
        t.DoEffect();

    }
    public override void DoStart() {
        powerSprite.sprite = Resources.Load<Sprite>("Totem Powers/" + power);
        effectObj = Resources.Load<GameObject>("Totem Powers/" + power);
        float radius = effectObj.GetComponent<TotemPower>().radius;
        GetComponentInChildren<radialReticle>().radius = radius;

        preEffect = effectObj.GetComponent<TotemPower>().preEffect;
        preEffectTime = effectObj.GetComponent<TotemPower>().preTime;

        // The coroutine only reads dragCol and timeCol after its first yield, so assigning them
        // below still comes before their first use.
        editRtn = StartCoroutine(EditRtn());

        dragCol = GetComponent<Collider2D>();
        timeCol = powerSprite.GetComponent<Collider2D>();


        mouseOverCircle = transform.Find("MouseOver").GetComponent<CircleCollider2D>();
        mouseOverCircle.radius = radius;
        radial = GetComponentInChildren<radialReticle>();
        radialReticlePos = radial.transform.position;


        numLoc = num.transform.localPosition;
        if (powerSprite.sprite == null) {
            num.transform.localPosition = new Vector3(-4, 0, 0);
        } else {
            num.transform.localPosition = numLoc;
        }

        if (effects == null) {
            effects = new List<TimedBattleEffect>();
        }
        // Drops destroyed markers before adding this one; the index only advances when nothing was
        // removed, so no entry is skipped.
        for (int i = 0; i < effects.Count;) {
            if (effects[i] == null) {
                effects.RemoveAt(i);
            } else {
                i++;
            }
        }
        effects.Add(this);
        uiTimeline.inst.AddFlag(this);
    }

    void RegUpdate() {

    }

    Vector3 numLoc;
    void Update() {
        // Each ClickOff opens a 0.5 s window in which a ClickOn counts as a double click.
        clickTimer -= Time.deltaTime;
        if (GetComponent<menuButton>().ClickOff()) {
            clickTimer = .5f;
        }

        // Releasing this marker's claim, or a claim held by an inactive object, each frame makes
        // the mouse-over be won again from the current overlaps.
        if (currentMouseOver == this || (currentMouseOver != null && !currentMouseOver.gameObject.activeInHierarchy)) {
            currentMouseOver = null;
        }
        if (!fgm.CutsceneOrMenu() && mouseOverCircle.OverlapPoint(camScript.GetMousePos())) {
            if (currentMouseOver == null) {
                currentMouseOver = this;
            }
            float ln;
            // The nearer centre wins: if A is 3 units from the cursor and B is 1 unit, B takes the
            // claim from A, and A cannot take it back because 3 is not less than 1.
            Vector2 dis = ((Vector2)currentMouseOver.transform.position - (Vector2)camScript.GetMousePos());
            ln = dis.magnitude;
            if (((Vector2)transform.position - (Vector2)camScript.GetMousePos()).magnitude < ln) {
                currentMouseOver = this;
            }

        }
        if (currentMouseOver == this && player.inst.selected != null && player.inst.selected.aimingPower != null) {
            currentMouseOver = null;
        }
    }

    public override void DoFixedUpdate() {
        float tval = time;

        if (manager.GetCurrentState() == 1) {
            // released state - display time now to help the player
            tools.MoveAlphaTo(powerSprite, powerSprite.color.a, .5f);
            tools.MoveAlphaTo(num, num.color.a, .5f);
            tools.MoveAlphaTo(GetComponent<SpriteRenderer>(), GetComponent<SpriteRenderer>().color.a, .5f);
            // Editing stops once, and a delay dragged to 1.37 s counts down from the 1.4 s that
            // was shown.
            if (editRtn != null) {
                time = actualTime;
                StopCoroutine(editRtn);
                editRtn = null;
            }
            tval = time - manager.inst.GetTurnTimer();

            //if time is past pre effect time and we dont have one yet
            if (!launchedPreEffect && preEffect != null) {
                float trueTimeStart = time;
                float preEffectTimeStart = trueTimeStart - preEffectTime;
                // The pre-effect starts preEffectTime before the effect fires. With time 0.2 and
                // preEffectTime 0.5, it starts at turn timer 0 and the manager pauses for the 0.3
                // s shortfall.
                if (manager.inst.GetTurnTimer() >= preEffectTimeStart) {
                    //add a bit more to wait
                    float extraTime = preEffectTime - tval;
                    if (extraTime > 0) {
                        manager.Pause(extraTime);
                    }

                    launchedPreEffect = true;
                    if (preEffect != null) {
                        Instantiate(preEffect, transform.position, Quaternion.identity);
                    }
                }

            }

            // A pause, including one started by the pre-effect, holds the effect back. Until the
            // effect fires, stillActing is set on every step.
            if (tval <= 0 && !manager.IsPaused()) {
                DoEffect();
                Destroy(gameObject);
            } else {
                manager.stillActing = true;
            }
        }

        // With tval 1.37, the value becomes 6.85, which rounds to 7, so 1.4 s. Then bh is 10 and h
        // is 5, the line is 5 tall and centred at y 8, and the icon sits at y 26.
        actualTime = Mathf.Round(tval * TSCALE) / TSCALE;
        float bh = 3 + actualTime * TSCALE;
        float h = bh / 2;
        float uh = 3 + (h);
        float upperOfTimeBar = (3 + h + h + (13f));
        line.transform.localScale = new Vector3(.5f, (h), 1);
        line.transform.localPosition = new Vector3(0, uh, 0);
        powerSprite.transform.localPosition = new Vector3(0, upperOfTimeBar, 0);
        powerSprite.GetComponent<menuButton>().SetHome(new Vector3(0, upperOfTimeBar, 0));

        if (manager.GetCurrentState() == 1) {
            // While the countdown runs, the label shows the time left in 0.1 s steps.
            num.text = (Mathf.Round(tval * 10) / 10f).ToString();


        } else {
            num.text = actualTime.ToString();
        }
        if (powerSprite.sprite == null) {
            num.transform.localPosition = new Vector3(-4, 0, 0);
        } else {
            num.transform.localPosition = numLoc;
        }



    }
    public void SetTime(float t) {
        time = t;
    }
    bool dragging = false;
    bool timing = false;
    /// <summary>
    /// Each frame it checks the drag collider first, then the icon's time collider. A press on
    /// either stays in an inner loop until the left button is released.
    /// </summary>
    IEnumerator EditRtn() {
        dragging = false;
        timing = false;
        GetComponent<menuButton>().overrideCam = Camera.main;
        while (true) {
            yield return null;
            Vector2 mp = camScript.GetMousePos();
            if (dragCol.OverlapPoint(mp)) {
                if (draggable && FInput.GetMouseButtonDown(0)) {
                    dragging = true;
                    Vector2 disp = (Vector2)transform.position - mp;
                    while (true) {
                        yield return null;
                        if (!FInput.GetMouseButton(0)) {
                            break;
                        }
                        mp = camScript.GetMousePos();
                        transform.position = mp + disp;
                        GetComponent<menuButton>().SetHome(transform.position);

                    }
                    dragging = false;
                } else if (FInput.GetMouseButtonDown(1) || DoubleClicked()) {
                    Remove();
                    yield return null;
                }
            }

            if (timeable && timeCol.OverlapPoint(mp)) {
                tools.MoveAlphaTo(powerSprite, 1, Time.deltaTime * 4);
                tools.MoveAlphaTo(num, 1, Time.deltaTime * 4);
                if (FInput.GetMouseButtonDown(0)) {
                    interacting = this;
                    timing = true;
                    float start = mp.y;
                    time = actualTime;
                    float tstart = time;
                    while (true) {
                        yield return null;
                        if (!FInput.GetMouseButton(0)) {
                            break;
                        }
                        mp = camScript.GetMousePos();
                        // Moving the mouse up 2.5 units from a delay of 1 s gives 1.5 s.
                        time = tstart + (mp.y - start) / TSCALE;
                        time = Mathf.Clamp(time, 0, 5);

                    }
                    interacting = null;
                    timing = false;
                } else if (FInput.GetMouseButtonDown(1) || DoubleClicked()) {
                    Remove();
                    yield break;
                }
            } else {
                tools.MoveAlphaTo(powerSprite, .3f, Time.deltaTime * 4);
                tools.MoveAlphaTo(num, .3f, Time.deltaTime * 4);
            }
        }
    }

    void LateUpdate() {
        if (radial != null) {
            // The reticle eases toward the marker and keeps its own z.
            radialReticlePos = Vector2.Lerp(radialReticlePos, transform.position, Time.deltaTime * 12);
            radial.transform.position = new Vector3(radialReticlePos.x, radialReticlePos.y, radial.transform.position.z);
        }
    }

    void Remove() {
        soundPlayer.PlayFromResources("VisionSounds/flash0", .4f);
        // Gives one use back to the owning ability, floored at zero.
        parent.usesSoFar--;
        if (parent.usesSoFar < 0) {
            parent.usesSoFar = 0;
        }
        Destroy(gameObject);
    }

    float clickTimer = 0;
    bool DoubleClicked() {
        return clickTimer > 0 && GetComponent<menuButton>().ClickOn();
    }
}
