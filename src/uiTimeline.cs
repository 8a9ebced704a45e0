/*
 * Runs the battle timeline panel, which is toggled by a click on its button or the
 * "TimelineButton" input. It slides in only while toggled on in game state 0, and hides during
 * state 1, cutscenes, menus, a win or a loss. Ref rebuilds one flag per living friendly and per
 * active TimedBattleEffect by cloning two hidden template flags. Hovering the bar in Update gives
 * a preview time of 0 to 5. LateUpdate eases that into the static PREVIEW_TIME, with -1 meaning no
 * preview, and shows it on the scrubber.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiTimeline : MonoBehaviour
{
    public bool enabled;
    public SpriteRenderer timeline;
    private SpriteRenderer sr;
    private Vector3 home;
    private BoxCollider2D col;

    public static uiTimeline inst;

    public timelineFlag firstFlag;
    public timelineFlag timedFlag;

    public List<timelineFlag> flags;

    public static bool disableTimeline = false;
    private bool visible = false;

    menuButton mb;
    PolygonCollider2D overlapCol;

    BoxCollider2D scaleCol;

    GameObject scrubber;
    TextMesh scrubberText;

    /// <summary>
    /// Shared preview time; -1 when no preview is active.
    /// </summary>
    public static float PREVIEW_TIME = -1f;
    /// <summary>
    /// Set by Update each frame and read by LateUpdate; -1 means the mouse is not over the bar.
    /// </summary>
    float preview_time = 6f;

    /// <summary>
    /// Next index handed to a new flag; it runs across friendly and effect flags and continues
    /// through AddFlag.
    /// </summary>
    int ind;

    private void Awake()
    {
        mb = GetComponent<menuButton>();
        sr = GetComponent<SpriteRenderer>();
        tools.SetAlpha(sr, 0);

        overlapCol = timeline.GetComponent<PolygonCollider2D>();
        scaleCol = timeline.GetComponent<BoxCollider2D>();

        scrubber = transform.Find("Scrubber").gameObject;
        scrubberText = scrubber.transform.Find("Scrubber Text").GetComponent<TextMesh>();
        scrubber.SetActive(false);

        tools.SetAlpha(sr, 0f);
    }

    void Start()
    {
        // The two template flags stay hidden; Ref and AddFlag clone them.
        firstFlag.gameObject.SetActive(false);
        sr = GetComponent<SpriteRenderer>();

        home = timeline.transform.localPosition;
        // Starts 128 units below home, the same off-screen point the slide-out uses.
        timeline.transform.localPosition = home + new Vector3(0, -128);
        col = GetComponent<BoxCollider2D>();
        tools.SetAlpha(sr, 0);

        inst = this;

        firstFlag.gameObject.SetActive(false);
        timedFlag.gameObject.SetActive(false);

        tools.SetAlpha(sr, 0f);
    }

    void OnEnable()
    {
        tools.SetAlpha(sr, 0);
    }

    void Update()
    {
        inst = this;

        // Cleared every frame so the preview stops as soon as the hover check below no longer sets
        // it.
        preview_time = -1f;

        if (fgm.CutsceneOrMenu())
            return;
        // convert to inside or outside
        if (enabled && manager.GetCurrentState() == 0 && disableTimeline == false)
        {
            // slide inside
            timeline.transform.localPosition = Vector3.Lerp(timeline.transform.localPosition, home, Time.deltaTime * 15f);
        }
        else
        {
            // slide outside
            timeline.transform.localPosition = Vector3.Lerp(timeline.transform.localPosition, home + new Vector3(0, -128), Time.deltaTime * 15f);
        }

        // State 1, a disabled timeline, a cutscene or a finished battle hide the panel and skip
        // toggling and preview.
        if (manager.GetCurrentState() == 1 || disableTimeline || fgm.cutscene || manager.HasWon() || manager.HasLost())
        {
            visible = false;
            return;
        }

        visible = true;
        if (HideUIElements.HideTimeline()) visible = false;

        if (visible && mb.ClickOn())
        {
            enabled = !enabled;
            soundPlayer.PlayFromResources("sounds/equipKey", 0.5f, 1f);
            StartCoroutine(tools.FlickerButton(mb));
            // Flags are rebuilt each time the timeline is shown so they match the current units
            // and effects.
            if (enabled)
                Ref();
        }

        if (FInput.GetButtonDown("TimelineButton", false))
        {
            soundPlayer.PlayFromResources("sounds/equipKey", 0.5f, 1f);
            StartCoroutine(tools.FlickerSprite(sr, false));
            enabled = !enabled;
            if (enabled)
                Ref();
        }

        if (enabled && manager.GetCurrentState() == 0 && overlapCol.OverlapPoint(uiCam.GetMousePosition()))
        {
            float mx = uiCam.GetMousePosition().x;
            float minX = scaleCol.bounds.min.x;
            float maxX = scaleCol.bounds.max.x;
            // Mouse x across the bar's box, clamped and scaled to 0–5: e.g. bounds 0 to 200 with
            // the mouse at 50 gives 0.25, so 1.25.
            float percent = (mx - minX) / (maxX - minX);
            percent = Mathf.Clamp(percent, 0f, 1f);
            percent *= 5f;

            preview_time = percent;
        }
    }

    void LateUpdate()
    {
        if (preview_time < 0 || preview_time > 5f)
        {
            // With no hover, the shared value eases toward 5.5 and is switched to -1 once past 5,
            // so the preview runs off the end before ending.
            if (PREVIEW_TIME >= 0f)
                PREVIEW_TIME = Mathf.Lerp(PREVIEW_TIME, 5.5f, Time.deltaTime * 12f);
            if (PREVIEW_TIME > 5f)
                PREVIEW_TIME = -1f;
            scrubber.gameObject.SetActive(false);
        }
        else
        {
            // A new preview starts easing from 5 rather than from -1.
            if (PREVIEW_TIME < 0)
                PREVIEW_TIME = 5f;
            PREVIEW_TIME = Mathf.Lerp(PREVIEW_TIME, preview_time, Time.deltaTime * 12f);
            float x = scaleCol.bounds.min.x;
            float xMax = scaleCol.bounds.max.x;
            // The scrubber sits at the raw hovered time, while PREVIEW_TIME trails behind it.
            float percent = (preview_time / 5f);
            

            x = x + (xMax - x) * percent;
            float testAgainst = x;
            // Converted from world x to the scrubber's local x by subtracting its parent's world
            // x.
            testAgainst -= scrubber.transform.parent.position.x;
            scrubber.transform.localPosition = new Vector3(testAgainst, scrubber.transform.localPosition.y, scrubber.transform.localPosition.z);

            scrubber.gameObject.SetActive(true);
            scrubberText.text = preview_time.ToString("F1");
        }


        if (visible == false)
        {
            // The button stops taking clicks while hidden; the sprite fades at 8 alpha per second
            // either way.
            mb.active = false;
            tools.SetAlpha(sr, sr.color.a - Time.deltaTime * 8);
        }
        else
        {
            mb.active = true;
            tools.SetAlpha(sr, sr.color.a + Time.deltaTime * 8);
        }
    }

    public static void Refresh()
    {
        // Does nothing until a timeline has set inst in Start or Update.
        if (inst == null) return;
        inst.Ref();
    }

    public void Ref()
    {
        // Destroys all earlier flags, skipping ones already destroyed, before a new list is built.
        if (flags != null)
            for (int q = 0; q < flags.Count; q++)
            {
                if (flags[q] == null)
                    continue;
                Destroy(flags[q].gameObject);
            }

        ind = 0;

        Debug.Log(player.inst.friendlies.Length); 
        flags = new List<timelineFlag>();
        for (int q = 0; q < player.inst.friendlies.Length; q++)
        {
            if (player.inst.friendlies[q] == null)
                continue;

            // Units with no health left get no flag.
            if (player.inst.friendlies[q].health <= 0)
                continue;

            timelineFlag tf = Instantiate(firstFlag.gameObject).GetComponent<timelineFlag>();
            tf.transform.parent = timeline.transform;
            tf.transform.localPosition = firstFlag.transform.localPosition;
            tf.following = player.inst.friendlies[q];
            tf.gameObject.SetActive(true);
            tf.ind = ind;
            tf.parent = this;
            ind++;

            flags.Add(tf);
        }

        // Creates the shared effects list if none exists yet, so the loop below can run.
        if (TimedBattleEffect.effects == null)
        {
            TimedBattleEffect.effects = new List<TimedBattleEffect>();
        }

        for (int q = 0; q < TimedBattleEffect.effects.Count; q++)
        {
            if (TimedBattleEffect.effects[q] == null)
                continue;

            // Effects whose objects are inactive get no flag.
            if (TimedBattleEffect.effects[q].gameObject.activeInHierarchy == false)
            {
                continue;
            }

            timelineFlag tf = Instantiate(timedFlag.gameObject).GetComponent<timelineFlag>();
            tf.transform.parent = timeline.transform;
            tf.transform.localPosition = timedFlag.transform.localPosition;
            tf.followingTBE = TimedBattleEffect.effects[q];
            tf.gameObject.SetActive(true);
            tf.ind = ind;
            tf.parent = this;
            ind++;

            flags.Add(tf);
        }
    }

    // adds one flag
    public void AddFlag(TimedBattleEffect tbe)
    {
        timelineFlag tf = Instantiate(timedFlag.gameObject).GetComponent<timelineFlag>();
        tf.transform.parent = timeline.transform;
        tf.transform.localPosition = timedFlag.transform.localPosition;
        tf.followingTBE = tbe;
        tf.gameObject.SetActive(true);
        tf.ind = ind;
        tf.parent = this;
        ind++;

        flags.Add(tf);
    }
}
