/*
 * Draws one marker in a unit's order queue and fades its alpha by whether its owner is selected,
 * whether its order has already run, and whether blips are being cleared. Start links the blip to
 * the previous queued order's position. LateUpdate then slides the marker from that point to its
 * own over and over, on a clock taken from one active blip so that all blips move in step.
 * SetAbility adds the ability icon and, for directional abilities, a reticle arrow that follows
 * the ability's click position.
 */
using UnityEngine;

public class orderBlip : MonoBehaviour {
    
    //owner is the unit this blip belongs to
    public unit owner;
    public int blipId;
    
    public static bool die = false;
    public GameObject restOfStuff;
    bool selfDie = false;

    public bool attackOrder;

    public unit a;
    public unit b;
    public float d;
    bool attackFirstFrame;

    BlipPointer pointer;

    public bool noMove = false;
    Vector2 end;
    Color c;
    public GameObject flash;
    float faded = 0.01f;
    float unfaded = 0.7f;

    public bool startFaded = false;
    public TextMesh num;
    SpriteRenderer sr;

    public SpriteRenderer abilitySprite;
    public SpriteRenderer abilityFaded;
    bool abilityPresent = false;

    float al = 0.5f;

    //predecessor
    bool hasPrev;

    //position
    Vector3 pos;
    Vector3 prev;

    Vector3 scale;

    public float spd;
    public abilityReticle prefab_arrow;
    /// <summary>
    /// If ability order effects are hidden, the blip deactivates itself and sets nothing else. The
    /// arrow sits mainRange units from the blip toward the click position; for example, a click 40
    /// units to the right puts it 20 units to the right.
    /// </summary>
    public void SetAbility(ability ab)
    {
        if (HideUIElements.HideAbilityOrderEffects())
        {
            gameObject.SetActive(false);
            return;
        }
        Sprite abs = ab.GetSprite();
        abilitySprite.sprite = abs;
        abilityFaded.sprite = abs;
        abilityPresent = true;
        if (ab is useitem) {
            abilitySprite.transform.Find("frame").gameObject.SetActive(false);
        }
        _ab = ab;
        if (ab._directional) {
            if (arrow == null) {
                arrow = (Instantiate(prefab_arrow).GetComponent<abilityReticle>());
            }
            arrow.parent = this;
            arrow.mainRange = 20;
            arrow.speed = 10;
            arrow.dotDist = 7;
            arrow.transform.position = (Vector2)transform.position + ((Vector2)ab.clickPos - (Vector2)transform.position).normalized * arrow.mainRange;
                
        }
    }
    abilityReticle arrow;
    ability _ab;

    public static orderBlip inst;
    /// <summary>
    /// Shared clock written only by the blip held in inst; whichever blip finds no active instance
    /// takes over, so every blip lerps with the same phase.
    /// </summary>
    static float timesincelevelload;
    bool completed;
    void Awake()
    {
        pointer = GetComponent<BlipPointer>();
        scale = transform.localScale;
        selfDie = false;
        if (num != null)
            num.text = string.Empty;
        attackFirstFrame = false;
        sr = GetComponent<SpriteRenderer>();
        if (abilitySprite != null) {
            abilitySprite.gameObject.SetActive(false);
            abilityFaded.gameObject.SetActive(false);
        }
    }

	// Use this for initialization
	void Start () {
        c = sr.color;
        if (blipColorOverride.inst != null) {
            c = blipColorOverride.inst.overrideColor;
        }
        if (startFaded)
        {
            al = 0;
            sr.color = new Color(c.r, c.g, c.b, al);
        }

        pos = transform.position;
        
        if (owner != null && blipId > 0)
        {
            // The blip links to the queued order one slot before its own blipId and copies this
            // blip's z, so the lerp stays in its own depth layer.
            order ord = owner.queue[blipId - 1];
            if (ord != null)
            {
                prev = ord.position;
                prev.z = pos.z;
                hasPrev = true;
            }
                
        }

    }
    
    void OnEnable()
    {
        selfDie = false;
    }
    void Update()
    {
        if (inst == null || !inst.isActiveAndEnabled)
            inst = this;
        if (inst == this)
            timesincelevelload = Time.timeSinceLevelLoad;
        if (arrow != null) {
            arrow.desiredPosition = _ab.clickPos;
            arrow.dotAlpha = al + 0.2f;
        }
        al = Mathf.Clamp(al, 0, 1);
        sr.color = new Color(c.r, c.g, c.b, al);
        restOfStuff.SetActive(true);
        // State 1 with currentPoint at or past this blip means its order has been carried out, so
        // it fades quickly and hides restOfStuff.
        if (manager.GetCurrentState() == 1 && owner.currentPoint >= blipId)
        {
            al -= unit.dt() * 14;
            completed = true;
            restOfStuff.SetActive(false);
        }
        else if (manager.GetCurrentState() == 1)
        {
            completed = false;
            al = tools.FloatMoveTo(al, faded, unit.dt() * 1f);
        }

        // A blip numbered beyond the owner's queuePoints, or whose owner has a positive reset,
        // marks itself to die. It then fades at 7 per second scaled by unit.dt, its arrow is
        // destroyed at once, and the blip itself is destroyed once alpha reaches zero.
        if (blipId > owner.queuePoints)
            selfDie = true;
        if (manager.killBlips || selfDie || owner.kill_blips)
        {
            al -= unit.dt() * 7;
            if (arrow != null)
                Destroy(arrow.gameObject);
            if (al <= 0)
                Destroy(gameObject);
        }
        if (owner.reset > 0)
        {
            selfDie = true;
        }
        // Only live, unfinished blips ease toward unfaded for the selected owner or toward faded
        // otherwise; owners flagged MAKE_NOT_VISIBLE drop straight to zero.
        if (!selfDie && !completed && !manager.killBlips)
        {
            if (owner == player.inst.selected)
            {
                al = tools.FloatMoveTo(al, unfaded, unit.dt() * 3f);
                startFaded = false;
            }

            else
            {
                if (owner.MAKE_NOT_VISIBLE)
                {
                    al = 0;
                }
                else if (startFaded)
                {
                    al = tools.FloatMoveTo(al, faded, unit.dt() * 1f);
                    if (al == faded)
                        startFaded = false;
                }
                else
                {
                    al = tools.FloatMoveTo(al, faded, unit.dt() * 3f);
                }
            }
        }
        
    }


    void LateUpdate()
    {
        Vector3 trueMove = pos;

        if (abilitySprite != null && abilityPresent)
        {
            if (owner.PlayerIsCommander() && owner == player.inst.selected && !completed)
            {
                abilitySprite.gameObject.SetActive(true);
                abilitySprite.gameObject.SetActive(true);
            }
            else
            {
                if (owner.PlayerIsCommander())
                    abilityFaded.gameObject.SetActive(true);
                else
                    abilityFaded.gameObject.SetActive(false);
                abilitySprite.gameObject.SetActive(false);
            }
            
        }
        if (!noMove && owner != null)
        {
            // The phase advances spd / DIST_BETWEEN_ORDERS cycles per second, cut to 0.3 of that
            // in the action state or when the owner isn't selected. Its fractional part picks the
            // point between prev and pos, so the blip snaps back to prev each cycle. For example,
            // speed 0.5 at clock 3 gives _d 1.5 and mod 0.5, which is the midpoint.
            float speed = spd / unit.DIST_BETWEEN_ORDERS;
            if (manager.GetCurrentState() == manager.actionState || player.inst.selected != owner)
            {
                speed *= 0.3f;
            }
            float _d = timesincelevelload * speed;

            float mod = _d % 1f;
            
            trueMove = Vector3.Lerp(prev, pos, mod);
            
            

            if (pointer != null)
            {
                pointer.explicitDirection = true;
                pointer.direction = pos - prev;
            }
                
        }

        transform.position = trueMove;
        if (num != null)
        {
            
            num.color = GetComponent<SpriteRenderer>().color;
            num.gameObject.SetActive(player.inst.selected == owner && uiTimeline.inst.enabled);
        }
        // Blips of units the player does not command are shrunk to zero scale instead of being
        // deactivated, so Update and its fading keep running.
        if (!owner.PlayerIsCommander()) {
            transform.localScale = Vector3.zero;
        }
        else {
            transform.localScale = scale;
        }
    }

    public static void KillBlips(bool kill)
    {
        die = kill;
    }

    public static void Allow()
    {
        die = false;
    }

    /// <summary>
    /// Marks the blip so Update fades it out and destroys it.
    /// </summary>
    public void Kill()
    {
        selfDie = true;
    }
}
