/*
 * Builds a grid of topic buttons for the knowledge viewport and fills it with the names found for
 * one category. Awake clones the starting button into the full grid, caches each clone's "Name"
 * label and shows People. Configure then relabels the buttons and shows or hides them, while
 * ConfigureButton picks each portrait. Update passes a clicked label to the parent viewport as a
 * link. Configure relies on the lists that DoSetup fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnowledgeCategoryProfileList : MonoBehaviour {


    /// <summary>
    /// Total buttons including startingButton; with numPerColumn at 7, the 18 buttons form columns
    /// of 7, 7 and 4.
    /// </summary>
    private int numButtons = 18;
    public int numPerColumn = 7;

    public menuButton startingButton;
    public Vector2 displace;

    public TextMesh categoryName;

    private List<menuButton> buttons;
    private List<TextMesh> buttonTexts;

    private KnowledgeViewport viewport;

    void Awake() {
        viewport = GetComponentInParent<KnowledgeViewport>();
        DoSetup();
        Configure("People");
    }

    /// <summary>
    /// Lays clones out column by column from startingButton's position. Clones 1 to 6 each step by
    /// displace.y. At clone 7 currentIndex has reached 7, so x moves by displace.x, y returns to
    /// the start row and the count restarts at 0. Odd rows in a column sit 12 units further right,
    /// and each clone's z is 0.2 below the previous one.
    /// </summary>
    private void DoSetup() {
        buttons = new List<menuButton>();
        buttons.Add(startingButton);
        Vector3 pos = startingButton.transform.localPosition;
        int currentIndex = 1;
        for (int x = 1; x < numButtons; x++) {
            pos.z -= 0.2f;
            if (currentIndex >= numPerColumn) {
                currentIndex = 0;
                pos.x += displace.x;
                pos.y = startingButton.transform.localPosition.y;
            }
            else {
                pos += new Vector3(0, displace.y);
            }
            menuButton button = Instantiate(startingButton);
            button.transform.parent = startingButton.transform.parent;
            Vector3 additionalDisplace = Vector3.zero;
            if (currentIndex % 2 == 1) {
                additionalDisplace.x = 12;
            }
            button.transform.localPosition = pos + additionalDisplace;
            buttons.Add(button);
            currentIndex++;
        }

        // Cached by the same index as buttons, so every button needs a "Name" child with a
        // TextMesh.
        buttonTexts = new List<TextMesh>();
        for (int i = 0; i < buttons.Count; i++) {
            buttonTexts.Add(buttons[i].transform.Find("Name").GetComponent<TextMesh>());
        }
    }

    void Update() {
        // Only the first active button reporting a click is followed; the break keeps it to one
        // link per frame.
        for (int x = 0; x < buttons.Count; x++) {
            if (buttons[x].isActiveAndEnabled && buttons[x].ClickOff()) {
                viewport.LinkTo(buttonTexts[x].text);
                break;
            }
        }
    }

    /// <summary>
    /// Names come from the TextAssets under Knowledge/&lt;category&gt;. Enemies adds each enemy
    /// prefab that carries EnemyTypeInfo, and Abilities adds each sprite under abilityArt/16 that
    /// resolves to an ability, using that ability's name. Button i shows name i, and buttons past
    /// the end of the list are hidden. With 18 buttons, a 20-name category drops its last two
    /// names.
    /// </summary>
    public void Configure(string category, int page = 0) {

        categoryName.text = category;

        Debug.Log(category);

        TextAsset[] allAssets = Resources.LoadAll<TextAsset>("Knowledge/" + category);
        List<string> names = new List<string>();
        if (allAssets != null) {
            foreach (TextAsset asset in allAssets) {
                names.Add(asset.name);
            }
        }

        if (category.Equals("Enemies")) {
            GameObject[] allEnemies = Resources.LoadAll<GameObject>("Enemies");
            foreach (GameObject go in allEnemies) {
                if (go.GetComponent<EnemyTypeInfo>() != null) {
                    names.Add(go.name);
                }
            }
        }

        if (category.Equals("Abilities")) {
            Sprite[] allSprites = Resources.LoadAll<Sprite>("abilityArt/16");
            foreach (Sprite spr in allSprites) {
                string nm = spr.name;
                ability ab = ability.GetAbility(nm);
                if (ab != null) {
                    names.Add(ab.name);
                }
            }
        }

        for (int x = 0; x < buttons.Count; x++) {
            if (x < names.Count) {
                buttons[x].gameObject.SetActive(true);
                buttonTexts[x].text = names[x];
                ConfigureButton(buttons[x], category, names[x]);
            }
            else {
                buttons[x].gameObject.SetActive(false);
            }
        }
    }

    private void ConfigureButton(menuButton mb, string category, string title) {

        // All three picture children are hidden first, so only the one chosen below stays visible
        // when a button is reused for another category.
        SpriteRenderer mobImage = mb.transform.Find("Mob Image").GetComponent<SpriteRenderer>();
        SpriteRenderer abilityImage = mb.transform.Find("Ability Image").GetComponent<SpriteRenderer>();
        manDrawer draw = mb.transform.Find("Man Drawer").GetComponent<manDrawer>();

        mobImage.gameObject.SetActive(false);
        abilityImage.gameObject.SetActive(false);
        draw.gameObject.SetActive(false);

        if (category.Equals("Enemies") || category.Equals("People")) {
            EnemyTypeInfo info = EnemyTypeInfo.GetInfo(title);
            if (info != null) {
                man man = info.MakeMan();
                // A mobName longer than one character means a sprite portrait; anything else is
                // drawn as a man.
                if (info.mobName != null && info.mobName.Length > 1) {
                    mobImage.gameObject.SetActive(true);
                    mobImage.sprite = mobTools.GetSprite(info.mobName);
                }
                else {
                    draw.gameObject.SetActive(true);
                    draw.SetMan(man);
                }
            }
            else {
                // Try finding a character profile!
                try {
                    // Names with no EnemyTypeInfo are tried as flamChar members. Enum.Parse throws
                    // for any other name, which the catch turns into a warning and a button with
                    // no picture.
                    flamChar target = (flamChar) System.Enum.Parse(typeof(flamChar), title);
                    Debug.Log("FlamChar generated... " + target);
                    if (target != flamChar.None && target >= 0) {
                        // A party member in the caravan is drawn from its live state. Otherwise
                        // the character's default values decide between a mob sprite and a freshly
                        // started man.
                        partyMember pm = fgm.GetCaravan().CallPartyMember(target);
                        if (pm != null) {
                            man man = pm.ToMan();
                            if (man.mobName != null && man.mobName.Length > 1) {
                                mobImage.gameObject.SetActive(true);
                                mobImage.sprite = mobTools.GetSprite(man.mobName);
                            }
                            else {
                                draw.gameObject.SetActive(true);
                                draw.SetMan(man);
                            }
                        } else {
                            charValues cval = characterManager.GetCharValues(target);
                            if (cval.mob) {
                                mobImage.gameObject.SetActive(true);
                                mobImage.sprite = mobTools.GetSprite(cval.mobName);
                            }
                            else {
                                man man = new man();
                                man.currentCharacter = target;
                                man.KickStart();
                                draw.gameObject.SetActive(true);
                                draw.SetMan(man);
                            }
                        }
                    }
                }
                catch (System.Exception) {
                    Debug.LogWarning("Finding character profile didn't work: " + title);
                }
            }
        }
        else if (category.Equals("Abilities")) {
            // Ability art is looked up by lowercased title; a missing sprite leaves the button
            // without an image.
            Sprite s1 = Resources.Load<Sprite>("abilityArt/16/" + title.ToLower());
            if (s1 != null) {
                abilityImage.gameObject.SetActive(true);
                abilityImage.sprite = s1;
            }
        }

    }

}
