/*
 * Drives a save-selection menu made of a row of save cards, a new-game button and two chapter
 * buttons. Start caches the button's label and highlight, then runs Refresh, which rebuilds the
 * card array from the stored saves and slides the cards and the button into a row centered on
 * zero. Update routes clicks. The chapter and new-game buttons start WriteNewGameName, which
 * collects a typed name and calls MakeNewGame, and card clicks load, delete or copy a save.
 * Deleting or copying stops every running coroutine and restarts Refresh. Update also pans the
 * menu toward the mouse when the row is wide, and LateUpdate writes the position to the transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class saveScreen : MonoBehaviour
{
    /// <summary>
    /// Name of the save created most recently. Awake clears it, and Refresh passes whether it is
    /// empty to gameSaveLoader.AllSaves.
    /// </summary>
    public static string lastMade = "";

    public GameObject newGameButton;
    TextMesh newGameName;
    SpriteRenderer newGameHighlight;

    public GameObject saveCardPrefab;

    public AudioClip deleteSound;
    public AudioClip newGameSound;
    public AudioClip loadSound;
    public AudioClip loadSound2;

    /// <summary>
    /// Cards in the order of the last Refresh. It is null until the first Refresh runs, which
    /// Refresh uses to choose the new-game button's starting point and WriteNewGameName checks
    /// before comparing names.
    /// </summary>
    saveCard[] cards;

    public menuButton chapter2Button;
    public menuButton chapter3Button;

    /// <summary>
    /// True while a name is being typed. It blocks the button checks in Update and is the loop
    /// condition of WriteNewGameName, so clearing it ends that loop at its next check.
    /// </summary>
    private bool makingNewGame = false;

    /// <summary>
    /// Horizontal spacing between neighbouring cards, in local units.
    /// </summary>
    Vector2 disp = new Vector2(128f, 0f);

    /// <summary>
    /// Half the width of the card row, set by Refresh as the negated x of the row's left end;
    /// Update uses it both to decide whether to pan and to clamp the pan.
    /// </summary>
    private float edge = 0;

    /// <summary>
    /// Unrounded menu position. Update moves it by fractions each frame, and LateUpdate copies it
    /// to the transform.
    /// </summary>
    Vector2 truePos;

    void Awake()
    {
        lastMade = "";
    }

    void Start()
    {
        newGameName = newGameButton.GetComponentInChildren<TextMesh>();
        newGameHighlight = newGameButton.transform.Find("highlight").GetComponent<SpriteRenderer>();

        truePos = transform.position;

        // Refresh is a coroutine, so the cards animate over later frames while Update already
        // reads the new cards array.
        StartCoroutine(Refresh());

    }

    void Update()
    {
        Vector2 mp = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

        // While no name is being typed, the label resets to NEW GAME every frame and the buttons
        // are tested in order: chapter 2, chapter 3, then the new-game collider; only the last
        // shows the highlight.
        if (!makingNewGame)
        {
            newGameName.text = "NEW GAME";
            newGameHighlight.enabled = false;

            if (chapter2Button.MouseOver())
            {
                if (FInput.GetMouseButtonDown(0))
                {
                    makingNewGame = true;
                    soundPlayer.PlayFromResources("sounds/hit04", 1f);
                    StartCoroutine(WriteNewGameName(2));
                }
            }
            else if (chapter3Button.MouseOver())
            {
                if (FInput.GetMouseButtonDown(0))
                {
                    makingNewGame = true;
                    soundPlayer.PlayFromResources("sounds/hit04", 1f);
                    StartCoroutine(WriteNewGameName(3));
                }
            }
            else if (newGameButton.GetComponent<Collider2D>().OverlapPoint(mp))
            {
                newGameHighlight.enabled = true;
                if (FInput.GetMouseButtonDown(0))
                {
                    makingNewGame = true;
                    StartCoroutine(WriteNewGameName());
                }
            }
            else
            {
                newGameHighlight.enabled = false;
            }
        }

        // Each card is tested in turn: the one under the mouse is loaded, one in delete state is
        // deleted, and one in copy state is copied, after which the loop stops because Copy has
        // already started rebuilding the cards.
        if (FInput.GetMouseButtonDown(0))
        {
            for (int i = 0; i < cards.Length; i++)
            {
                if (cards[i].MouseOver())
                {
                    StartCoroutine(Flicker(cards[i]));
                    LoadSave(cards[i].currentSave);
                }
                else if (cards[i].ReadyToDelete())
                {
                    Delete(cards[i]);
                }
                else if (cards[i].ReadyToCopy())
                {
                    Copy(cards[i]);
                    cards[i].Copied();
                    break;
                }
            }
        }

        // right is the world x of the screen's right edge, and 70% of it is the threshold both for
        // panning and for the mouse zones.
        var right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x;

        // Both tests reduce to edge > 0.7 * right, so panning happens only when half the row is
        // wider than 70% of half the visible width.
        if (-edge < -right * 0.7f || edge > right * 0.7f)
        {
            Debug.Log("o");
            // Past 70% on either side, the menu slides the opposite way at a speed proportional to
            // the overshoot; for example, right = 10 and mouse x = 9 gives (9 - 7) * 7 = 14 units
            // per second leftward.
            if(mp.x > right * 0.7f)
            {
                truePos += new Vector2(-Mathf.Abs(mp.x - right * 0.7f), 0f) * Time.deltaTime * 7f;
            }
            else if(mp.x < -right * 0.7f)
            {
                truePos += new Vector2(Mathf.Abs(mp.x + right * 0.7f), 0f) * Time.deltaTime * 7f;
            }
            
            
            // Clamps the row so its right end (truePos.x + edge) stays at or beyond 0.7 * right
            // and its left end stays at or below -0.7 * right; since the row is wider than that
            // span, only one side can need correcting.
            if(truePos.x + edge < right * 0.7f)
            {
                truePos = new Vector2(-edge + right * 0.7f, truePos.y);
            }
            else if(truePos.x - edge > -right * 0.7f)
            {
                truePos = new Vector2(edge - right * 0.7f, truePos.y);
            }
        }
    }

    void LateUpdate()
    {
        // truePos passes through tools.RoundVector only on its way to the transform, so the
        // fractional movement accumulated by Update is kept in truePos.
        transform.position = tools.RoundVector(truePos, 0);
    }

    /// <summary>
    /// Plays both load sounds, hands the save to fgm and fades this AudioSource over 0.65 seconds
    /// before choosing which level to load.
    /// </summary>
    public void LoadSave(gameSave gs)
    {
        GetComponent<AudioSource>().PlayOneShot(loadSound);
        GetComponent<AudioSource>().PlayOneShot(loadSound2);
        fgm.LoadSave(gs);
        StartCoroutine(tools.FadeOutAudio(GetComponent<AudioSource>(), 0.65f));

        // fgm.CurrentSave() is read after fgm.LoadSave, so toIntro comes from the save just handed
        // over and picks developmentNotice over abbolMap.
        if (fgm.CurrentSave().toIntro)
        {
            loadingScreen.LoadLevel(-1, "developmentNotice");
        }
        else
        {
            loadingScreen.LoadLevel(-1, "abbolMap", 0, true);
        }
    }

    /// <summary>
    /// Removes the save through gameSaveLoader, destroys its card and cancels any name entry.
    /// StopAllCoroutines ends WriteNewGameName, Flicker and any unfinished Refresh before a new
    /// Refresh rebuilds the row.
    /// </summary>
    public void Delete(saveCard sc)
    {
        soundPlayer.PlayClip(deleteSound);
        makingNewGame = false;
        newGameName.text = "NEW GAME";
        gameSaveLoader.Delete(sc.currentSave);

        Destroy(sc.gameObject);
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }

    /// <summary>
    /// Follows the same sequence as Delete, including the delete sound, but calls
    /// gameSaveLoader.Copy and keeps the card, so Refresh can reuse it by matching its save name.
    /// </summary>
    public void Copy(saveCard sc)
    {
        soundPlayer.PlayClip(deleteSound);
        makingNewGame = false;
        newGameName.text = "NEW GAME";
        gameSaveLoader.Copy(sc.currentSave);
        StopAllCoroutines();
        StartCoroutine(Refresh());
    }

    /// <summary>
    /// Runs once per frame while makingNewGame is true. It builds a name of at most 20 letters,
    /// digits or spaces from the typed input; Menu cancels, and Enter or Return submits unless a
    /// card already has that name, ignoring case.
    /// </summary>
    IEnumerator WriteNewGameName(int chapter = 1)
    {
        string stringie = "";
        // Counts down from 1 and wraps, and the caret is shown while it is below 0.5, so the caret
        // blinks once per second.
        float throbFactor = 1f;
        // Nothing in this method sets it to true, so only a typed newline or carriage return
        // submits.
        bool enter = false;

        while (makingNewGame)
        {
            // The label is written without the caret first, so the caret added further down
            // appears only in frames where throbFactor is below 0.5.
            newGameName.text = stringie;
            if (FInput.GetButtonDown("Menu"))
            {
                makingNewGame = false;
                newGameName.text = "NEW GAME";
            }
            else
            {

                char[] letters = FInput.inputString.ToCharArray();
                for (int i = 0; i < letters.Length; i++)
                {
                    // Backspace removes the last character and does nothing when the name is
                    // empty.
                    if (letters[i] == '\b')
                    {
                        if (stringie.Length > 0)
                        {
                            stringie = stringie.Substring(0, stringie.Length - 1);
                        }
                    }
                    else if (char.IsLetter(letters[i]) || letters[i] == ' ' || char.IsNumber(letters[i]))
                    {
                        // Once the name has 20 characters, the rest of this frame's input is
                        // dropped, including any return typed after it in the same frame.
                        if (stringie.Length > 19)
                        {
                            break;
                        }
                        stringie += letters[i];
                    }

                    // A name clash leaves fine false and typing continues; an empty name is
                    // accepted unless a card already has an empty name.
                    if (letters[i] == '\n' || letters[i] == '\r' || enter)
                    {
                        bool fine = true;

                        if (cards != null)
                        {
                            for (int k = 0; k < cards.Length; k++)
                            {
                                if (cards[k].currentSave.saveName.ToLower() == stringie.ToLower())
                                {
                                    fine = false;
                                }
                            }
                        }

                        if (fine)
                        {
                            // Clearing makingNewGame first makes the while loop end at its next
                            // check.
                            makingNewGame = false;
                            newGameName.text = "NEW GAME";
                            MakeNewGame(stringie, chapter);
                        }
                    }
                }

                throbFactor -= Time.deltaTime;
                if (throbFactor < 0f)
                {
                    throbFactor = 1f;
                }

                if (throbFactor < 0.5f)
                {
                    newGameName.text = stringie + "|";
                }
            }

            yield return true;
        }
    }

    /// <summary>
    /// Chapter 1 builds a fresh gameSave with the typed name, while chapters 2 and 3 load the
    /// saves/CH2 or saves/CH3 resource and rename it. The save is then written under its name,
    /// remembered in lastMade and loaded, which starts the level change.
    /// </summary>
    public void MakeNewGame(string s, int chapter = 1)
    {
        soundPlayer.PlayClip(newGameSound);
        makingNewGame = false;
        newGameName.text = "NEW GAME";
        gameSave gs;

        if (chapter > 1)
        {
            string path = "";
            switch (chapter)
            {
                case 2:
                    path += "CH2";
                    break;
                case 3:
                    path += "CH3";
                    break;
                default:
                    break;
            }

            gs = gameSaveLoader.LoadFromResources("saves/" + path);
            gs.saveName = s;


        }
        else
        {
            gs = new gameSave(true, s);
        }

        gameSaveLoader.Save(gs, gs.saveName);
        lastMade = s;
        // Stops Refresh, Flicker and the name loop before the save is loaded and the level change
        // begins.
        StopAllCoroutines();
        LoadSave(gs);
    }

    /// <summary>
    /// Loops until stopped, hiding the card for the last 0.07 s of each 0.15 s cycle; only
    /// StopAllCoroutines ends it.
    /// </summary>
    IEnumerator Flicker(saveCard sc)
    {
        float timer = 0.15f;

        for (; ; )
        {
            timer -= Time.deltaTime;

            if (timer < 0.07f)
            {
                sc.gameObject.SetActive(false);
            }
            else
            {
                sc.gameObject.SetActive(true);
            }

            // reset
            if (timer < 0f)
            {
                timer = 0.15f;
            }

            yield return true;
        }
    }

    /// <summary>
    /// Rebuilds cards from gameSaveLoader.AllSaves. Cards whose save name matches an old card are
    /// reused from their current position, and new ones are instantiated beyond the new-game button
    /// and slide in. Each frame eases every position toward its target, and the loop ends once
    /// every rounded position equals its target.
    /// </summary>
    public IEnumerator Refresh()
    {
        gameSave[] gs = gameSaveLoader.AllSaves(lastMade == "");
        Vector2 ngTruePos;
        // On the first Refresh the button starts 600 units to the right and slides in; later
        // refreshes animate it from where it already stands.
        if(cards == null)
        {
            ngTruePos = new Vector2(600f, 0f);
        }
        else
        {
            ngTruePos = (Vector2)newGameButton.transform.localPosition;
        }

        saveCard[] oldCards = cards;

        cards = new saveCard[gs.Length];

        // With 4 saves and disp 128, the left end is x = -256, so edge = 256, the button targets
        // -256 and the cards target -128, 0, 128 and 256.
        Vector2 left = Vector2.zero - disp * gs.Length / 2f;
        edge = -left.x;

        Vector2[] truePoses = new Vector2[gs.Length];
        Vector2[] targs = new Vector2[gs.Length];

        for (int i = 0; i < gs.Length; i++)
        {
            Debug.Log("wqew " + i);
            saveCard sc = null;
            if (oldCards != null)
            {
                // Cards are matched by exact saveName, unlike the case-insensitive duplicate check
                // in WriteNewGameName.
                for (int j = 0; j < oldCards.Length; j++)
                {
                    if (oldCards[j] != null && oldCards[j].currentSave.saveName == gs[i].saveName)
                    {
                        sc = oldCards[j];
                        break;
                    }
                }
            }

            if (sc != null)
            {
                truePoses[i] = sc.transform.localPosition;
                targs[i] = left + disp * (1 + i);
                cards[i] = sc;
                cards[i].transform.parent = transform;
                cards[i].SetSave(gs[i]);
            }
            else
            {
                // New cards start three spacings apart beyond the button's starting point, e.g. x
                // = 600 + 384 for the first card on the first Refresh.
                truePoses[i] = ngTruePos + disp * 3f * (1 + i);
                targs[i] = left + disp * (1 + i);
                cards[i] = Instantiate(saveCardPrefab).GetComponent<saveCard>();
                cards[i].transform.parent = transform;
                cards[i].SetSave(gs[i]);
            }
        }

        // Each frame covers 5 * deltaTime of the remaining distance, an exponential ease; done
        // stays true only when every rounded position lands on its target.
        float t = 5.0f;
        bool done = false;

        while (!done)
        {
            done = true;

            ngTruePos = Vector2.Lerp(ngTruePos, left, t * Time.deltaTime);
            newGameButton.transform.localPosition = tools.RoundVector(ngTruePos, -49f);

            if ((Vector2)newGameButton.transform.localPosition != left)
            {
                done = false;
            }

            int cCount = 0;
            for (int i = 0; i < gs.Length; i++)
            {
                truePoses[i] = Vector2.Lerp(truePoses[i], targs[i], t * Time.deltaTime);

                if (i < cards.Length && i < truePoses.Length)
                {
                    if (cards[i] == null)
                    {
                        continue;
                    }

                    cards[i].transform.localPosition = tools.RoundVector(truePoses[cCount], -80f + i * 3f);

                    // The shadow's z drops by 3 per card index while the card's second RoundVector
                    // argument rises by 3, so each card and shadow gets its own value.
                    cards[i].shadow.transform.localPosition = new Vector3(-13f, 18f, 75f - (i * 3f));

                    if ((Vector2)(cards[i].transform.localPosition) != targs[i])
                    {
                        done = false;
                    }

                    cCount++;
                }
            }

            yield return true;
        }
        yield break;
    }
}
