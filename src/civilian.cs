/*
 * Civilian that registers itself in a shared static list, shows a bobbing talk bubble when it has
 * dialogue, and reports its position to the mouse-over marker when hovered. SpeakTo picks the next
 * dialogue string whose condition holds, stepping either randomly or in order, hands it to
 * civilianDialogueBox, and then steps again for the next talk.
 */
using UnityEngine;
using System.Collections.Generic;


public class civilian : MonoBehaviour
{
    /// <summary>
    /// Shown as the speaker name when this civilian's dialogue is opened.
    /// </summary>
    public string name;

    public civilianDialogueString[] totalDialogues;

    /// <summary>
    /// Index of the dialogue string SpeakTo tries first.
    /// </summary>
    private int nextDialogue;

    /// <summary>
    /// When set, stepping past the last string returns to the first; otherwise it stays on the last
    /// string.
    /// </summary>
    public bool loopAround;

    public bool random;

    private bool mouseDownOnMe;

    private SpriteRenderer talkBubble;

    private float a;

    // Use this for initialization
    void Start()
    {

        if (allCivilians == null)
        {
            allCivilians = new List<civilian>();
        }

        // Drops destroyed civilians before adding this one; i is stepped back so the entry shifted
        // into the removed slot is still checked.
        for (int i = 0; i < allCivilians.Count; i++)
        {
            if (allCivilians[i] == null)
            {
                allCivilians.RemoveAt(i);
                i--;
            }
            
        }

        allCivilians.Add(this);


        // Only civilians with dialogue get a bubble; it starts fully transparent and is parented
        // at bubbleHeight.
        if (totalDialogues != null && totalDialogues.Length > 0)
        {
            talkBubble = new GameObject().AddComponent<SpriteRenderer>();
            talkBubble.sprite = Resources.LoadAll<Sprite>("civilianBubbles")[0];
            talkBubble.color = new Color(1, 1, 1, 0);
            talkBubble.transform.parent = transform;
            talkBubble.transform.localPosition = new Vector3(0, bubbleHeight, 0);
        }



        // Seeding with the instance ID ties the random starting dialogue to this object.
        Random.InitState(gameObject.GetInstanceID());

        if (random)
        {
            // The upper bound is exclusive, so any dialogue string can be chosen at random.
            nextDialogue = Random.Range(0, totalDialogues.Length);
        }
    }

    public float bubbleHeight = 18;
    // Update is called once per frame
    public float overrideDistanceToTalk = -1;
    void Update()
    {
        if (fgm.cutscene || manager.MenuOrCutscene() || peacefulAvatar.inst == null)
        {
            return;
        }
        
        
    }

    float talkBubbleT = 0.5f;

    /// <summary>
    /// Starts high so a civilian counts as not talked to recently.
    /// </summary>
    public float timeSinceTalk = 100;

    void LateUpdate()
    {
        // Time is not counted while any dialogue is being read.
        if (!civilianDialogueBox.reading)
        {
            timeSinceTalk += Time.deltaTime;
        }

        if (talkBubble != null)
        {
            talkBubble.color = new Color(1, 1, 1, a);

            // A 0.5 second cycle: the bubble sits at bubbleHeight for 0.25 seconds and one unit
            // higher for the next 0.25.
            talkBubbleT -= Time.deltaTime;
            if (talkBubbleT < 0)
            {
                talkBubbleT = 0.5f;
            }

            if (talkBubbleT < 0.25f)
            {
                talkBubble.transform.localPosition = new Vector3(0, bubbleHeight, 0);
            }
            else
            {
                talkBubble.transform.localPosition = new Vector3(0, bubbleHeight + 1, 0);
            }
        }

        Vector2 mousePos = (Vector2)Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        // When hovered, the marker goes to the drawn body if there is one, else to this object.
        if (GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            if (GetComponent<peaceDrawer>() != null && GetComponent<peaceDrawer>().drawBody != null)
            {
                peacefulMouseOver.overThis = GetComponent<peaceDrawer>().drawBody.transform.position;
            }
            else
            {
                peacefulMouseOver.overThis = transform.position;
            }
        }
    }

    void OnEnable()
    {
        // Lets the player avatar rebuild its interactable set when this civilian is enabled.
        if (peacefulAvatar.inst != null)
        {
            peacefulAvatar.inst.RefreshInteractables();
        }
    }

    public void SpeakTo()
    {
        timeSinceTalk = 0;

        // Caps the search for a string whose condition holds at about 100 failed tries.
        int infiniteLoopSafe = 0;
        while (true)
        {
            civilianDialogueString check = totalDialogues[nextDialogue];

            // In order without looping, a failing last string keeps the index on itself, so the
            // loop runs until the cap.
            if (check.requiresCondition && !check.condition.IsTrue())
            {
                if (random)
                {
                    nextDialogue = Random.Range(0, totalDialogues.Length);
                }
                else
                {
                    nextDialogue++;

                    if (nextDialogue >= totalDialogues.Length)
                    {
                        if (loopAround)
                        {
                            nextDialogue = 0;
                        }
                        else
                        {
                            nextDialogue = totalDialogues.Length - 1;
                        }
                    }
                }

                infiniteLoopSafe++;
                if (infiniteLoopSafe > 100)
                {
                    // Gives up without opening any dialogue, though timeSinceTalk was already
                    // reset.
                    return;
                }
            }
            else
            {
                break;
            }
        }


        civilianDialogueBox.AssignDialogue(this, totalDialogues[nextDialogue]);

        // Steps ahead after speaking so the next talk starts from a different string.
        if (random)
        {
            nextDialogue = Random.Range(0, totalDialogues.Length);
        }
        else
        {
            nextDialogue++;

            if (nextDialogue >= totalDialogues.Length)
            {
                if (loopAround)
                {
                    nextDialogue = 0;
                }
                else
                {
                    nextDialogue = totalDialogues.Length - 1;
                }
            }
        }
    }

    /// <summary>
    /// Shared by all civilians; Start still recreates it if it has been set to null.
    /// </summary>
    public static List<civilian> allCivilians = new List<civilian>();
}

/// <summary>
/// One step of a conversation; IterateDialogue activates activateOnStart first, then either skips
/// the text, runs doCutsceneInstead, or shows words, and activates activateOnEnd after.
/// </summary>
[System.Serializable]
public class civilianDialogue
{
    [TextArea(2,8)]
    public string words;
    public bool choice;
    public bool skip;
    public GameObject activateOnStart;
    public GameObject activateOnEnd;
    public cutsceneActionReader doCutsceneInstead;
    public GameObject[] activateOnChoice;
}

/// <summary>
/// A sequence of dialogue steps that SpeakTo only picks when it requires no condition or its
/// condition is true.
/// </summary>
[System.Serializable]
public class civilianDialogueString
{
    public civilianDialogue[] dialogues;

    public bool requiresCondition;
    public saveCondition condition;
}
