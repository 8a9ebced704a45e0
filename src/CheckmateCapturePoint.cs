/*
 * Drives the visuals and tooltip of a single capture point, and reports which units stand inside
 * it. team_occupying holds its state: -1 means unoccupied, -2 means contested, and a value of 0 or
 * more is the holding team. Each frame Update turns that state into the crown's colour and wobble,
 * the reticle's spin speed and colour, and tooltip text that depends on the current game mode. The
 * object is a static singleton, and it deactivates itself at Start when no game mode manager
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;


public class CheckmateCapturePoint : MonoBehaviour
{
    public SpriteRenderer crown;
    /// <summary>
    /// The crown's starting colour, restored whenever the point becomes unoccupied again.
    /// </summary>
    private Color crownColor;
    public static CheckmateCapturePoint inst;
    private radialReticle radial;
    public float radius = 32f;
    [HideInInspector]
    public int team_occupying = -1;
    [HideInInspector]
    public float crownsize = 1f;

    /// <summary>
    /// Half-transparent black, shown on the crown while the point is contested (team_occupying ==
    /// -2).
    /// </summary>
    Color contested = new Color(0, 0, 0, 0.5f);

    void Awake()
    {
        crownsize = 1f;
        radial = GetComponent<radialReticle>();
        inst = this;
        crownColor = crown.color;
        // Both hover components are pointed at the same camera from camScript, so hovering lines
        // up with what that camera renders.
        crown.GetComponent<menuButton>().overrideCam = camScript.Cam();
        GetComponent<menuMouseOver>().overrideCam = camScript.Cam();
    }

    void Start()
    {
        radial.radius = radius;
        if (NetGamesMap.inst != null)
        {
            // Re-parents the point under the map object when one exists.
            transform.parent = NetGamesMap.inst.transform;
        }
        if (NetGamemodeManager.current != null)
        {
            inst = this;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        //Crown Size:
        crown.transform.localScale = Vector3.Lerp(crown.transform.localScale, Vector3.one * (1f + crownsize * .65f), Time.deltaTime * 4f);

        //Check gamemode:
        if (NetGamemodeManager.current != null)
        {
            GetComponent<menuMouseOver>().enabled = true;
            if (NetGamemodeManager.current is NetGamemodeManager.Checkmate)
            {
                if (team_occupying < 0)
                {
                    // When unoccupied, the crown wobbles only if the point is contested (-2).
                    // Plain -1 leaves it still.
                    crown.GetComponent<menuButton>().wobble = (team_occupying == -2);
                    crown.color = crownColor;
                    GetComponent<menuMouseOver>().defaultText = "Capture Point:\nUnoccupied.\nOccupy the capture point with your LORD.";
                    if (team_occupying == -2)
                    {
                        //Contested!
                        crown.color = contested;
                        GetComponent<menuMouseOver>().defaultText = "Capture Point:\nContested by enemy units.";
                    }
                }
                else
                {
                    crown.GetComponent<menuButton>().wobble = true;
                    // Colours the crown with the holding team's colour, passing the team ID as
                    // both arguments.
                    crown.color = NetGamesClient.ColorFromCID(team_occupying, team_occupying);
                    if (team_occupying == player.Team())
                    {
                        GetComponent<menuMouseOver>().defaultText = "Capture Point:\nHeld by you.\nHold it for a full turn to win.";
                    }
                    else
                    {
                        GetComponent<menuMouseOver>().defaultText = "Capture Point:\nHeld by enemy.\nMove your units into the circle to\ncontest it.";
                    }
                }
            }
            else if (NetGamemodeManager.current is NetGamemodeManager.Coop_Holdout)
            {
                if (team_occupying < 0)
                {
                    crown.GetComponent<menuButton>().wobble = (team_occupying == -2);
                    crown.color = crownColor;
                    GetComponent<menuMouseOver>().defaultText = "Capture Point:\nUnoccupied.\nPrevent enemies from occupying the point uncontested.";
                    if (team_occupying == -2)
                    {
                        //Contested!
                        crown.color = contested;
                        GetComponent<menuMouseOver>().defaultText = "Capture Point:\nContested by both teams.";
                    }
                }
                else
                {
                    crown.GetComponent<menuButton>().wobble = true;
                    crown.color = NetGamesClient.ColorFromCID(team_occupying, team_occupying);
                    if (team_occupying == player.Team())
                    {
                        GetComponent<menuMouseOver>().defaultText = "Capture Point:\nHeld by you.";
                    }
                    else
                    {
                        GetComponent<menuMouseOver>().defaultText = "Capture Point:\nHeld by enemy.\nMove your units into the circle to\ncontest it.";
                    }
                }
            }
        }
        else
        {
            GetComponent<menuMouseOver>().enabled = false;
        }
        radial.SetColor(crown.color);
        radial.degreesPerSecond = 50f;
        // The reticle spins at 100°/s for any occupied or contested state, and at 50°/s only when
        // team_occupying is -1.
        if (team_occupying != -1) radial.degreesPerSecond = 100f;
        // This runs last, so its result is what stays in effect for the frame. The tooltip is
        // active only when the player is neither highlighting nor selecting anything.
        GetComponent<menuMouseOver>().enabled = player.inst.highlighting == null && player.inst.selected == null;
    }

    /// <summary>
    /// Scans every registered behaviour and keeps the units that are non-null, alive, active, and
    /// within radius of the point in 2D. The bound is inclusive: with a radius of 32, a unit
    /// exactly 32 away is counted. It returns an empty list when none qualify.
    /// </summary>
    public List<unit> QueryUnitsInPoint()
    {
        List<unit> set = new List<unit>();
        for (int i = 0; i < gameStateIndex.GetBehaviourList().Count; i++)
        {
            if (!(gameStateIndex.GetBehaviourList()[i] is unit)) continue;
            unit test = (unit)gameStateIndex.GetBehaviourList()[i];
            if (test == null) continue;
            if (test.Dead()) continue;
            if (!test.gameObject.activeSelf) continue;
            if ((test.Pos() - (Vector2)transform.position).magnitude <= radius)
            {
                set.Add(test);
            }
        }
        return set;
    }
}
