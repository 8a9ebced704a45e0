/*
 * Shows a prompt button that slides up to its set height and fades in while active, and slides 7
 * units lower and fades out while inactive. All buttons share a static cooldown that only the
 * instance held in inst counts down. Clicking any button sets the cooldown to three seconds, and
 * while it is above zero every button's Update clears active. Any other button also stands down
 * while the inst button is active. Callers set active, the height and the text, then poll Clicked.
 */
using UnityEngine;

public class InteractButton : MonoBehaviour
{
    public menuButton mb;
    public TextMesh text;
    public bool active;
    public SpriteRenderer main;
    public static InteractButton inst;
    public static float cooldown; //To be set whenever a interact button is clicked, so that none of the others are.  Only looks at static/static inst
    /// <summary>
    /// Full alphas read from the sprite and the text in Start; Update fades toward them while
    /// active and toward zero otherwise.
    /// </summary>
    float alph;
    float tAlph;

    /// <summary>
    /// Resting local y of mb while active; the inactive target is this value minus 7.
    /// </summary>
    float height;

    public GameObject parent;

    /// <summary>
    /// A click sets cooldown to 3, so on the next Update every button with active set, including
    /// this one, drops to inactive until the cooldown runs out.
    /// </summary>
    public bool Clicked()
    {
        if (mb.ClickOn())
        {
            cooldown = 3.0f;
        }
        return mb.ClickOn();
    }
    public void SetHeight(float h)
    {
        height = h;
        // Assigns the local position, keeping local x and z, so the height matches the one Update
        // slides toward.
        mb.transform.localPosition = new Vector3(mb.transform.localPosition.x, h, mb.transform.localPosition.z);
    }
    public void SetText(string s)
    {
        text.text = s;
    }
    public void ResetColors()
    {
        mb.sprites[0].color = mb.regulars[0];
        mb.ResetState();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The first button to start becomes inst; Update reassigns inst if that button is
        // destroyed.
        if (inst == null)
        {
            inst = this;
        }
        height = mb.transform.localPosition.y;
        alph = main.color.a;
        tAlph = text.color.a;

        // Starts with the sprite invisible; alph already holds its real alpha so the sprite can
        // fade back in.
        tools.SetAlpha(main, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (inst == null)
        {
            inst = this;
        }

        // Only inst ticks the cooldown, so it falls once per frame rather than once per button per
        // frame.
        if (inst == this)
        {
            cooldown -= Time.deltaTime;
        }

        if (active && cooldown > 0)
        {
            active = false;
        }

        if (fgm.CutsceneOrMenu())
        {
            active = false;
        }

        if (parent != null)
        {
            transform.position = parent.transform.position;
        }

        if (inst != this)
        {
            if (inst != null)
            {
                if (inst.active)
                {
                    active = false;
                }
            }
        }

        if (active)
        {
            tools.MoveAlphaTo(main, alph, Time.deltaTime * 9);
            tools.MoveAlphaTo(text, tAlph, Time.deltaTime * 9);
            mb.active = true;
            Vector3 locPos2 = mb.transform.localPosition;
            // A lerp factor of deltaTime*10 covers about a sixth of the remaining gap per frame at
            // 60 fps.
            locPos2.y = Mathf.Lerp(locPos2.y, height, Time.deltaTime * 10);
            mb.transform.localPosition = locPos2;
        }
        else
        {
            Vector3 locPos2 = mb.transform.localPosition;
            locPos2.y = Mathf.Lerp(locPos2.y, height - 7, Time.deltaTime * 10);
            mb.transform.localPosition = locPos2;
            mb.active = false;
            mb.ResetState();
            tools.MoveAlphaTo(main, 0, Time.deltaTime * 9);
            tools.MoveAlphaTo(text, 0, Time.deltaTime * 9);
        }
    }
    /// <summary>
    /// Pushes mb down to no higher than height-5; for example, with a height of 10 and y at 10, y
    /// becomes 5, and Update then eases it back up if the button is active.
    /// </summary>
    public void FlickDownward()
    {
        Vector3 locPos2 = mb.transform.localPosition;
        if (locPos2.y > (height-5))
        {
            locPos2.y = (height - 5);
        }
        mb.transform.localPosition = locPos2;
    }
}
