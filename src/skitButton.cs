/*
 * Drives the world-map button for the next queued skit. Update picks a target alpha a. It is 0
 * while loading, a cutscene or a menu is up, or when nothing is queued. It is 0.25 when the avatar
 * is off a mapLocation, 0.75 otherwise (1 for an important skit), and 1 while hovered. A click
 * plays the skit taken from skit.GetSkit. LateUpdate eases the sprite's alpha toward a, and for
 * important skits that are not hovered it halves a during the first half of each 0.65 s flash
 * cycle.
 */
using UnityEngine;

public class skitButton : MonoBehaviour
{

    SpriteRenderer sr;
    Sprite[] frames;
    Collider2D col;

    Sprite[] regularFrames;
    Sprite[] importantFrames;
    public static bool overlapping;

    bool important;
    float flashTimer;

    float a;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        // frames starts as the regular set. Index 0 is the idle sprite and index 1 the hovered
        // one.
        frames = Resources.LoadAll<Sprite>("skitButton");
        col = GetComponent<Collider2D>();
        regularFrames = Resources.LoadAll<Sprite>("skitButton");
        importantFrames = Resources.LoadAll<Sprite>("skitButtonImportant");

        sr.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (loadingScreen.isLoading || fgm.cutscene || systemMenu.active || shop.active || partyMenu.enabled)
        {
            a = 0;
            GetComponentInChildren<readOut>().SetText(string.Empty);
            return;
        }
        // Cleared only after the blocking check, so while blocked the flag keeps its last value.
        overlapping = false;

        skit next = skit.SkitAvailable();
        if (next != null)
        {
            important = next.important;
        }
        else
        {
            important = false;
        }

        worldMapNode n = worldMapAvatar.inst.host;
        if (n == null || !(n is mapLocation))
        {
            if (next != null)
            {
                a = 0.25f;
            }
            else
            {
                a = 0;
            }
            return;
        }

        if (next != null)
        {
            a = 0.75f;
            if (next.important)
            {
                flashTimer += Time.deltaTime;
                // Keeps flashTimer in [0, 0.65). LateUpdate dims the button while it is below
                // 0.325.
                if (flashTimer > 0.65f)
                    flashTimer -= 0.65f;
                a = 1f;
                frames = importantFrames;
            }
            else
            {
                frames = regularFrames;
            }
        }
        else
        {
            a = 0;
            GetComponentInChildren<readOut>().SetText(string.Empty);
            return;
        }

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        if (col.OverlapPoint(mousePos) && !partyMenu.enabled)
        {
            overlapping = true;
            a = 1f;
            sr.sprite = frames[1];
            GetComponentInChildren<readOut>().SetText(next.SkitName());
            if (FInput.GetMouseButtonDown(0))
            {
                // GetSkit returns the queued skit and advances currentSkit, so the next frame
                // offers the following skit.
                skit.GetSkit().Play();
                soundPlayer.PlayFromResources("sounds/equipKey");
                GetComponentInChildren<readOut>().SetText(string.Empty);
            }
        }
        else
        {
            sr.sprite = frames[0];
            GetComponentInChildren<readOut>().SetText(string.Empty);
        }
    }

    void LateUpdate()
    {
        float desiredA = a;
        if (important && !overlapping)
        {
            if (flashTimer < 0.325f)
            {
                // For an important skit with a at 1, the target is 0.5 for the first 0.325 s of
                // each cycle and 1 for the rest.
                desiredA /= 2;
            }
        }
        // Moves alpha by at most 5 per second, so a full 0 to 1 fade takes about 0.2 s.
        float newA = tools.FloatMoveTo(sr.color.a, desiredA, Time.deltaTime * 5);
        tools.SetAlpha(sr, newA);
    }
}
