/*
 * Colours the three parts of a tag from one base colour at Start. A team other than -1 takes its
 * colour from manager.GetTeamColor; otherwise col is used as set.
 */
using UnityEngine;

public class peaceHealthTag : MonoBehaviour
{
    public int team = -1;
    public bool commandable;
    public bool potentialAlly;

    public SpriteRenderer sr;
    public SpriteRenderer border;
    public SpriteRenderer underside;

    public Color col = Color.white;

    private Color srC;
    private Color bC;
    private Color uC;

    // Start is called before the first frame update
    void Start()
    {
        if (team != -1) {
            col = manager.GetTeamColor(team, commandable, potentialAlly);
        }
        srC = tools.ColorPow(col, 0.8f);
        bC = tools.ColorPow(col, 0.15f);
        // Half of each channel and fully opaque, so white gives (0.5, 0.5, 0.5, 1).
        uC = new Color(col.r / 2f, col.g / 2f, col.b / 2f, 1); 

        sr.color = srC;
        border.color = bC;
        underside.color = uC;
    }
}
