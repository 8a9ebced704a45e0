/*
 * Fades in a small tag showing an enemy unit's health and defense numbers. It shows when the state
 * is 0, the unit is on another team and visible to the player's team, and the player's selected
 * unit is aiming an ability. Start finds the unit through the healthBar on the parent transform.
 * Update decides whether to show and fills in the text and layout; LateUpdate moves the main
 * sprite's alpha toward 1 or 0.
 */
using UnityEngine;

public class HealthDetailsTag : MonoBehaviour
{
    healthBar hb;
    unit self;

    public SpriteRenderer main;

    public TextMesh healthTex;
    public TextMesh defTex;

    public GameObject hp;
    public GameObject def;
    public GameObject barLeft;
    public GameObject barRight;

    bool showing;

    private void Awake()
    {
        // Forces this object active so it keeps running even when placed inactive.
        gameObject.SetActive(true);

        tools.SetAlpha(main, 0);
    }

    private void Start()
    {
        hb = transform.parent.GetComponent<healthBar>();
        self = hb.parent;

        tools.SetAlpha(main, 0);
    }

    void Update()
    {
        bool showStats = false;
        if (manager.GetCurrentState() == 0)
        {
            // The tag is only for other teams' units that the player's team can currently see.
            if (self.team != player.Team() && self.VisibleToTeam(player.Team()))
            {
                if (player.inst.selected != null && player.inst.selected.aimingPower != null)
                {
                    ability ab = player.inst.selected.aimingPower;
                    showStats = true;
                }
            }
        }
        if (showStats)
        {
            // Text and layout are set only when the tag goes from hidden to shown. Health or
            // defense changes while it stays up are not shown until it hides and shows again.
            if (!showing)
            {
                showing = true;
                healthTex.text = self.health.ToString();
                defTex.text = self.repMan.Defense().ToString();

                // With no defense, the defense icon is hidden and the other parts shift 5 units to
                // close the gap: hp moves from -12 to -7, barLeft from 0 to 5, barRight from -14
                // to -19.
                if (self.repMan.Defense() <= 0)
                {
                    def.gameObject.SetActive(false);
                    hp.transform.localPosition = new Vector3(-7, 2, -0.2f);
                    barLeft.transform.localPosition = new Vector3(5, 0, 0);
                    barRight.transform.localPosition = new Vector3(-19, 0, 0);

                }
                else
                {
                    def.gameObject.SetActive(true);
                    hp.transform.localPosition = new Vector3(-12, 2, -0.2f);
                    barLeft.transform.localPosition = new Vector3(0, 0, 0);
                    barRight.transform.localPosition = new Vector3(-14, 0, 0);
                }
            }

            showing = true;
        }
        else
        {
            showing = false;
        }
    }

    private void LateUpdate()
    {
        if (showing)
        {
            // The tag fades in at rate 8 and fades out more slowly at rate 5.5.
            tools.MoveAlphaTo(main, 1, Time.deltaTime * 8);
        }
        else
        {
            tools.MoveAlphaTo(main, 0, Time.deltaTime * 5.5f);
        }
    }
}
