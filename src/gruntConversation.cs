/*
 * Plays a looping scripted exchange among a set of grunts: each line is said by one grunt, who
 * hops while saying it. The Do coroutine, started in Start, walks the dialogues over and over.
 * Before each line it clears all speech, and it counts the line's stayLength down only under
 * allowed conditions. LateUpdate watches every grunt and calls End when any grunt is missing or
 * dead, or has an aggro or investigation target. End stops the coroutines, sets done and clears
 * speech, after which the script does nothing more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class gruntConversation : MonoBehaviour
{
    [System.Serializable]
    public class dialogue
    {
        public int speaker;
        public string text;
        public bool sigian = true;
        public float stayLength = 3;
        public bool hop = true;
    }

    [Header("This only works when units are idling.")]
    public gruntAI[] grunts;
    public bool duringPlanning;
    public dialogue[] dialogues;

    bool done;
    public bool duringCutscenes = true;

    void Start()
    {
        StartCoroutine(Do());
    }

    private void LateUpdate()
    {
        if (done) return;
        for (int i = 0; i < grunts.Length; i++)
        {
            // If a grunt that is included in the conversation is dead or null, end the conversation early
            if (grunts[i] == null || grunts[i].self == null || grunts[i].self.Dead())
            {
                End();
                return;
            }

            // If a grunt that is included in the conversation is now aware of an enemy or an explosion, end the conversation early
            if (grunts[i].self.aggroTarget != null || grunts[i].self.investigationTarget != Vector2.zero)
            {
                End();
            }
        }
    }

    void End()
    {
        // This also halts any Hop that is still running.
        StopAllCoroutines();
        done = true;
        for (int i = 0; i < grunts.Length; i++)
        {
            if (grunts[i] != null && grunts[i].self != null)
            {
                grunts[i].self.Say(string.Empty);
            }
        }
    }

    IEnumerator Do()
    {
        // With no dialogues, the endless loop below would never yield, so the coroutine exits
        // here.
        if (dialogues.Length == 0) yield break;
        while (true)
        {
            for (int i = 0; i < dialogues.Length; i++)
            {
                string txt = dialogues[i].text;
                if (dialogues[i].sigian)
                {
                    // Lines flagged sigian are passed through SigianLanguage.Process before being
                    // spoken.
                    txt = SigianLanguage.Process(txt);
                }

                // Just in case the grunt hasn't been created yet
                while (grunts[dialogues[i].speaker].self == null)
                {
                    Debug.Log("null");
                    yield return 1;
                }

                // Waits one frame before clearing and speaking.
                yield return 1;
                ClearAll();
                grunts[dialogues[i].speaker].self.Say(txt);
                StartCoroutine(Hop(grunts[dialogues[i].speaker].self));
                // In a cutscene, the timer runs only if duringCutscenes is set. Otherwise it runs
                // only in state 1 or when duringPlanning is set. Example: with stayLength 3, state
                // 0 and duringPlanning false, the line stays up until the state changes.
                float t = dialogues[i].stayLength;
                while (t > 0)
                {
                    yield return 1;
                    int phase = manager.GetCurrentState();
                    if (fgm.cutscene)
                    {
                        if (duringCutscenes)
                        {
                            t -= Time.deltaTime;
                        }
                    }
                    else
                    {
                        if (phase == 1 || duringPlanning)
                        {
                            t -= Time.deltaTime;
                        }
                    }
                }
            }
        }
    }

    void ClearAll()
    {
        for (int i = 0; i < grunts.Length; i++)
        {
            // Unlike End, this assumes every grunt and its unit exist; LateUpdate's checks end the
            // script first if one is missing.
            grunts[i].self.Say(string.Empty);
        }
    }

    /// <summary>
    /// Toggles crouch four times at 0.15 s steps (crouch, stand, crouch, stand), about 0.45 s in
    /// all.
    /// </summary>
    IEnumerator Hop(unit u)
    {
        u.drawer.crouched = true;
        yield return new WaitForSeconds(0.15f);
        u.drawer.crouched = false;

        yield return new WaitForSeconds(0.15f);
        u.drawer.crouched = true;

        yield return new WaitForSeconds(0.15f);
        u.drawer.crouched = false;
    }
}
