/*
 * Places a highlight marker and a use button over interactables that other code names each frame
 * through the statics toHighlight and toUse. LateUpdate reads both, positions and fades the
 * button, and clears both at its end, so the objects must set them again every frame to stay
 * shown. A left click on the button (UseClick), while the player's selected unit exists and is not
 * dragging, plans the use of toUse with that unit. uA is the button's alpha and eases toward a
 * level chosen by the state of toUse and the selected unit.
 */
using UnityEngine;

public class interactHighlight : MonoBehaviour
{
    public static interactable toHighlight; //Put the interactable script of the thing you wish to highlight in here.
    public SpriteRenderer text;  //That cool "E" thing
    public static interactHighlight inst;

    public SpriteRenderer useButton;
    /// <summary>
    /// Cleared at the end of every LateUpdate, so it holds only what was set since the last one.
    /// </summary>
    public static interactable toUse;
    public Sprite use1;
    public Sprite use2;
    float t = 2f;  //cycling over?  I dunno.  This sucks.  I hacked this together in 45 minutes.  Ugh.

    /// <summary>
    /// Use button alpha, kept between 0 and 1: 1 when usable, a floor of 0.45 while aiming, eased
    /// to 0.35 with no selected unit or while dragging, and faded to 0 with nothing to use.
    /// </summary>
    float uA;

    public TextMesh ttt;

    Vector3 buttonHome;
    Vector3 buttonUp;

    // Start is called before the first frame update
    void Awake()
    {
        inst = this;
        uA = 0;
        buttonHome = useButton.transform.localPosition;
        // Raised position, 12 units above home, used when the button would sit on the selected
        // unit.
        buttonUp = buttonHome + new Vector3(0, 12, 0);
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void LateUpdate()
    {
        // buttonHome is an offset that is added to toUse's position further down.
        Vector3 buttonPos = buttonHome;
        if (toUse!=null)
        {
            // The click is handled before the statics are cleared. It is skipped while toUse is
            // already aiming, so a second click does not plan it again.
            if (UseClick())
            {
                if (!toUse.aiming)
                {
                    toUse.PlanUse(player.inst.selected);
                    player.PermitClick();
                }
            }
        }

        //The "E" thing
        if (toHighlight == null)
        {
            // With nothing to highlight, the marker is parked far off screen instead of being
            // disabled.
            transform.position = new Vector3(100000, 0, 0);
        }
        else
        {
            transform.position = tools.RoundVector(toHighlight.transform.position,0);
            if (player.inst.selected!=null)
            {
                if ((((Vector2)toHighlight.transform.position) - player.inst.selected.truePos).magnitude<=toHighlight.range)
                {
                    text.enabled = false;
                }
                else
                {
                    text.enabled = false;
                }
                
            }
            else
            {
                text.enabled = false;
            }
        }
        //The E

        

        if (toUse == null)
        {
            //The "E" is like that.  WHY IS THIS SO HARD.
            uA-=Time.deltaTime * 10;
            // Fades out at 10 per second; for example, 0.35 reaches 0 after about 0.035 seconds.
            if (uA<0)
            {
                uA = 0;
            }
            t = 2;
            
        }
        else
        {
            if (toUse.aiming)
            {
                uA -= Time.deltaTime * 10;
                // If uA was below 0.45 when aiming began, this clamp lifts it straight to 0.45.
                if (uA < 0.45f)
                {
                    uA = 0.45f;
                }
                useButton.sprite = use2;
            }
            else if ((player.inst.selected!=null) && (!player.inst.selected.dragging))
            {
                uA += Time.deltaTime * 10;
                if (uA > 1)
                {
                    uA = 1;
                }
                // Hovering over the button shows use2, the same sprite used while aiming.
                if (useButton.GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(FInput.mousePosition))) 
                {
                    useButton.sprite = use2;

                }
                else
                {
                    useButton.sprite = use1;
                }
            }
            else
            {
                // Eases uA toward 0.35 from either side and clamps so it never overshoots.
                if (uA<0.35f)
                {
                    uA += Time.deltaTime * 10;
                    if (uA >0.35f)
                    {
                        uA = 0.35f;
                    }
                }
                else if (uA>0.35f)
                {
                    uA -= Time.deltaTime * 10;
                    if (uA <0.35f)
                    {
                        uA = 0.35f;
                    }
                }
                useButton.sprite = use1;
            }
            t -= Time.deltaTime;
            // Wraps t back into range; for example, -0.1 becomes 1.9.
            if (t<0)
            {
                t += 2;
            }
            if ((player.inst.selected != null) && (toUse!=null))
            {
                // The point 6 units above the selected unit. If toUse lies within 5 units of that
                // point, the button is lifted to buttonUp so it does not cover the unit.
                Vector3 oPos = player.inst.selected.transform.position;
                oPos += new Vector3(0, 6, 0);
                if (Vector2.Distance(toUse.transform.position, oPos) < 5)
                {
                    buttonPos = buttonUp;
                }
                
            }
            // Turns the offset into a world position next to toUse.
            buttonPos += toUse.transform.position;

            useButton.transform.position = buttonPos;
            //The "E" is like that.
        }

        //This is a thing that's about the use button.  op.
        if (toUse!=null)
        {
            // A useString shorter than two characters, including a single letter, falls back to
            // "Use".
            if (toUse.useString.Length>1)
            {
                ttt.text = toUse.useString;
            }
            else
            {
                ttt.text = "Use";
            }
        }
        //The use button thing.

        toHighlight = null;
        toUse = null;
        // The alpha is applied even after toUse is cleared, so the fade-out still finishes.
        useButton.color = new Color(1, 1, 1, uA);
    }
    /// <summary>
    /// True only on the frame the left button goes down over the use button's collider, read
    /// through Camera.main, with toUse set and the selected unit not dragging.
    /// </summary>
    public static bool UseClick()
    {
        if ((toUse!=null) && (player.inst.selected!=null) && (!player.inst.selected.dragging)){
            if (inst.useButton.GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(FInput.mousePosition))){
                if (FInput.GetMouseButtonDown(0))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
