/*
 * Debug panel, toggled with Win+Fire1 and pinned to the top-left of the UI camera, for spawning
 * and deleting units in battle and for equipping items. UpdatePartOne runs the panel: it claims
 * the pointer over the panel through uiCam.overlapGUI, switches between spawn and delete modes,
 * and cycles the job, level, team and item choices on click. SpawnUpdate then acts on world clicks
 * with those settings. It runs only when the pointer is off the GUI and the manager is in state 0.
 */
using UnityEngine;

public class debugSpawn : MonoBehaviour
{
    public Color highlightColor;
    public Color regColor;
    public Collider2D totalCollider;

    public TextMesh job;
    public TextMesh level;
    public TextMesh team;
    public SpriteRenderer teamColor;
    public SpriteRenderer spawnToggle;
    public SpriteRenderer delToggle;
    public Sprite spawn0;
    public Sprite spawn1;
    public Sprite del0;
    public Sprite del1;

    public fjob[] jobs;

    public int[] levels;

    public int[] teams;

    private int jobIndex;
    private int levelIndex;
    private int teamIndex;
    private bool spawning;
    private bool deleting;

    public SpriteRenderer itemSpawn;
    public TextMesh itemName;
    public string[] items;
    private int itemIndex;

    private bool b;

    private bool active;

    void Awake()
    {
        // active starts false, so the panel's collider object stays hidden until the panel is
        // toggled on.
        totalCollider.gameObject.SetActive(active);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Visibility is synced before the toggle is checked, so the collider object follows a
        // toggle one frame later.
        totalCollider.gameObject.SetActive(active);

        if (FInput.GetButton("Win") && FInput.GetButtonDown("Fire1"))
        {
            active = !active;
        }

        if (!active) return;

        UpdatePartOne();
        // UpdatePartOne runs first, so overlapGUI already counts this frame's panel hover when
        // SpawnUpdate is gated.
        if (!uiCam.overlapGUI && manager.inst.currentState == 0)
        {
            SpawnUpdate();
        }
    }

    private void SpawnUpdate()
    {
        Vector2 mpos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        if (spawning)
        {
            if (FInput.GetMouseButtonDown(0))
            {
                player.PermitClick();
                unit u = spawnTool.SpawnUnit(mpos, jobs[jobIndex], levels[levelIndex], teams[teamIndex]);
                // A unit spawned on any team other than 0 gets a gruntAI component. Team 0 units
                // get none here.
                if (teams[teamIndex] != 0)
                {
                    u.gameObject.AddComponent<gruntAI>();

                }
            }
        }
        else if (deleting)
        {
            if (FInput.GetMouseButtonDown(0))
            {
                if (player.inst.highlighting != null)
                {
                    player.PermitClick();
                    // Deleting works by dealing 10000 damage to whatever unit
                    // player.inst.highlighting holds.
                    player.inst.highlighting.Damage(this, 10000, null, new Vector2());
                }
            }
        }
    }

    private void UpdatePartOne()
    {
        if (!b)
        {
            // Anchored once, on the first active frame, at the world point of the screen's
            // top-left corner under the UI camera.
            transform.position = tools.RoundVector(uiCam.UICam().ScreenToWorldPoint(new Vector2(0, Screen.height)), 0);
            b = true;
        }

        Vector2 mpos = uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition);
        if (totalCollider.OverlapPoint(mpos))
        {
            // The flag is only set here and is not cleared anywhere in this class.
            uiCam.overlapGUI = true;
        }

        // While on, the spawn toggle shows spawn1 at full opacity, and a click on it turns
        // spawning off. While off, it shows spawn0 at half opacity unless hovered, and a click
        // turns spawning on and deleting off. The delete toggle below mirrors this, so turning one
        // mode on turns the other off.
        if (spawning)
        {
            spawnToggle.color = Color.white;
            spawnToggle.sprite = spawn1;
            if (spawnToggle.GetComponent<Collider2D>().OverlapPoint(mpos))
            {
                if (FInput.GetMouseButtonDown(0))
                {
                    spawning = false;
                }
            }
        }
        else
        {
            spawnToggle.sprite = spawn0;
            if (spawnToggle.GetComponent<Collider2D>().OverlapPoint(mpos))
            {
                spawnToggle.color = Color.white;
                if (FInput.GetMouseButtonDown(0))
                {
                    spawning = true;
                    deleting = false;
                }
            }
            else
            {
                spawnToggle.color = new Color(1, 1, 1, 0.5f);
            }

        }

        if (deleting)
        {
            delToggle.color = Color.white;
            delToggle.sprite = del1;
            if (delToggle.GetComponent<Collider2D>().OverlapPoint(mpos))
            {
                if (FInput.GetMouseButtonDown(0))
                {
                    deleting = false;
                }
            }
        }
        else
        {
            delToggle.sprite = del0;
            if (delToggle.GetComponent<Collider2D>().OverlapPoint(mpos))
            {
                delToggle.color = Color.white;
                if (FInput.GetMouseButtonDown(0))
                {
                    spawning = false;
                    deleting = true;
                }
            }
            else
            {
                delToggle.color = new Color(1, 1, 1, 0.5f);
            }

        }

        this.job.text = jobNames.JobNameCaps(jobs[jobIndex]);
        level.text = "LEVEL " + levels[levelIndex];
        teamColor.color = manager.GetTeamColor(teams[teamIndex]);
        team.text = "TEAM";

        this.job.color = regColor;
        level.color = regColor;
        team.color = regColor;

        // Because of the else-if chain, only one of job, level or team can be highlighted or
        // advanced per frame, checked in that order. Each index wraps to 0 past the end of its
        // array, so with three levels it goes 0, 1, 2, 0.
        if (this.job.GetComponent<Collider2D>().OverlapPoint(mpos))
        {
            this.job.color = highlightColor;
            if (FInput.GetMouseButtonDown(0))
            {
                jobIndex++;
                if (jobIndex >= jobs.Length)
                {
                    jobIndex = 0;
                }
            }
        }
        else if (level.GetComponent<Collider2D>().OverlapPoint(mpos))
        {
            level.color = highlightColor;
            if (FInput.GetMouseButtonDown(0))
            {
                levelIndex++;
                if (levelIndex >= levels.Length)
                {
                    levelIndex = 0;
                }
            }
        }
        else if (team.GetComponent<Collider2D>().OverlapPoint(mpos))
        {
            team.color = highlightColor;
            if (FInput.GetMouseButtonDown(0))
            {
                teamIndex++;
                if (teamIndex >= teams.Length)
                {
                    teamIndex = 0;
                }
            }
        }

        if (player.inst.selected != null)
        {
            itemSpawn.enabled = true;
            if (this.itemSpawn.GetComponent<Collider2D>().OverlapPoint(mpos))
            {
                if (FInput.GetMouseButtonDown(0))
                {
                    // The item name is resolved through getBattleEquipable and equipped only if
                    // that returns an object. An unknown name does nothing.
                    battleEquipable be = getBattleEquipable.GetBattleEquipable(items[itemIndex]);
                    if (be != null) player.inst.selected.Equip(be);
                }
            }
        }
        else
        {
            itemSpawn.enabled = false;
        }

        // The item list can be cycled even with no unit selected; only equipping needs a selected
        // unit.
        if (this.itemName.GetComponent<Collider2D>().OverlapPoint(mpos))
        {
            if (FInput.GetMouseButtonDown(0))
            {
                itemIndex++;
                if (itemIndex >= items.Length)
                {
                    itemIndex = 0;
                }
            }
        }
        itemName.text = items[itemIndex];

    }
}
