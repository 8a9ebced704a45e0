/*
 * Draws a unit's intent indicator: a row of four fading, scrolling dots from the unit's home
 * toward its aggro target, investigation point or queued path, plus a line to the aggro target
 * while the unit is hovered or selected. Update runs DoUpdate each frame while the parent exists.
 * DoUpdate sorts the unit's first ability next turn into attack, guard or heal, blinks the dot
 * colour on a timer, and hands guard and heal to the radial spinner instead of the dots.
 * LateUpdate manages only the line renderer. Once the parent is gone, the dots and this object are
 * destroyed.
 */
using UnityEngine;

public class aggroPointer : MonoBehaviour
{
    public unit parent;
    /// <summary>
    /// Scales dir when the dot target is built. dir is a raw displacement, not normalized, so the
    /// target lies 16 times that displacement from home.
    /// </summary>
    float range = 16f;
    private Vector2 dir = Vector2.one;
    private Sprite[] angles;
    int numDots = 4;
    public Color dotColor;
    /// <summary>
    /// Copy of the inspector dotColor taken in Start; attack blinking lerps back to it.
    /// </summary>
    private Color originalColor;
    public Color roamColor1, roamColor2, investigateColor = Color.yellow;
    /// <summary>
    /// Scroll offset of the first dot from home. It grows by 15 × unit.dt() per frame and wraps at
    /// 4, which equals the dot spacing, so the row loops without a visible jump.
    /// </summary>
    float t;
    Transform[] dots;
    /// <summary>
    /// Blink timer. It counts down and the colour switches while it is below 0.325. When it drops
    /// under zero, 0.65 is added, so each cycle spends half its time on each colour.
    /// </summary>
    float ct = 1f;
    /// <summary>
    /// Makes the first DoUpdate only hide the spinner's dots (when they exist) and draw nothing
    /// else.
    /// </summary>
    bool firstUpdate = true;

    public GameObject dotObject;

    private LineRenderer lr;

    /// <summary>
    /// Extra offset added to the dot target; Start sets it to zero.
    /// </summary>
    private Vector2 parentDisp;

    private GameObject dotHolder;
    /// <summary>
    /// Radial reticle shown instead of the dots when the next ability is a guard or a heal.
    /// </summary>
    public radialReticle spinner;

    /// <summary>
    /// DoUpdate sets these from the next-turn ability. During execution they keep the values left
    /// by the last planning frame.
    /// </summary>
    private bool planned, parentHasAttack, parentHasGuard, parentHasHeal;

    /// <summary>
    /// Ability seen on the previous DoUpdate, compared with the current one to detect a change of
    /// plan.
    /// </summary>
    private ability usingThis;

    /// <summary>
    /// The parent's first ability next turn; it decides between dots, spinner or nothing.
    /// </summary>
    public ability ParentHasAbility()
    {
        return parent.FirstAbilityNextTurn();
    }

    /// <summary>
    /// Builds the dot row: an inactive dotHolder child at the pointer's origin, holding numDots
    /// instances of dotObject.
    /// </summary>
    void Start()
    {
        lr = GetComponentInChildren<LineRenderer>();
        
        originalColor = dotColor;

        angles = Resources.LoadAll<Sprite>("aggroPointer");

        // Destroy takes effect at the end of the frame, so the rest of Start still runs after this
        // call.
        if (parent == null)
        {
            Destroy(this.gameObject);
        }

        // The spinner starts with its dots hidden; DoUpdate turns them on only for a guard or
        // heal.
        spinner.deactivateDotHolderOnStart = true;

        parentDisp = Vector2.zero;

        dotHolder = new GameObject("dotHolder");

        dotHolder.transform.parent = this.transform;

        dotHolder.transform.localPosition = Vector3.zero;

        dots = new Transform[numDots];

        // The holder stays inactive until DoUpdate finds something to point at.
        dotHolder.SetActive(false);

        for (int i = 0; i < numDots; i++)
        {
            dots[i] = Instantiate(dotObject).transform;

            dots[i].transform.position = Vector3.zero;

            dots[i].transform.parent = dotHolder.transform;
        }
    }

    /// <summary>
    /// The parent is checked every frame; once it is null, EraseDots removes the dots and this
    /// object.
    /// </summary>
    void Update()
    {
        if (parent != null)
            DoUpdate();
        else
            EraseDots();
        
    }

    /// <summary>
    /// Handles only the line renderer; the dots are placed in Update.
    /// </summary>
    private void LateUpdate()
    {
        if (parent == null)
            return;

        // No line or dots while turns execute or while the parent is concealed.
        if (manager.GetCurrentState() == TurnState.executing || parent.Concealed())
        {
            lr.enabled = false;

            dotHolder.SetActive(false);

            return;
        }

        // The line shows only for units off team 0 that the player is hovering or has selected (as
        // a unit or an enemy), and only while they have an aggro target.
        if (parent.team != 0 && (player.inst.highlighting == parent || player.inst.selected == parent || player.inst.enemySelected == parent))
        {
            lr.enabled = true;

            if (parent.aggroTarget != null)
            {
                lr.SetPositions(new Vector3[] { parent.GetHome(), parent.aggroTarget.transform.position });
            }

            else
            {
                lr.enabled = false;

                return;
            }

            // The line runs from 0.7 alpha at the unit's home to 0.1 at the target, in the current
            // dot colour.
            Color lrCol = new Color(dotColor.r, dotColor.g, dotColor.b, 0.7f);

            lr.startColor = lrCol;

            lr.endColor = new Color(lrCol.r, lrCol.g, lrCol.b, 0.1f);
        }

        else
        {
            lr.enabled = false;
        }
    }

    void EraseDots()
    {
        for (int i = 0; i < dots.Length; i++)
        {
            Destroy(dots[i].gameObject);
        }

        Destroy(this.gameObject);
    }

    /// <summary>
    /// DoUpdate calls this while turns execute. It scales the pointer to zero and turns the line
    /// off, so nothing shows during execution.
    /// </summary>
    void JustVisualUpdate()
    {
        if (manager.GetCurrentState() == TurnState.executing)
        {
            transform.localScale = Vector3.zero;

            lr.enabled = false;

            return;
        }

        transform.localScale = Vector3.one;

        if (!parentHasAttack && parent.aggroTarget == null && !parent.MovingNextTurn())
        {
            return;
        }

        if (parent.PlayerIsCommander() || !parent.VisibleToTeam(player.Team()))
        {
            transform.localScale = Vector3.zero;

            return;
        }

        if (parent.currentAI != null)
            if (!parent.currentAI.discloseActions)
            {
                transform.localScale = Vector3.zero;

                return;
            }

        if (parentHasAttack)
        {
            ct -= unit.dt() * 2f;

            if (ct < 0.325f)
            {
                dotColor = Color.Lerp(dotColor, investigateColor, Time.deltaTime * 8f);
            }

            else
            {
                dotColor = Color.Lerp(dotColor, originalColor, Time.deltaTime * 8f);
            }

            if (ct < 0f)
            {
                ct += 0.65f;
            }
        }

        else if (parent.MovingNextTurn())
        {
            ct -= unit.dt();

            if (ct < 0.325f)
            {
                dotColor = Color.Lerp(dotColor, roamColor1, Time.deltaTime * 5f);
            }

            else
            {
                dotColor = Color.Lerp(dotColor, roamColor2, Time.deltaTime * 5f);
            }



            if (ct < 0f)
            {
                ct += 0.65f;
            }
        }

        else if (!parentHasGuard && !parentHasHeal)
        {
            transform.localScale = Vector3.zero;
        }

        t += unit.dt() * 15f;

        float speedOfDots = 4f;

        if (t > speedOfDots)
        {
            t -= speedOfDots;
        }

        if (parent.aggroTarget != null || parent.MovingNextTurn())
        {
            if (parentHasAttack)
            {
                if (parent.aggroTarget == null)
                {
                    if (parent.Investigating())
                    {
                        dir = parent.investigationTarget - parent.GetHome();
                    }

                    else if (parent.queuePoints > parent.currentPoint + 3)
                    {
                        dir = parent.queue[parent.currentPoint + 2].position - parent.GetHome();
                    }

                    else
                        dir = parent.LastQueuePoint().position - parent.GetHome();

                }
                else
                    dir = (Vector2)parent.aggroTarget.transform.position - parent.GetHome();
            }
            else if (parentHasGuard || parentHasHeal)
            {
                dotHolder.SetActive(false);

                spinner.dotHolder.SetActive(true);
            }

            else if (manager.GetCurrentState() == TurnState.drag || parent.moving)
            {
                dotHolder.SetActive(true);

                if (parent.Investigating())
                {
                    dir = parent.investigationTarget - parent.GetHome();
                }

                else if (parent.queuePoints > parent.currentPoint + 3)
                {
                    dir = parent.queue[parent.currentPoint + 2].position - parent.GetHome();
                }

                else
                    dir = parent.LastQueuePoint().position - parent.GetHome();
            }

            else
            {
                dotHolder.SetActive(false);
            }

            Vector2 target = parent.GetHome() + parentDisp + dir * range;

            PlaceDots(target, speedOfDots);
        }

        else if (parentHasAttack)
        {
            Vector2 target = ParentHasAbility().clickPos;

            PlaceDots(target, speedOfDots);
        }
    }

    /// <summary>
    /// Places the dots from the unit's home toward target, speedOfDots apart and scrolled by t, each
    /// fading by 1/numDots.
    /// </summary>
    void PlaceDots(Vector2 target, float speedOfDots)
    {
        // The first dot sits t units from home on the way to target, so it slides forward as t
        // grows. MoveTowards never passes target, so any dots that reach it stack there.
        Vector2 initial = Vector2.MoveTowards(parent.GetHome(), target, t);

        int index = 0;

        float alpha = 1f;

        while (index < dots.Length)
        {
            dots[index].transform.position = tools.RoundVector(initial);

            dots[index].GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;

            dots[index].GetComponent<SpriteRenderer>().color = new Color(dotColor.r, dotColor.g, dotColor.b, alpha);

            index++;

            // With numDots at 4, the dot alphas are 1, 0.75, 0.5 and 0.25.
            alpha = 1f - (float)index / (float)numDots;

            // Each dot lies speedOfDots (4) past the previous one. This is the same distance at
            // which t wraps, so the scrolling row repeats seamlessly.
            initial = Vector2.MoveTowards(initial, target, speedOfDots);
        }
    }

    /// <summary>
    /// Runs in a fixed order: first-frame skip, execution, unplanned AI, ability classification,
    /// visibility and colour, then dot placement.
    /// </summary>
    void DoUpdate()
    {
        if (firstUpdate)
        {
            if (spinner.dotHolder != null)
                spinner.dotHolder.SetActive(false);

            firstUpdate = false;

            return;

        }

        if (manager.GetCurrentState() == TurnState.executing)
        {
            planned = false;

            JustVisualUpdate();

            return;
        }

        // Without an AI that has finished planning, everything is hidden and the attack flag is
        // cleared, so no stale pointer stays on screen.
        if (parent.currentAI == null || !parent.currentAI.planned)
        {
            planned = false;

            transform.localScale = Vector3.zero;

            dotHolder.SetActive(false);

            spinner.dotHolder.SetActive(false);

            parentHasAttack = false;

            return;
        }

        if (usingThis != ParentHasAbility())
        {
            planned = false;
        }

        ability currentAbility1 = ParentHasAbility();

        usingThis = currentAbility1;

        // Attack means any ability that is neither guard nor heal. A null ability clears all three
        // flags.
        parentHasAttack = currentAbility1 != null && !currentAbility1.guard && !currentAbility1.isHeal;

        parentHasGuard = currentAbility1 != null && currentAbility1.guard;

        parentHasHeal = currentAbility1 != null && currentAbility1.isHeal;

        planned = true;

        transform.localScale = Vector3.one;

        // While PlayerIsCommander() holds, the pointer is scaled to zero and the display branches
        // below are skipped. Dot positions are still updated further down.
        if (parent.PlayerIsCommander())
        {
            transform.localScale = Vector3.zero;
        }

        else if (parentHasAttack)
        {
            dotHolder.SetActive(true);

            spinner.dotHolder.SetActive(false);

            // Attack blink: ct drops at 2 × unit.dt(), so one 0.65 cycle lasts 0.325 units of
            // unit.dt(). The colour heads toward investigateColor in the lower half and back to
            // originalColor in the upper half.
            ct -= unit.dt() * 2f;

            if (ct < 0.325f)
            {
                dotColor = Color.Lerp(dotColor, investigateColor, Time.deltaTime * 8f);
            }

            else
            {
                dotColor = Color.Lerp(dotColor, originalColor, Time.deltaTime * 8f);
            }

            if (ct < 0f)
            {
                ct += 0.65f;
            }
        }

        else if (parentHasGuard || parentHasHeal)
        {
            dotHolder.SetActive(false);

            spinner.dotHolder.SetActive(true);
        }

        else if (parent.aggroTarget != null || parent.MovingNextTurn())
        {
            dotHolder.SetActive(true);

            // Aggro or movement without an ability uses a flat roamColor1, with no blinking.
            dotColor = roamColor1;

            spinner.dotHolder.SetActive(false);
        }

        else
        {
            transform.localScale = Vector3.zero;

            dotHolder.SetActive(false);

            spinner.dotHolder.SetActive(false);
        }

        // Example: t at 3.9 plus a step of 0.3 gives 4.2, which wraps to 0.2.
        t += unit.dt() * 15f;

        float speedOfDots = 4f;

        if (t > speedOfDots)
        {
            t -= speedOfDots;
        }

        // For attacks, dir comes first from the aggro target. Failing that, it uses the
        // investigation point, then the queue point two after currentPoint when queuePoints
        // exceeds currentPoint + 3, and otherwise the last queue point.
        if (parent.aggroTarget != null || parent.MovingNextTurn())
        {
            if (parentHasAttack)
            {
                if (parent.aggroTarget == null)
                {
                    if (parent.Investigating())
                    {
                        dir = parent.investigationTarget - parent.GetHome();
                    }

                    else if (parent.queuePoints > parent.currentPoint + 3)
                    {
                        dir = parent.queue[parent.currentPoint + 2].position - parent.GetHome();
                    }

                    else
                        dir = parent.LastQueuePoint().position - parent.GetHome();

                }
                else
                    dir = (Vector2)parent.aggroTarget.transform.position - parent.GetHome();
            }
            else if (parentHasGuard || parentHasHeal)
            {
                dotHolder.SetActive(false);

                spinner.dotHolder.SetActive(true);
            }

            else if (manager.GetCurrentState() == TurnState.drag || parent.moving)
            {
                if (parent.Investigating())
                {
                    dir = parent.investigationTarget - parent.GetHome();
                }

                else if (parent.queuePoints > parent.currentPoint + 3)
                {
                    dir = parent.queue[parent.currentPoint + 2].position - parent.GetHome();
                }

                else
                    dir = parent.LastQueuePoint().position - parent.GetHome();
            }

            else
            {
                dotHolder.SetActive(false);
            }

            // Since dir is not normalized, a point 5 units from home with range 16 puts the target
            // 80 units out (plus parentDisp). The four dots cover at most t + 12 units of that.
            Vector2 target = parent.GetHome() + parentDisp + dir * range;

            PlaceDots(target, speedOfDots);
        }

        else if (parentHasAttack)
        {
            Vector2 target = currentAbility1.clickPos;

            PlaceDots(target, speedOfDots);
        }
    }
}
