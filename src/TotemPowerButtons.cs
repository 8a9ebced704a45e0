/*
 * Drives the ability-tree menu of totem power buttons. Start makes one line renderer per
 * configured link between named child buttons, then Refresh sorts each child button into obtained,
 * buyable, too costly, unlockable or unavailable, using save facts and caravan currency, and
 * styles it to match. Refresh also recounts NUM_BUYABLE and dims links whose ends cannot be
 * reached. Update calls Refresh again only when blood, light or shadow changes, moves the link
 * lines to follow their buttons and records the hovered button. Refresh also runs on each scene
 * load, through registration with the loading screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotemPowerButtons : MonoBehaviour, NotifyOnSceneLoad {

    /// <summary>
    /// Stays -1 until the first Refresh. Each Refresh then resets it to 0 and adds one for each
    /// available, affordable power that is not yet obtained.
    /// </summary>
    public static int NUM_BUYABLE = -1;

    public GameObject lineObj;
    public Color buyColor, obtainedColor;
    /// <summary>
    /// Taken from the template line in Start and restored on links whose two ends are both
    /// reachable.
    /// </summary>
    Color baseLineColor;
    [System.Serializable]
    public class Link {
        public string a, b;
    }
    public Link[] links;
    /// <summary>
    /// Indexed in parallel with links, so rLinks[i] is the line drawn for links[i].
    /// </summary>
    RealLink[] rLinks;
    public GameObject flashingBorder;

    public static TotemPowerButtons inst;

    /// <summary>
    /// Filled during the first Refresh and scanned in Update to find the hovered button.
    /// </summary>
    List<menuButton> buttons;
    public menuButton mouseOver;
    public Color unavailableColor;

    public void OnSceneLoad() {
        Refresh();
    }

    public static bool Obtained(string totemName) {
        return fgm.CurrentSave().HasFact("totemUnlocked_" + totemName.ToLower());
    }

    /// <summary>
    /// "surge" is the root and is always available. Any other power is available when some link
    /// joins it to an obtained power, in either direction. For example, with link (surge, x) and
    /// surge obtained, x is available.
    /// </summary>
    bool Available(string totemName) {
        totemName = totemName.ToLower();
        if (totemName == "surge") return true;
        foreach (Link l in links) {
            string a = l.a.ToLower(), b = l.b.ToLower();

            // && binds tighter than ||, so each side checks one direction of the link.
            if (totemName == a && Obtained(b) || totemName == b && Obtained(a)) return true;
            
        }
        return false;
    }

    /// <summary>
    /// This save fact is separate from being obtained. It decides whether a locked button shows as
    /// "unlockable" rather than "not available", and whether its links stay lit.
    /// </summary>
    bool Unlockable(string totemName) {
        totemName = totemName.ToLower();
        return fgm.CurrentSave().HasFact("totemUnlockable_" + totemName);
    }

	// Use this for initialization
	void Start () {
        // This color must be read before the template is deactivated further down.
        baseLineColor = lineObj.GetComponent<LineRenderer>().startColor;

        loadingScreen.AddRecipient(this);
        rLinks = new RealLink[links.Length];
        for (int i = 0; i < links.Length; i++) {
            GameObject g = (GameObject)Instantiate(lineObj);
            LineRenderer lr = g.GetComponent<LineRenderer>();
            lr.gameObject.transform.parent = transform;
            lr.gameObject.SetActive(true);
            lr.useWorldSpace = true;
            // Each link name must be the name of a direct child. Otherwise Find returns null and
            // the .gameObject access fails.
            GameObject a = transform.Find(links[i].a).gameObject, b = transform.Find(links[i].b).gameObject;
            rLinks[i] = new RealLink();
            rLinks[i].a = a;
            rLinks[i].b = b;
            rLinks[i].lr = lr;
        }
        // Hides the template so that only the clones draw.
        lineObj.gameObject.SetActive(false);
        Refresh();
	}

    public void Refresh()
    {
        NUM_BUYABLE = 0;
        // The button list is built only while it is empty. Later refreshes restyle the same
        // children again.
        bool setup = (buttons == null || buttons.Count == 0);

        //shows unobtained abilities
        if(setup)
            buttons = new List<menuButton>();

        foreach (Transform t in transform)
        {
            menuButton butt = t.GetComponent<menuButton>();

            // Skips children that have no menuButton, such as the line clones made in Start.
            if (butt == null) continue;

            if(setup)
                buttons.Add(butt);

            string powName = butt.gameObject.name;

            // Obtained or available powers then get a cost check. Otherwise the power is shown as
            // unlockable if it has that fact, or else as unavailable.
            if (Obtained(powName) || Available(powName))
            {
                // Obtained powers skip the cost check, so they keep their obtained look even after
                // currency drops.
                if (Obtained(powName) || CanAfford(powName))
                {
                    // Flashes only when a button changes from inactive to active, not on every
                    // refresh.
                    if (!butt.active)
                    {
                        //new powers that need to flash
                        TotemMenu.Flash(butt.gameObject, true, -1);
                    }

                    butt.active = true;
                    butt.GetComponent<menuMouseOver>().defaultText = ""; //save this hover-text for errors
                    foreach (Transform c in butt.transform)
                    {
                        if (c.name == "Foreground")
                        {
                            SpriteRenderer sr = c.GetComponent<SpriteRenderer>();
                            if (Obtained(powName))
                                sr.color = obtainedColor;
                            else
                            {
                                NUM_BUYABLE++;
                                sr.color = buyColor;
                            }
                        }
                        else if(c.gameObject.name.Contains("Power"))
                        {
                            tools.SetAlpha(c.GetComponent<SpriteRenderer>(), 1f);
                        }
                        // Turns back on any children that an earlier too-costly, unlockable or
                        // unavailable pass had hidden.
                        c.gameObject.SetActive(true);
                    }

                    //make it flash if it's available/affordable
                    //and make sure player doesn't have it already.
                    Transform borderT = butt.transform.Find("FlashBorder");
                    GameObject borderS;
                    // The border is created once per button and found by name on later refreshes,
                    // so it is never duplicated.
                    if(borderT == null)
                    {
                        borderS = GameObject.Instantiate(flashingBorder);
                        borderS.transform.parent = butt.transform;
                        borderS.transform.localPosition = new Vector3(-22, 0, 0.2f);
                        borderS.name = "FlashBorder";
                    }
                    else
                    {
                        borderS = borderT.gameObject;
                    }
                    // Only buyable powers that are not yet obtained show the flashing border.
                    if(!Obtained(powName))
                        borderS.gameObject.SetActive(true);
                    else
                        borderS.gameObject.SetActive(false);
                }
                else
                {
                    // A too-costly power stays active but shows the cost message as hover text.
                    // Its icon is drawn at 0.7 alpha, and all children except "Dark BG" and the
                    // icons are hidden.
                    butt.active = true;
                    if (butt.GetComponent<menuMouseOver>() != null)
                    {
                        butt.GetComponent<menuMouseOver>().defaultText = "Costs more skill points than are available.";
                    }
                    foreach (Transform c in butt.transform)
                    {
                        if (c.gameObject.name.Contains("Dark BG"))
                        {
                            
                        }
                        else if(c.gameObject.name.Contains("Power"))
                        {
                            tools.SetAlpha(c.GetComponent<SpriteRenderer>(), 0.7f);
                        }
                        else
                            c.gameObject.SetActive(false);
                    }
                }
            }
            else if (Unlockable(powName))
            {
                // An unlockable power is inactive, with its icon faded to 0.3 alpha.
                butt.active = false;
                butt.GetComponent<menuMouseOver>().defaultText = "Unlockable by progressing\nability tree.";
                foreach (Transform c in butt.transform)
                {
                    if (c.gameObject.name.Contains("Dark BG"))
                    {

                    }
                    else if (c.gameObject.name.Contains("Power"))
                    {
                        tools.SetAlpha(c.GetComponent<SpriteRenderer>(), 0.3f);
                    }
                    else
                        c.gameObject.SetActive(false);
                }
            }
            else
            {
                
                // An unavailable power keeps only its "Dark BG" child, tinted with
                // unavailableColor.
                butt.active = false;
                if (butt.GetComponent<menuMouseOver>() != null)
                {
                    butt.GetComponent<menuMouseOver>().defaultText = "Not available in current \nversion of game.";
                }
                else Debug.Log("No menu-mouse-over component: " + butt.gameObject.name);
                foreach (Transform c in butt.transform)
                {
                    if (c.gameObject.name.Contains("Dark BG"))
                    {
                        c.GetComponent<SpriteRenderer>().color = unavailableColor;
                    }
                    else
                        c.gameObject.SetActive(false);
                }
            }

            
        }

        for(int i = 0; i < links.Length; i++)
        {
            LineRenderer lr = rLinks[i].lr;
            // A line is lit only when both ends are unlockable and each end is either obtained or
            // available. For example, with a obtained, b available and both unlockable, the line
            // gets the base color.
            if (!Unlockable(links[i].a) || !Unlockable(links[i].b) || (!Obtained(links[i].a) && !Available(links[i].a)) || (!Obtained(links[i].b) && !Available(links[i].b)))
            {
                lr.startColor = new Color(0.1f, 0.1f, 0.1f);
                lr.endColor = new Color(0.1f, 0.1f, 0.1f);
            }
            else
            {
                lr.startColor = baseLineColor;
                lr.endColor = baseLineColor;
            }
        }
        setup = false;

        // Keeps the template line hidden after restyling.
        lineObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Compares redCost to blood, blueCost to shadow and goldCost to light, and each cost must be
    /// no more than the amount held. For example, costs 2/0/1 against blood 3, shadow 0, light 1
    /// give true. A missing prefab logs a warning and returns false.
    /// </summary>
    public static bool CanAfford(string name)
    {
        GameObject tot = Resources.Load<GameObject>("Totem Powers/" + name.ToLower());
        if(tot == null)
        {
            Debug.LogWarning("Could not find Totem Power: " + name);
            return false;
        }
        TotemPower power = tot.GetComponent<TotemPower>();
        if(power.redCost <= fgm.GetCaravan().blood && power.blueCost <= fgm.GetCaravan().shadow && power.goldCost <= fgm.GetCaravan().light)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// These start at 0, so the first Update calls Refresh whenever the caravan holds any currency.
    /// </summary>
    int prevR, prevG, prevB;

	// Update is called once per frame
	void Update () {
        // Refreshing only when currency changes avoids restyling every frame.
        if(prevR != fgm.GetCaravan().blood || prevG != fgm.GetCaravan().light || prevB != fgm.GetCaravan().shadow)
        {
            Refresh();
        }
        prevR = fgm.GetCaravan().blood;
        prevG = fgm.GetCaravan().light;
        prevB = fgm.GetCaravan().shadow;
        // The same offset is added to both endpoints, so each line sits shifted from the button
        // centres.
        Vector3 offset = new Vector3(-20, 0, 10);
        for (int i = 0; i < rLinks.Length; i++)
        {
            if (rLinks[i] == null)
            {
                Debug.Log("Rlinks missing...");
                // Returning here also skips hover detection for this frame.
                return;
            }
            if (rLinks[i].a == null || rLinks[i].b == null)
            {
                Debug.Log("Component of RLink missing.");
            }
            else
                rLinks[i].lr.SetPositions(new Vector3[] {
                    rLinks[i].a.transform.position + offset,
                    rLinks[i].b.transform.position + offset});
        }

        // The first hovered button wins. When no button is hovered, mouseOver keeps its previous
        // value.
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].MouseOver())
            {
                mouseOver = buttons[i];
                break;
            }
        }
	}

    /// <summary>
    /// Pairs the two endpoint objects found in Start with the line renderer that joins them.
    /// </summary>
    public class RealLink
    {
        public LineRenderer lr;
        public GameObject a, b;
    }
}
