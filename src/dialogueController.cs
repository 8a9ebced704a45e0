/*
 * Plays a scripted cutscene on the shared dialogueScreen. Commence fades the text boxes in, then
 * ActionCoroutine runs each action in order. An action can combine a speaker line, a sprite fade
 * and a move of an object or the main camera. DoAction steps these parts by hand with MoveNext,
 * advancing them together once per frame until all finish. Pressing Menu aborts at any step, and
 * FadeOut clears both speakers, releases fgm.cutscene and toggles the end objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dialogueController : MonoBehaviour
{
    dialogueScreen dScreen;

    [System.Serializable]
    public class action
    {
        public flamChar speaker = flamChar.None;
        public string speech;
        public bool left;

        public dialogueModifier modifier;
        public spriteFadeAction spriteFade;
        public moveAction move;

        public bool HasDialogue()
        {
            // A line counts only with a speaker and more than one character of speech; a null
            // speech throws here.
            return speaker != flamChar.None && speech.Length > 1;
        }

        public bool HasSpriteFade()
        {
            // A fade counts only when a SpriteRenderer is assigned.
            return spriteFade.sr != null;
        }

        public bool HasMove()
        {
            // A move targets the main camera when mainCam is set, otherwise toMove.
            return move.toMove != null || move.mainCam;
        }
    }

    [System.Serializable]
    public class spriteFadeAction
    {
        public SpriteRenderer sr;
        public bool toVisible;
        public float fadeSpeed;
    }

    [System.Serializable]
    public class moveAction
    {
        public GameObject toMove;
        public bool mainCam;
        public Vector2 location;
        public bool smooth;
        public float speed = 10f;
    }

    [System.Serializable]
    public class dialogueModifier
    {
        public enum actorMood { normal, happy, sad, angry, shocked, tired, excited, silhouette, trainee, avatar0 }

        /// <summary>
        /// Defaults to true, so mood and position changes apply only when ignore is turned off.
        /// </summary>
        public bool ignore = true;
        public actorMood mood;
        
        public Vector2 newPosition;
        public GameObject objectToActivate;
    }

    public action[] allActions;
    public bool startOnStart;
    public GameObject activateOnEnd;
    public GameObject deactivateOnEnd;

    /// <summary>
    /// Ensures startOnStart commences the cutscene once only.
    /// </summary>
    bool started = false;

    bool skip;
    bool skipAction;

    void Update()
    {
        if (startOnStart && !started)
        {
            started = true;
            Commence();
        }
    }

    public void Commence()
    {
        dScreen = dialogueScreen.inst;

        // Without a dialogue screen nothing runs, and fgm.cutscene is left unchanged.
        if (dScreen == null)
        {
            Debug.Log("null");
            return;
        }

        // Position fixing runs alongside the fade; FadeIn then chains into ActionCoroutine.
        StartCoroutine(dScreen.FixPositions());
        StartCoroutine(FadeIn());
    }

    public IEnumerator ActionCoroutine()
    {
        fgm.cutscene = true;

        // Hides the replacement cursor; within this class it is shown again only on the Menu abort
        // path.
        replacementMouse.show = false;
        readOut reader = dScreen.currentText.GetComponent<readOut>();

        // Actions wait until any loading screen has finished.
        while(loadingScreen.isLoading)
        {
            yield return true;
        }

        for (int i = 0; i < allActions.Length; i++)
        {
            skipAction = false;
            Debug.Log("what");
            // The action is stepped here instead of being started as a coroutine, so the Menu
            // check runs between every one of its steps.
            IEnumerator act = DoAction(allActions[i]);
            while (act.MoveNext())
            {
                if (FInput.GetButtonDown("Menu", false))
                {
                    i = allActions.Length;
                    dScreen.SetActive(false);
                    // FadeOut is started rather than awaited, so the end objects are toggled
                    // later, when it finishes on its own.
                    StartCoroutine(FadeOut());
                    replacementMouse.show = true;
                    yield break;
                }
                yield return true;
            }

            // After an action with a line, waits for a fresh key press before moving on; other
            // actions advance immediately.
            while(allActions[i].HasDialogue() && !Input.anyKeyDown)
            {
                yield return false;
            }
        }

        // Normal completion waits for the fade-out to finish.
        yield return StartCoroutine(FadeOut());
        yield break;
    }

    public IEnumerator DoAction(action current)
    {
        bool diaActing = current.HasDialogue();
        bool sprActing = current.HasSpriteFade();
        bool moveActing = current.HasMove();

        // Parts that are not needed stay null; MoveNext treats null as already finished.
        IEnumerator diaIE = null;
        IEnumerator sprIE = null;
        IEnumerator moveIE = null;

        if (diaActing)
        {
            diaIE = StartDialogueAction(current);
        }

        if (sprActing)
        {
            sprIE = tools.FadeSprite(current.spriteFade.sr, current.spriteFade.toVisible, current.spriteFade.fadeSpeed, 1f, 0f);
        }

        if (moveActing)
        {
            // smooth chooses the easing routines, and mainCam takes precedence over toMove in both
            // branches.
            if (current.move.smooth)
            {
                if (current.move.mainCam)
                {
                    moveIE = tools.SmoothCamMove2(current.move.location, current.move.speed);
                }
                else
                {
                    moveIE = tools.SmoothMove(current.move.toMove, current.move.toMove.transform.position, current.move.location, current.move.speed, 1f, false, null);
                }
            }
            else
            {
                if (current.move.mainCam)
                {
                    moveIE = tools.MainCamMoveTo(current.move.location, current.move.speed, true);
                }
                else
                {
                    moveIE = tools.MoveTo(current.move.toMove, current.move.location, current.move.speed);
                }
            }
        }

        // All parts advance once per frame and the action ends when each has finished. For
        // example, a 3-frame fade and a 10-frame move start together, and the action lasts as long
        // as the move.
        while (diaActing || sprActing || moveActing)
        {
            diaActing = MoveNext(diaIE);
            sprActing = MoveNext(sprIE);
            moveActing = MoveNext(moveIE);
            yield return true;
        }

        yield break;
    }

    /// <summary>
    /// Null-tolerant step: a missing routine reports false, meaning finished.
    /// </summary>
    public bool MoveNext(IEnumerator ie)
    {
        if (ie == null)
        {
            return false;
        }
        return ie.MoveNext();
    }

    public IEnumerator FadeIn()
    {
        float t = 0f;

        // Speakers and text are cleared before the boxes become visible.
        dScreen.leftSpeaker.Invis();
        dScreen.rightSpeaker.Invis();
        dScreen.SetNone();

        Color tc = dScreen.boxSprite.color;

        // Alpha rises at 4 per second, so the fade takes about a quarter second; clamping t at 1
        // makes the final frame fully opaque.
        while (t < 1f)
        {
            t += Time.deltaTime * 4f;

            if (t > 1f)
            {
                t = 1f;
            }

            // box2 takes boxSprite's RGB too, so both boxes end with the same colour.
            dScreen.boxSprite.color = new Color(tc.r, tc.g, tc.b, t);
            dScreen.box2.color = new Color(tc.r, tc.g, tc.b, t);
            yield return true;
        }

        fgm.cutscene = true;

        // FadeIn finishes only once the whole action sequence has run.
        yield return StartCoroutine(ActionCoroutine());

        yield break;
    }

    public IEnumerator FadeOut()
    {
        float t = 1f;

        StartCoroutine(dScreen.leftSpeaker.SwitchTo(flamChar.None));
        StartCoroutine(dScreen.rightSpeaker.SwitchTo(flamChar.None));
        dScreen.SetNone();
        Color tc = dScreen.boxSprite.color;
        // cutscene is released when the fade starts, not after it.
        fgm.cutscene = false;

        while (t > 0f)
        {
            t -= Time.deltaTime * 4f;

            if (t < 0f)
            {
                t = 0f;
            }

            dScreen.boxSprite.color = new Color(tc.r, tc.g, tc.b, t);
            dScreen.box2.color = new Color(tc.r, tc.g, tc.b, t);

            yield return true;
        }

        // Both end objects are optional.
        if (activateOnEnd != null)
        {
            activateOnEnd.SetActive(true);
        }
        if (deactivateOnEnd != null)
        {
            deactivateOnEnd.SetActive(false);
        }

        yield break;
    }

    public IEnumerator StartDialogueAction(action da)
    {
        dScreen.left = da.left;

        // When a modifier is in use and the speaker differs from the one on that side, the new
        // position is also set as an override; the same speaker only gets a new desired position.
        if (!da.modifier.ignore)
        {
            if (da.left)
            {
                if (da.speaker != dScreen.leftSpeaker.currentActor)
                {
                    dScreen.leftPositionOverride = da.modifier.newPosition;
                }
                dScreen.desiredLeftPosition = da.modifier.newPosition;
                dScreen.leftSpeaker.mood = da.modifier.mood;
            }
            else
            {
                dScreen.rightSpeaker.mood = da.modifier.mood;

                if (da.speaker != dScreen.rightSpeaker.currentActor)
                {
                    dScreen.rightPositionOverride = da.modifier.newPosition;
                }
                dScreen.desiredRightPosition = da.modifier.newPosition;
            }
        }

        if (da.modifier.objectToActivate != null)
        {
            da.modifier.objectToActivate.SetActive(true);
        }

        if (da.speaker != flamChar.None)
        {
            if (da.left)
            {
                // talking is set only for non-empty speech, before the actor switch begins.
                if (da.speech.Length > 0)
                {
                    dScreen.leftSpeaker.talking = true;
                }
                yield return StartCoroutine(dScreen.leftSpeaker.SwitchTo(da.speaker));
                // This routine is stepped by hand, so the yield above waits one frame only.
                while (dScreen.leftSpeaker.Transitioning())
                {
                    yield return true;
                }
            }
            else
            {
                if (da.speech.Length > 0)
                {
                    dScreen.rightSpeaker.talking = true;
                }
                yield return StartCoroutine(dScreen.rightSpeaker.SwitchTo(da.speaker));
                // Same wait as the left side, polled until the right speaker's switch completes.
                while (dScreen.rightSpeaker.Transitioning())
                {
                    yield return true;
                }
            }
        }

        // With empty speech no text is started, and the routine goes straight to waiting on the
        // screen's done state.
        if (da.speech.Length > 0)
        {
            dScreen.StartDialogue(da.left, da.speech, false);
        }
        else
        {
            skip = true;
        }

        // A key press while the text is still running calls Skip; the loop keeps yielding until
        // the screen reports done.
        while(!dScreen.GetDone())
        {
            if (Input.anyKeyDown)
            {
                dScreen.Skip();
            }

            yield return true;
        }
    }
}
