/*
 * Choice panel for dialogue. ChoiceRoutine raises the panel, labels and shows one button per
 * choice string, waits for a click and stores the chosen string in LAST_CHOICE. Update animates
 * the panel toward home while MAKING_CHOICE is set. After a choice it slides the panel down 250
 * units and hides the buttons once within 8 units, setting DELETED.
 */
using UnityEngine;
using System.Collections;

public class dialogueChoice : MonoBehaviour
{
    public menuButton[] choices;
    public static dialogueChoice inst;
    public static bool MAKING_CHOICE;
    public SpriteRenderer bg;

    Vector3 home;
    bool DELETED;

    /// <summary>
    /// Static, so the chosen text stays readable after the routine ends; it stays empty until the
    /// first choice.
    /// </summary>
    public static string LAST_CHOICE = string.Empty;

    void Awake()
    {
        for (int i = 0; i < choices.Length; i++)
        {
            choices[i].gameObject.SetActive(false);
        }
    }

    void Start()
    {
        home = transform.localPosition;
        inst = this;
        // DELETED starts true so the background stays hidden until a choice begins.
        DELETED = true;
    }

    void Update()
    {
        inst = this;
        // The background shows while choosing and during the slide-out, until the buttons are
        // hidden.
        bg.enabled = MAKING_CHOICE || !DELETED;
        if (MAKING_CHOICE)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, home, Time.deltaTime * 8f);
        }
        else if (!DELETED)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, home + new Vector3(0f, -250f, 0f), Time.deltaTime * 3f);
            if (Vector3.Distance(transform.localPosition, home + new Vector3(0f, -250f, 0f)) < 8f)
            {
                for (int i = 0; i < choices.Length; i++)
                {
                    choices[i].gameObject.SetActive(false);
                }
                DELETED = true;
            }
        }
    }

    public IEnumerator ChoiceRoutine(string[] choiceStrings)
    {
        // Starts from the lowered position so Update's lerp raises the panel into view at a rate
        // of 8 per second.
        transform.localPosition = home + new Vector3(0f, -250f, 0f);
        MAKING_CHOICE = true;
        soundPlayer.PlayFromResources("sounds/equipKey", 1f, 1f);

        for (int i = 0; i < choices.Length; i++)
        {
            // Buttons beyond the number of strings are hidden, and strings beyond the number of
            // buttons get no button.
            if (i < choiceStrings.Length)
            {
                choices[i].gameObject.SetActive(true);
                choices[i].texts[0].text = choiceStrings[i];
            }
            else
            {
                choices[i].gameObject.SetActive(false);
            }
        }

        while (true)
        {
            yield return 1;

            Vector3 p = dialogueScreen.inst.GetComponent<Camera>().ScreenToWorldPoint(FInput.mousePosition);
            p.z = dialogueScreen.inst.transform.position.z + 5f;
            p += new Vector3(4f, -4f, 0f);

            // Loops over the shown choices only, up to the number of buttons.
            for (int i = 0; i < choiceStrings.Length && i < choices.Length; i++)
            {
                if (choices[i].ClickOn())
                { 
                    soundPlayer.PlayFromResources("sounds/equipAccessory", 1f, 1f);
                    LAST_CHOICE = choiceStrings[i];
                    // Waits one more frame before clearing MAKING_CHOICE, which is what starts the
                    // slide-out in Update.
                    yield return 1;
                    DELETED = false;
                    MAKING_CHOICE = false;
                    yield break;
                }
            }
        }
    }
}
