/*
 * Sprite-based unit health tag that tints its parts from one base color and picks a health sprite
 * by thirds of health. RefreshColor derives the fill, border and underside colors from col, and
 * UpdateHealth picks the sprite for a new health value. For the player's own team, Update darkens
 * the fill while the unit is concealed and, in state 0, sets alpha from the unit's remaining
 * spending. For other teams, it fades the tag with visibility, glows while the unit has an aggro
 * or investigation target, and bobs the tag when queuePoints is positive. The glow and bob timers
 * are static and shared by every tag. prevTimer, copied in LateUpdate, lets only the first tag
 * updated in a frame advance them.
 */
using UnityEngine;

public class healthBarDeprec : MonoBehaviour
{
    public Color col;
    public SpriteRenderer border, underside,
        atk, def, hea, inter;

    SpriteRenderer sr;
    Color blk = Color.black;
    
    public Sprite[] tex;

    int currentCooldown;

    public unit parent;

    public int health, totalHealth;

    Color srC, bC, uC;

    public SpriteRenderer glow;

    Sprite borderSprite;

    public HealthDetailsTag details;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        borderSprite = border.sprite;
        details.gameObject.SetActive(true);
    }

    public void Bleed()
    {
    }

    public void RefreshColor()
    {
        srC = tools.ColorPow(col, 0.8f);
        bC = tools.ColorPow(col, 0.15f);
        // The underside is col at half strength per channel, with full alpha.
        uC = new Color(col.r / 2, col.g / 2, col.b / 2, 1);
        sr.color = srC;
        border.color = bC;
        underside.color = uC;
    }

    private void Start()
    {
        RefreshColor();
    }

    public void UpdateHealth(int newHealth)
    {
        health = newHealth;

        if (health == totalHealth)
        {
            // Full health always uses tex[0].
            sr.sprite = tex[0];
            return;
        }

        // Example with totalHealth 9: health 7 gives 2.33, rounded up to 3, so tex[1]; health 5
        // gives 2, so tex[2]; health 1 gives 1, so tex[3]. Zero or less shows no sprite.
        int currentCooldown = Mathf.CeilToInt(((float)health / totalHealth) * 3);

        if (currentCooldown == 0)
        {
            sr.sprite = null;
            return;
        }

        sr.sprite = tex[4 - currentCooldown];
    }

    float displace;
    static float bobTimer;
    static float glowTimer;
    static float prevTimer;

    bool statUpdate;
    private void Update()
    {
        // Glow is off by default each frame; below, it is turned on only for visible enemies with
        // a target.
        glow.enabled = false;

        if (parent.team == player.Team())
        {
            displace = 0;

            if(manager.GetCurrentState() == 0)
            {
                // Don't fade the border or underside if the unit is concealed

                Color c = srC;
                if(parent.Concealed() && !parent.EnemyInVisionRange())
                {
                    c = Color.Lerp(sr.color, blk, Time.deltaTime * 8);
                }
                else
                {
                    c = Color.Lerp(sr.color, srC, Time.deltaTime * 8);
                }

                // Alpha runs from 0.15 with no spending left up to 1 with all of it. Example: half
                // left gives 0.575. Immobilized units always show full alpha.
                float alpha = parent.spendingLeft / parent.TotalSpending();
                if (parent.Immobilized())
                {
                    alpha = 1;
                }
                sr.color = new Color(c.r, c.g, c.b, 0.15f + (alpha * 0.85f));
                border.color = new Color(bC.r, bC.g, bC.b, 0.15f + (alpha * 0.85f));
                underside.color = new Color(uC.r, uC.g, uC.b, 0.15f + (alpha * 0.85f));
            }
            else
            {
                Color c = srC;
                if (parent.Concealed() && !parent.EnemyInVisionRange())
                {
                    c = Color.Lerp(sr.color, blk, Time.deltaTime * 8);
                }
                else
                {
                    c = Color.Lerp(sr.color, srC, Time.deltaTime * 8);
                }
                sr.color = c;
                border.color = bC;
                underside.color = uC;
            }
        }
        else
        {
            Color c = srC;
            // An unseen enemy's fill fades to clear, and the border and underside follow the
            // fill's alpha.
            if (!parent.VisibleToTeam(player.Team()))
            {
                c = Color.Lerp(sr.color, Color.clear, Time.deltaTime * 8);

            }
            else
            {
                c = Color.Lerp(sr.color, srC, Time.deltaTime * 8);
            }
            sr.color = c;
            border.color = new Color(bC.r, bC.g, bC.b, c.a);
            underside.color = new Color(uC.r, uC.g, uC.b, c.a);

            if (parent.VisibleToTeam(player.Team()))
            {
                // The first tag to update in a frame still sees prevTimer equal to glowTimer and
                // advances the shared timers. Later tags that frame see them differ, until
                // LateUpdate syncs them again.
                if(prevTimer == glowTimer)
                {
                    glowTimer += unit.dt() * 15;

                    bobTimer -= unit.dt();
                    if (bobTimer < 0)
                    {
                        // The bob timer loops over 0.8 s.
                        bobTimer += 0.8f;
                    }

                    statUpdate = true;
                }

                if (parent.aggroTarget != null || parent.investigationTarget != Vector2.zero)
                {
                    glow.enabled = true;
                }
                else
                {
                    glow.enabled = false;
                }

                // Before SetAlpha, this value swings between -0.25 and 0.75.
                float gs = Mathf.Sin((glowTimer + 1) / 2);

                gs = (gs * 0.5f) + 0.25f;

                tools.SetAlpha(glow, gs);

                if (parent.queuePoints > 0)
                {
                    // As the timer counts down, its four 0.2 s quarters give offsets of 2, 1, 0
                    // and 1.
                    if (bobTimer > 0.6f)
                    {
                        displace = 2;
                    }
                    else if (bobTimer > 0.4f)
                    {
                        displace = 1;
                    }
                    else if (bobTimer > 0.2f)
                    {
                        displace = 0;
                    }
                    else
                    {
                        displace = 1;
                    }
                }
                else
                {
                    displace = 0;
                }
            }
            else
            {
                displace = 0;
                glow.enabled = false;
            }
        }
        // The stat icons are turned off on every frame.
        atk.enabled = false;
        def.enabled = false;
        hea.enabled = false;
        inter.enabled = false;
        if(parent.drawer != null && parent.drawer.drawBody != null)
        {
            // Places the tag 11 units above the body's local height, plus the unit's extra height
            // and the bob offset.
            transform.localPosition = new Vector3(0, 11 + parent.drawer.drawBody.localPosition.y + parent.extraHtagHeight + displace, 0);
        }

        if (parent.team != player.inst.team)
        {
            atk.enabled = false;
            def.enabled = false;
            hea.enabled = false;
        }
    }

    public void ResetBorderSprite()
    {
        // Restores the border sprite captured in Awake.
        border.sprite = borderSprite;
    }

    private void LateUpdate()
    {
        prevTimer = glowTimer;
    }
}
