/*
 * Runs a character creation screen: Start rolls a random level-10 man with random hair and skin
 * palette entries and hands it to the avatar drawer, and each frame DoUpdate brackets whichever
 * label the mouse is over and applies a click to that field. Left click steps a field forward and
 * right click steps it back, both wrapping at the ends, and most changes redraw the avatar and
 * spawn the pop effect. Clicking the finish button calls Done, which sets timer to 0.9; Update
 * then blinks the finish button until timer runs out and moves the title screen on.
 */
using UnityEngine;

public class charCreator : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated above this object after every click that changes the avatar.
    /// </summary>
    public GameObject pop;
    
    /// <summary>
    /// Gates only the input handling in DoUpdate; being a private field, it is separate from the
    /// component's own enabled flag, so Unity keeps calling Update either way.
    /// </summary>
    private bool enabled = true;

    public manDrawer avatar;

    public man current;

    public TextMesh fName;
    public TextMesh lName;

    public TextMesh cl;

    public TextMesh hs;
    public TextMesh hc;
    public TextMesh sc;

    public SpriteRenderer finish;

    /// <summary>
    /// A value of 1 means idle; Done lowers it to 0.9, which starts the blink countdown in Update.
    /// </summary>
    private float timer = 1;

    public int hairColor;
    public int skinColor;

    public fjob[] possibleJobs;
    /// <summary>
    /// Index into possibleJobs; it starts at 0, so the first job is shown until the player cycles.
    /// </summary>
    int ci;

    private int seed;

    public Color charColor;

    // Use this for initialization
    void Start()
    {
        // Millisecond is 0 to 999, so the seed starts somewhere from 0 to 999000; it is
        // incremented before every name roll.
        seed = System.DateTime.Now.Millisecond * 1000;

        current = new man();
        current.GenerateRandom = true;

        current.level = 10;
        current.KickStart();

        // ci is still 0 here, so possibleJobs must have at least one entry.
        current.jobType = possibleJobs[ci];


        // Scales Random.value by the palette size and floors it, e.g. 0.42 with 5 hair colors
        // gives index 2; the same index is later stepped by clicks.
        hairColor = Mathf.FloorToInt(Random.value * spriteRef.HairColorLength());
        skinColor = Mathf.FloorToInt(Random.value * spriteRef.SkinColorLength());

        // The man stays weaponless while being edited; Done gives him a new battleWeapon.
        current.currentWeapon = null;

        current.hairColor = (SerializedColor)spriteRef.GetHairColor(hairColor);
        current.skinColor = (SerializedColor)spriteRef.GetSkinColor(skinColor);

        avatar.SetMan(current);
        avatar.SetColor(charColor);
    }

    /// <summary>
    /// Counts down a 0.1 second blink period while the finish countdown runs.
    /// </summary>
    private float flashTimer;
    public Sprite finishLight;
    public Sprite finishDark;

    // Update is called once per frame
    void Update()
    {
        if (enabled)
        {
            DoUpdate();
        }

        

        // Only runs between Done and the end of the countdown, since timer sits at exactly 1
        // otherwise.
        if (timer < 1 && timer > 0)
        {
            timer -= unit.dt();

            flashTimer -= unit.dt();
            // Starting from 0, the first frame drops below zero and resets the period to 0.1.
            if (flashTimer < 0)
            {
                flashTimer = 0.1f;
            }

            // The button and its label are shown for the first half of each 0.1 second period and
            // hidden for the second half.
            if (flashTimer < 0.05f)
            {
                finish.GetComponent<Renderer>().enabled = false;

                finish.GetComponentInChildren<TextMesh>().GetComponent<Renderer>().enabled = false;
            }
            else
            {
                finish.GetComponent<Renderer>().enabled = true;

                finish.GetComponentInChildren<TextMesh>().GetComponent<Renderer>().enabled = true;
            }
        }
        else if (timer <= 0)
        {
            // Resetting to 1 puts timer outside both branches, so Next is called once.
            titleScreen.Next();
            timer = 1;
        }
    }

    void DoUpdate()
    {
        // Stays -1 when nothing is hovered, which falls to the default case and ignores the click.
        int mouse = -1;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        // Labels are rewritten without brackets every frame, so only the currently hovered one
        // ends up bracketed.
        fName.text = current.name.ToUpper();

        cl.text = jobNames.JobNameCaps(current.jobType);

        hs.text = "HAIRSTYLE";
        hc.text = "HAIR COLOR";

        sc.text = "SKIN COLOR";

        finish.sprite = finishLight;

        // The first collider that contains the mouse wins, in the order name, class, hairstyle,
        // hair color, skin color, finish.
        if (fName.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            fName.text = "[" + current.name.ToUpper() + "]";
            mouse = 0;
        }
        else if (cl.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            cl.text = "[" + jobNames.JobNameCaps(current.jobType) + "]";
            mouse = 2;
        }
        else if (hs.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            hs.text = "[HAIRSTYLE]";
            mouse = 3;
        }
        else if (hc.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            hc.text = "[HAIR COLOR]";
            mouse = 4;
        }
        else if (sc.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            sc.text = "[SKIN COLOR]";
            mouse = 5;
        }
        else if (finish.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            mouse = 6;

            finish.sprite = finishDark;
        }


        if (FInput.GetMouseButtonDown(0) || FInput.GetMouseButtonDown(1))
        {
            // A right click steps the field backwards; a left click steps it forwards.
            bool right = FInput.GetMouseButtonDown(1);
            // Bumped on every click so repeated name rolls use different seeds.
            seed++;

            bool refresh = true;
            switch (mouse)
            {
                // A new name changes only the label, so there is no avatar refresh or pop.
                case 0:
                    {
                        //name gen
                        current.name = nameGen.GetRandomName(seed);

                        refresh = false;
                        break;
                    }
                case 1:
                    {
                        refresh = false;
                        break;
                    }
                case 2:
                    {
                        // With 3 jobs, right clicking at ci 0 gives -1, which wraps to 2; left
                        // clicking at 2 gives 3, which wraps to 0.
                        if (right)
                        {
                            ci--;

                            if (ci <= -1)
                            {
                                ci = possibleJobs.Length - 1;
                            }

                            current.jobType = possibleJobs[ci];
                        }
                        else
                        {
                            ci++;

                            if (ci >= possibleJobs.Length)
                            {
                                ci = 0;
                            }

                            current.jobType = possibleJobs[ci];
                            
                        }
                        break;
                    }
                case 3:
                    {
                        // Hairstyle wraps the same way within 0 to StyleLength() - 1.
                        if (right)
                        {
                            if (current.hairType == 0)
                            {
                                current.hairType = spriteRef.StyleLength() - 1;
                            }
                            else
                            {
                                current.hairType--;
                            }
                        }
                        else
                        {
                            if (current.hairType < spriteRef.StyleLength() - 1)
                            {
                                current.hairType++;
                            }
                            else
                            {
                                current.hairType = 0;
                            }
                        }

                        break;
                    }
                case 4:
                    {
                        // The hairColor index is kept alongside the man so each step can look up
                        // the next palette entry.
                        if (right)
                        {
                            if (hairColor == 0)
                            {
                                hairColor = spriteRef.HairColorLength() - 1;
                            }
                            else
                            {
                                hairColor--;
                            }

                            current.hairColor = (SerializedColor)spriteRef.GetHairColor(hairColor);
                        }
                        else
                        {
                            if (hairColor < spriteRef.HairColorLength() - 1)
                            {
                                hairColor++;
                            }
                            else
                            {
                                hairColor = 0;
                            }

                            current.hairColor = (SerializedColor)spriteRef.GetHairColor(hairColor);
                        }
                        break;
                    }
                case 5:
                    {
                        if (right)
                        {
                            if (skinColor == 0)
                            {
                                skinColor = spriteRef.SkinColorLength() - 1;
                            }
                            else
                            {
                                skinColor--;
                            }

                            current.skinColor = (SerializedColor)spriteRef.GetSkinColor(skinColor);

                        }
                        else
                        {
                            if (skinColor < spriteRef.SkinColorLength() - 1)
                            {
                                skinColor++;
                            }
                            else
                            {
                                skinColor = 0;
                            }

                            current.skinColor = (SerializedColor)spriteRef.GetSkinColor(skinColor);

                        }
                        break;
                    }

                // Finishing skips the refresh, because Done hands the man over instead.
                case 6:
                    {
                        refresh = false;

                        Done();
                        break;
                    }
                default:
                    {
                        refresh = false;

                        break;
                    }
            }


            // Redraws the avatar with the new settings and spawns the pop 14 units above and 30
            // units toward the camera.
            if (refresh)
            {

                avatar.Refresh();

                GameObject pd = Instantiate(pop, transform.position + new Vector3(0, 14, -30), Quaternion.identity) as GameObject;
            }
        }
    }

    void Done()
    {
        current.currentWeapon = new battleWeapon();

        // 0.9 falls inside the blink range, so Update starts flashing the finish button on this
        // same frame.
        timer = 0.9f;
        soundPlayer.PlaySound(0);

        loadingScreen.Go();
        // The finished man is handed to the title screen while the loading screen starts.
        titleScreen.GiveMan(current);

        
    }
}
