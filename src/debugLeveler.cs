/*
 * Debug panel, toggled with Win+Up, that lists each party member as a clickable label and offers
 * an add button for the next character in toAdd. Clicking a member builds a temporary man from
 * that member's saved stats, levels it up once and passes it back to the caravan. Clicking add
 * creates a new level 10 member. Refresh rebuilds the labels from the saved party after each
 * change, and the add offer restarts from the party size.
 */
using UnityEngine;

public class debugLeveler : MonoBehaviour
{
    public flamChar[] toAdd;
    private int addIndex;

    private TextMesh[] buttons;

    private int numButtons;

    public TextMesh addButton;

    public static bool active;

    void Awake()
    {
        // Fixed room for ten labels. Refresh writes one label per party member into this array.
        buttons = new TextMesh[10];
    }

    // Use this for initialization
    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Destroys the previous Refresh's labels, using the old numButtons before it is replaced.
        for (int i = 0; i < numButtons; i++)
        {
            Destroy(buttons[i].gameObject);
        }

        partyMember[] pm = fgm.inst.currentSave.saveCaravan.party;
        numButtons = pm.Length;

        for (int i = 0; i < numButtons; i++)
        {
            buttons[i] = (Instantiate(Resources.Load("debugLevelerButton")) as GameObject).GetComponent<TextMesh>();
            buttons[i].transform.parent = transform;
            // Labels stack downward, 15 units apart, from (-219, 110, 40) in local space.
            buttons[i].transform.localPosition = new Vector3(-219, 110, 40) + (new Vector3(0, -15, 0) * i);
        }

        // The add offer resumes at the toAdd entry whose index equals the party size, so a party
        // of 3 offers toAdd[3].
        addIndex = pm.Length;
    }

    // Update is called once per frame
    void Update()
    {

        if (FInput.GetButton("Win") && FInput.GetButtonDown("Up"))
        {
            active = !active;
        }

        if (!active)
        {
            // Zero scale hides the panel while Update keeps running, so the toggle still works.
            transform.localScale = Vector3.zero;
            return;
        }

        transform.localScale = Vector3.one;

        if (addIndex < toAdd.Length)
        {
            addButton.text = "ADD " + toAdd[addIndex].ToString();

            if (addButton.GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(FInput.mousePosition)))
            {

                addButton.text = "[ADD " + toAdd[addIndex].ToString() + "]";

                if (FInput.GetMouseButtonDown(0))
                {
                    man theNewBroSquad = new man();
                    theNewBroSquad.level = 10;
                    theNewBroSquad.noName = true;
                    theNewBroSquad.GenerateRandom = true;
                    theNewBroSquad.currentCharacter = toAdd[addIndex];
                    addIndex++;

                    theNewBroSquad.KickStart();
                    fgm.inst.currentSave.saveCaravan.AddPartyMember(theNewBroSquad);
                    Refresh();
                    // Returns at once because Refresh has just replaced the labels and the party
                    // array read below.
                    return;
                }
            }
        }
        else
        {
            addButton.text = string.Empty;
        }

        partyMember[] pm = fgm.inst.currentSave.saveCaravan.party;

        for (int i = 0; i < numButtons; i++)
        {
            buttons[i].text = pm[i].character.ToString() + " " + pm[i].level.ToString();

            if (buttons[i].GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(FInput.mousePosition)))
            {
                buttons[i].text = "[" + pm[i].character.ToString() + " " + pm[i].level.ToString() + "]";

                if (FInput.GetMouseButtonDown(0))
                {


                    man theNewBroSquad = new man();
                    theNewBroSquad.level = pm[i].level;
                    theNewBroSquad.noName = true;
                    theNewBroSquad.GenerateRandom = true;
                    theNewBroSquad.currentCharacter = pm[i].character;
                    theNewBroSquad.KickStart();

                    // The saved level, experience and stats are copied onto the new unit before
                    // LevelUp is called. The result is then handed to the caravan's
                    // IncorporateAllyStats.
                    theNewBroSquad.SetStats(pm[i].level, pm[i].experience, pm[i].vitality, pm[i].strength, pm[i].Defense(), pm[i].speed, pm[i].range);
                    theNewBroSquad.LevelUp();
                    soundPlayer.PlaySound(26);

                    fgm.inst.currentSave.saveCaravan.IncorporateAllyStats(theNewBroSquad, (unit)null);

                    Refresh();
                }
            }
        }

  

    }
}
