/*
 * Runs the campfire conversation menu as one endless coroutine. Each ally's talk button is
 * highlighted when it has a new conversation with some other ally. After a talk click, the other
 * allies are offered as partners, and choosing one plays a conversation through the
 * cutsceneActionReader. Partner buttons refresh after each conversation, until the first ally's
 * exit button is clicked. Then all talk buttons are recomputed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class campConvoMenu : MonoBehaviour
{
    /// <summary>
    /// Static so that each campfireAlly can add itself from its Start; Awake replaces it with a
    /// fresh list.
    /// </summary>
    public static List<campfireAlly> allies;
    cutsceneActionReader actionReader;

    // Start is called before the first frame update
    void Awake()
    {
        allies = new List<campfireAlly>();
        actionReader = GetComponent< cutsceneActionReader >();
    }

    private void Start()
    {
        StartCoroutine(ConvoMenuRoutine());
    }

    IEnumerator ConvoMenuRoutine()
    {
        // Waits a frame so that allies registering in their Start are already in the list.
        yield return 1;
        while (true)
        {
            yield return 1;

            //update button states according to dialogue availability
            foreach (campfireAlly c in allies)
            {
                c.activeButton = NewConversationAvailable(c);
                c.disableButton = false;
            }
            yield return 1;

            bool needRefresh = false;
            while (!needRefresh)
            {
                yield return 1;
                //player clicks a button
                foreach (campfireAlly ca in allies)
                {  
                    if (ca.talkButton.Click())
                    {
                        //we are about to plan a convo, disable all convo buttons
                        ca.disableButton = true;
                        bool cancel = false;
                        while (!cancel)
                        {
                            // Yielding before every check keeps the press that chose the first
                            // ally from also selecting a partner in the same frame.
                            yield return 1;
                            //enable conversation buttons for characters where new dialogues are available
                            foreach (campfireAlly c in allies)
                            {
                                // The chosen ally is skipped; while its disableButton is set, its
                                // talk button is hidden and its exit button is shown.
                                if (c == ca)
                                    continue;
                                c.activeButton = gameSave.NewConversationAvailable(ca.character, c.character);
                                c.disableButton = false;
                            }

                            bool needRefresh2 = false;
                            while (!needRefresh2)
                            {
                                yield return 1;
                                // Exit ends both loops, and the break skips the partner scan for
                                // this frame.
                                if (ca.exitButton.Click())
                                {
                                    cancel = true;
                                    needRefresh2 = true;
                                    break;
                                }
                                foreach (campfireAlly cb in allies)
                                {
                                    if (cb == ca)
                                        continue;
                                    if (cb.talkButton.Click())
                                    {
                                        yield return DoConversation(ca, cb);
                                        //refresh button activations and wait to be given a new command
                                        needRefresh2 = true;
                                        break;
                                    }
                                }
                            }
                        }
                        ca.disableButton = false;
                        needRefresh = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Relationship values are bucketed by tens. When the current bucket exceeds the last one
    /// talked at, the next conversation plays and is recorded; otherwise the last one replays. Last
    /// 20 and current 47 give buckets 2 and 4, so conversation 3 plays and 30 is saved.
    /// </summary>
    IEnumerator DoConversation(campfireAlly ca, campfireAlly cb)
    {
        int lastLevel = gameSave.RelationshipLastConvoLevel(ca.character, cb.character);
        int currentLevel = gameSave.RelationshipLevel(ca.character, cb.character);

        Debug.Log("Last level: " + lastLevel + "\nCurrent level: " + currentLevel);

        lastLevel /= 10;
        currentLevel /= 10;

        if (lastLevel < currentLevel)
        {
            //have not had this convo yet, give unique convo
            lastLevel++;
            string conv = gameSave.GetRelationshipConversation(ca.character, cb.character, lastLevel);
            // The conversation text goes into the reader's first action before RunAll plays it.
            actionReader.arr[0].text = conv;
            yield return StartCoroutine(actionReader.RunAll());

            lastLevel *= 10;

            gameSave.SetRelationshipLastConvoLevel(ca.character, cb.character, lastLevel);
        }
        else
        {
            //use the last convo level at this character
            string conv = gameSave.GetRelationshipConversation(ca.character, cb.character, lastLevel);
            actionReader.arr[0].text = conv;
            yield return StartCoroutine(actionReader.RunAll());
        }
    }

    /// <summary>
    /// True if this ally has a new conversation with at least one other listed ally.
    /// </summary>
    bool NewConversationAvailable(campfireAlly ca)
    {
        foreach (campfireAlly c in allies)
        {
            if (c == ca)
                continue;
            if(gameSave.NewConversationAvailable(ca.character, c.character))
            {
                return true;
            }
        }

        return false;
    }
}
