/*
 * Draws a unit's health bar as filled UI images and keeps it in step with the unit each frame.
 * Start sizes the bar from the unit's power ranking and sets the first fills. Update eases the
 * health, maximum, border and bleed fills toward the values mapped by Portion, follows the unit's
 * body height, picks the fill color and fades the CanvasGroup by visibility. When the unit is
 * disguised and its true team is the player's, Update steps the DisguiseAnimRtn enumerator by
 * hand. That enumerator squeezes the bar shut and open while switching between true and disguise
 * colors. parent must be set before Update runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class healthBar : MonoBehaviour
{
    /// <summary>
    /// Fill amounts are measured against a 26-pixel image, so 1 / 26 is one pixel.
    /// </summary>
    static readonly float PIXEL_HEIGHT = 26;

    [HideInInspector]
    public unit parent;

    public HealthDetailsTag details;
    
    [HideInInspector]
    public int totalHealth;
    [HideInInspector]
    public int health;
    [HideInInspector]
    public Color col;

    public Image healthImg, totalHealthImg,
        border, bleed, bleedmask;
    
    public bool isFixed;

    float maxPortion;
    /// <summary>
    /// The fill never drops below 3 of 26 pixels, so even an empty bar stays visible.
    /// </summary>
    float minPortion = 3f / PIXEL_HEIGHT;
    Vector3 home;

    public Sprite[] wider_assets;

    public healthBar_adornments adornments = null;

    CanvasGroup cg;

    Vector3 fullScale;

    Vector3 initialPosition;

    private void Awake()
    {
        // Activates the details tag so it runs even when placed inactive.
        details.gameObject.SetActive(true);

        cg = GetComponent<CanvasGroup>();
        // The bar starts invisible and is faded in by Update.
        cg.alpha = 0;
    }

    private void Start()
    {
        initialPosition = transform.localPosition;

        fullScale = transform.localScale;

        float widthAdd = 0;
        if (parent != null)
        {
            int power = parent.PowerRanking();
            // Power ranking 1 widens the bar by one pixel and ranking 2 by two; any other ranking
            // adds nothing. Example: ranking 2 gives a maxPortion of 9 / 26.
            if (power == 1)
            {
                widthAdd = 1;
            } else if (power == 2)
            {
                widthAdd = 2;
            }
        }

        maxPortion = Mathf.Floor(7 + widthAdd) / PIXEL_HEIGHT;
        if (isFixed)
        {
            // A fixed bar uses the whole image width.
            maxPortion = 1;
        }

        healthImg.color = col;
        bleed.fillAmount = maxPortion;
        // The border extends one pixel past the fill.
        border.fillAmount = maxPortion + (1 / PIXEL_HEIGHT);
        totalHealthImg.fillAmount = maxPortion;
        healthImg.fillAmount = maxPortion;

        baseHeight = transform.localPosition.y;

        // home sits 7 units below the starting local position, and Update adds the body height to
        // it.
        home = transform.localPosition + new Vector3(0, -7, 0);

        if (adornments != null)
        {
            adornments.transform.localPosition = new Vector3(0, 8 + widthAdd, 0);
            adornments.parent = parent;
            adornments.SetColor(border.color);
        }
        
        if(parent != null)
        {
            int power = parent.PowerRanking();

            // Rankings 1 and 2 both take wider_assets[0] for the fills and wider_assets[1] for the
            // border.
            if (power == 1 || power == 2)
            {
                totalHealthImg.sprite = wider_assets[0];
                healthImg.sprite = wider_assets[0];
                bleed.sprite = wider_assets[0];
                bleedmask.sprite = wider_assets[0];
                border.sprite = wider_assets[1];
            }
            else if(power == 2)
            {
                totalHealthImg.sprite = wider_assets[2];
                healthImg.sprite = wider_assets[2];
                bleed.sprite = wider_assets[2];
                bleedmask.sprite = wider_assets[2];
                border.sprite = wider_assets[3];
            }
        }
    }

    private void OnEnable()
    {
        // If the disguise animation was running when the bar was disabled, the scales are reset
        // and the enumerator restarts from the beginning.
        if (disguise_anim_rtn != null)
        {
            Vector3 one = Vector3.one;
            border.transform.localScale = one;
            totalHealthImg.transform.localScale = one;
            healthImg.transform.localScale = one;
            disguise_anim_rtn = null;
            disguise_anim_rtn = DisguiseAnimRtn();
        }
    }

    /// <summary>
    /// Gets true_team color while the player is not looking at the unit's true cid.
    /// </summary>
    public Color GetTeamColor(bool _true = false)
    {
        // By default this uses the disguise team and cid; passing true uses the true ones. Without
        // a network client the color comes from the manager by team; otherwise it comes from the
        // cid.
        int team = parent.VisualTeam();
        int cid = parent.DisguiseCID();
        if (_true)
        {
            team = parent.TrueTeam();
            cid = parent.cid();
        }
        if (NetGamesClient.inst == null)
        {
            return manager.GetTeamColor(team, parent.commandable, parent.potentialAlly);
        }
        return NetGamesClient.ColorFromCID(cid, team);
    }

    float baseHeight;

    System.Collections.IEnumerator disguise_anim_rtn;

    /// <summary>
    /// Update advances this by calling MoveNext once per frame, so each yield waits exactly one
    /// Update. Each cycle holds the color for 0.5 s, squeezes the width to zero, switches color,
    /// expands back, and then flips from_reg so the next pass runs the other way.
    /// </summary>
    [HideInInspector]
    IEnumerator DisguiseAnimRtn()
    {
        bool from_reg = true;

        bool bb = true;

        while (true)
        {
            yield return 1;

            float t = 0.5f;
            while (t > 0)
            {
                t -= Time.deltaTime;
                int src_team = parent.team;
                // On the first pass, src_team is the unit's own team, so the true color holds; on
                // alternate passes, the visual team decides.
                if (!from_reg)
                {
                    src_team = parent.VisualTeam();
                }
                healthImg.color = GetTeamColor(src_team == parent.team);
                yield return 1;
            }

            t = 1;
            while(t > 0)
            {
                int dish_team = parent.team;
                if (!from_reg)
                {
                    dish_team = parent.TrueTeam();
                }
                healthImg.color = GetTeamColor(dish_team == parent.team);

                // Collapsing at 16 per second takes about 1/16 s, roughly 4 frames at 60 fps.
                t -= Time.deltaTime * 16;

                if(t < 0)
                {
                    t = 0;
                }

                // Collapsing scales from the bar's recorded full scale, while the expansion below
                // builds up to Vector3.one.
                Vector3 sc = fullScale;

                sc.x *= t;
                border.transform.localScale = sc;
                totalHealthImg.transform.localScale = sc;
                healthImg.transform.localScale = sc;

                yield return 1;
            }

            healthImg.color = GetTeamColor();

            while (t < 1)
            {
                int dish_team = parent.VisualTeam();
                if (!from_reg)
                {
                    dish_team = parent.team;
                }
                healthImg.color = GetTeamColor(dish_team == parent.team);

                t += Time.deltaTime * 16;

                if (t > 1)
                {
                    t = 1;
                }

                Vector3 sc = Vector3.one;

                sc.x *= t;
                border.transform.localScale = sc;
                totalHealthImg.transform.localScale = sc;
                healthImg.transform.localScale = sc;

                yield return 1;
            }

            from_reg = !from_reg;
        }
    }

    private void Update()
    {
        if (disguise_anim_rtn != null)
        {
            disguise_anim_rtn.MoveNext();
        }

        health = parent.health;
        totalHealth = parent.totalHealth;

        int maxHealth = parent.AbsoluteFullHealth();

        // A lerp factor of deltaTime * 4 moves each fill about that fraction of the way to its
        // target every frame.
        healthImg.fillAmount = Mathf.Lerp(healthImg.fillAmount, Portion(health), Time.deltaTime * 4);
        totalHealthImg.fillAmount = Mathf.Lerp(totalHealthImg.fillAmount, Portion(maxHealth), Time.deltaTime * 4);
        border.fillAmount = Mathf.Lerp(border.fillAmount, Portion(maxHealth) + (1 / PIXEL_HEIGHT), Time.deltaTime * 4);
        bleed.fillAmount = Mathf.Lerp(bleed.fillAmount, Portion(totalHealth), Time.deltaTime * 4);
        // The bleed mask covers exactly what the health fill leaves uncovered.
        bleedmask.fillAmount = 1 - healthImg.fillAmount;
        transform.localPosition = home + new Vector3(0, parent.drawer.drawBodyHeight, 0);
        

        // If the bar ends up under another transform, it is put back under the unit at its
        // original local position.
        if (transform.parent != parent.transform)
        {
            Debug.Log("Reparenting...?");
            transform.parent = parent.transform;
            transform.localPosition = initialPosition;
        }

        // detect that the unit has begun to take a disguise
        if (parent.Disguised() && parent.TrueTeam() == player.Team())
        {
            // Creates the enumerator only once, so the animation is not restarted every frame.
            if (disguise_anim_rtn == null)
            {
                disguise_anim_rtn = DisguiseAnimRtn();
            }
        }
        else if(disguise_anim_rtn != null)
        {
            // When the disguise ends, the animation is dropped, the scales are restored, and the
            // color goes back to the visual team's color.
            disguise_anim_rtn = null;

            Vector3 one = Vector3.one;
            border.transform.localScale = one;
            totalHealthImg.transform.localScale = one;
            healthImg.transform.localScale = one;

            healthImg.color = GetTeamColor(false);
        }
        else
        {
            // Without a disguise, the true color is used only when the player counts as an ally.
            healthImg.color = GetTeamColor(parent.PlayerIsAlly(false));
        }

        bool hide = false;
        if (HideUIElements.HideHealthTags())
        {
            hide = true;
        }

        if (!hide && parent.VisibleToTeam(player.Team()))
        {
            // Visible to both teams gives full alpha. Visible only to the player's team gives a
            // pulse of 0.25 ± 0.08, between 0.17 and 0.33.
            if (parent.VisibleToTeam(1 - player.Team()))
            {
                cg.alpha = tools.MoveFloatTowards(cg.alpha, 1, Time.deltaTime * 2);
            }
            else
            {
                cg.alpha = tools.MoveFloatTowards(cg.alpha, 0.25f + (Mathf.Sin(Time.timeSinceLevelLoad * 4)) * 0.08f, Time.deltaTime * 7);
            }
            
        }
        else
        {
            cg.alpha = tools.MoveFloatTowards(cg.alpha, 0, Time.deltaTime * 2);
        }

    }

    bool ShouldHop()
    {
        return (parent.PlayerIsCommander(false) && parent.spendingLeft > 0) || (manager.GetCurrentState() == 1 && parent.StillMoving()) || parent.MovingNextTurn();
    }

    // Converts health scale for UI
    float Portion(int hp)
    {
        // Example: full health 10, hp 5, ranking 0. That gives f = 0.5 and a fill of 3/26 + 4/26 ×
        // 0.5 = 5/26. Zero or negative hp gives 3/26, and hp above full health gives 7/26.
        float f = ((float)hp) / (float)parent.AbsoluteFullHealth();

        f = Mathf.Clamp(f, 0, 1);
        return minPortion + (maxPortion - minPortion) * f;
    }

    public void Bleed()
    {
    }

    public void UpdateHealth(int health)
    {
        // Update overwrites this from parent.health every frame.
        this.health = health;
    }
}
