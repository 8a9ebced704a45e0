/*
 * Single dialogue box that plays a civilian's dialogue string as a coroutine, waiting for a key
 * press between lines, and sets the static reading flag other scripts check. It is created from
 * Resources on the first AssignDialogue; any copy not created that way destroys itself in Start.
 * Each late update it resizes a dark backdrop around the text, fades the name, text and backdrop
 * in or out, and snaps its position to match the camera's fractional offset.
 */
using UnityEngine;
using System.Collections;

public class civilianDialogueBox : MonoBehaviour
{
    public AudioSource speakSound;

    public SpriteRenderer darkBox;
    public float stringSpeed;
    public readOut textReader;

    /// <summary>
    /// True from AssignDialogue until IterateDialogue finishes.
    /// </summary>
    public static bool reading;
    public static civilianDialogueBox inst;

    public static civilian currentCivilian;

    /// <summary>
    /// Text extents from the previous frame; the backdrop only grows once they stop changing.
    /// </summary>
    private Vector2 prevExtents = Vector2.zero;
    private bool fromInstantiation;

    public bool passiveDialogue;

    public void MarkInstantiated()
    {
        fromInstantiation = true;
    }

    void Awake()
    {
        
    }

    void Start()
    {
        // MarkInstantiated runs right after creation in AssignDialogue, before Start, so only that
        // copy survives.
        if (fromInstantiation)
        {
            inst = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private float nameAlpha;

    void LateUpdate()
    {
        // While the reader is running ahead the backdrop is collapsed and the fade restarts from
        // zero.
        if (textReader.isRunningAhead)
        {
            UpdateDarkBox(Vector2.zero, Vector2.zero);
            nameAlpha = 0;
        }
        else
        {
            // Changed extents collapse the box for one frame, so it is never drawn around text
            // whose size is still moving.
            if (prevExtents != (Vector2)textReader.GetComponent<Renderer>().bounds.extents)
            {
                prevExtents = textReader.GetComponent<Renderer>().bounds.extents;
                UpdateDarkBox(Vector2.zero, Vector2.zero);
            }
            else
            {
                if (reading && textReader.text.Length > 1)
                {
                    
                    // The backdrop covers the text extents plus 4 units across and 2 down.
                    UpdateDarkBox(new Vector2(0, 0), (Vector2)textReader.GetComponent<Renderer>().bounds.extents + new Vector2(4, 2));

                }
                else
                {
                    UpdateDarkBox(Vector2.zero, Vector2.zero);
                }
            }
        }

        if (reading)
        {
            // Fades at 6 per second, so a full fade takes about a sixth of a second.
            nameAlpha += Time.deltaTime * 6;

            if (nameAlpha > 1)
            {
                nameAlpha = 1;
            }
        }
        else
        {
            nameAlpha -= Time.deltaTime * 6;

            if (nameAlpha < 0)
            {
                nameAlpha = 0;
            }
        }

        // The name is drawn at 60 percent and the backdrop at 55 percent of the shared fade.
        nameText.color = new Color(1, 1, 1, nameAlpha * 0.6f);
        textReader.GetComponent<TextMesh>().color = new Color(1, 1, 1, nameAlpha);
        darkBox.color = new Color(0, 0, 0, nameAlpha * 0.55f);

        {
            Vector3 startPos = transform.position;
            // Places the box at its rounded position plus the camera's offset from its own rounded
            // position, so the box keeps the same fractional offset as the camera.
            Vector3 roundPos = tools.RoundVector(transform.position, transform.position.z);
            Vector3 camOff = Camera.main.transform.position - tools.RoundVector(Camera.main.transform.position, Camera.main.transform.position.z);
            transform.position = roundPos + camOff;
        }
    }

    public TextMesh nameText;



    public IEnumerator IterateDialogue(civilianDialogueString cds)
    {
        // Set again here so reading stays true for the whole string.
        reading = true;
        for (int i = 0; i < cds.dialogues.Length; i++)
        {
            if (cds.dialogues[i].activateOnStart != null)
                cds.dialogues[i].activateOnStart.SetActive(true);

            if (cds.dialogues[i].skip)
            {
                if (cds.dialogues[i].activateOnEnd != null)
                    cds.dialogues[i].activateOnEnd.SetActive(true);
            }
            else
            {
                if (cds.dialogues[i].doCutsceneInstead != null)
                {
                    // The cutscene runs in place of the text and the string waits for it to
                    // finish.
                    yield return StartCoroutine(cds.dialogues[i].doCutsceneInstead.RunAll());

                    if (cds.dialogues[i].activateOnEnd != null)
                        cds.dialogues[i].activateOnEnd.SetActive(true);
                }
                else
                {
                    inst.Say(cds.dialogues[i].words);
                    bool done = false;
                    // A key press while text is still printing makes it finish instantly; a press
                    // once it is done moves to the next step.
                    while (!done)
                    {
                        if (Input.anyKeyDown)
                        {
                            if (textReader.done)
                                done = true;
                            else
                                textReader.instantFinish = true;
                        }
                        // Waits one frame between key checks.
                        yield return true;
                    }
                    if (cds.dialogues[i].activateOnEnd != null)
                        cds.dialogues[i].activateOnEnd.SetActive(true);
                }
            }
        }
        // Clears the shared state and blanks the box once every step has run.
        currentCivilian = null;
        reading = false;
        UpdateDarkBox(Vector2.zero, Vector2.zero);
        textReader.SetInstantText(string.Empty);
        nameText.text = string.Empty;
    }


    public void Say(string s)
    {
        textReader.SetText(s, 1, false);
    }

    /// <summary>
    /// Passing false for focusOnCiv leaves currentCivilian as it was, so civWanderer does not stop
    /// this civilian.
    /// </summary>
    public static void AssignDialogue(civilian c, civilianDialogueString cds, bool focusOnCiv = true)
    {
        if (inst == null)
        {
            inst = tools.CreateFromResources("civilianDialogueBox").GetComponent<civilianDialogueBox>();
            inst.MarkInstantiated();
        }
        inst.passiveDialogue = false;
        
        reading = true;
        
        inst.nameText.text = c.name;
        
        // The box appears 16 units right of and 24 units above the civilian.
        inst.transform.position = c.transform.position + new Vector3(16, 24, 0);


        if (focusOnCiv)
            currentCivilian = c;

        inst.StartCoroutine(inst.IterateDialogue(cds));
    }

    public static bool Active()
    {
        // Only a focused, non-passive conversation counts as active.
        return currentCivilian != null && reading && !inst.passiveDialogue;
    }

    public void UpdateDarkBox(Vector2 topLeft, Vector2 scale)
    {
        topLeft = tools.RoundVector(topLeft, 0);
        scale = tools.RoundVector(scale, 0);
        // The box is offset right by its width and down by its height, e.g. extents (26, 8) padded
        // to a scale of (30, 10) give a position of (30, -10) before rounding.
        darkBox.transform.localPosition = tools.RoundVector(topLeft + new Vector2(scale.x, -scale.y), 0);
        darkBox.transform.localScale = scale;
    }
}
