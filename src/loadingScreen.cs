/*
 * Persistent loading camera and cover that run scene changes. LoadLevel records a scene index or
 * path and sets timers. Update raises the cover's alpha a, waits preTimer, then starts an async
 * load. When that load finishes, it notifies registered recipients and fades the cover back out.
 * Overlay can fade the cover by itself, and the static flags publish loading and coverage state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class loadingScreen : MonoBehaviour
{
	public Texture2D[] frames;
    float timer;
	public float timeBetweenFrames;
    int frame;
	public Font f;
    bool loading;
	Color currentColor;
    public bool go;
    public string lastLoadedPath;
    public SpriteRenderer cover;
    public SpriteRenderer icon;

    public static loadingScreen inst;
    private int levelToLoad = -1;
    private string pathToLoad = string.Empty;
    public float preTimer;
    private AsyncOperation currentOperation = null;
    public static bool done = true;
    public static bool levelIsGenerating = false;
    /// <summary>
    /// Countdown used while done is false; LoadLevel sets it to 2, or 0 in fast mode.
    /// </summary>
    static float bufferTimer = 0.3f;
    public static bool isLoading = false;
    public static bool covered = false;
    /// <summary>
    /// Cover alpha. It normally lies between 0 and 1, but is set to 2 once the screen is fully
    /// covered during a load.
    /// </summary>
    float a;
    Camera cam;
    public static float maxVolume = 1;

    /// <summary>
    /// Components told through OnSceneLoad when a load completes; the list is static so it survives
    /// scene changes.
    /// </summary>
    static List<MonoBehaviour> onSceneLoadRecipients = new List<MonoBehaviour>();
    bool reviveAll = true;
    public bool allowedToFadeOut = true;

    public string GetCurrentPathToLoad()
    {
        return pathToLoad;
    }

    private static bool AlwaysLoadFast()
    {
        return SuperfastPlayer.Active();
    }

    public static void AddRecipient(MonoBehaviour mb)
    {
        // The list is created lazily in case it is null.
        if (onSceneLoadRecipients == null) { onSceneLoadRecipients = new List<MonoBehaviour>(); }
        onSceneLoadRecipients.Add(mb);
    }

    public float GetAlpha()
    {
        return a;
    }

    public bool superFast;

    void Awake()
    {
        // The first instance becomes inst and is kept across scene loads.
        if (inst == null) { inst = this; }
        DontDestroyOnLoad(gameObject);
        currentColor = new Color(1, 1, 1, 0);


    }

    private bool doOverlay;

    void Start()
    {
        maxVolume = PlayerPrefs.GetFloat("volumeActual", 1);
        cam = GetComponent<Camera>();
        icon.transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)) + new Vector3(-12, 8, 40);
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Fades the cover in or out at 6 × speed per unit.dt() without loading anything. Both loops
    /// stop as soon as a load begins.
    /// </summary>
    public IEnumerator Overlay(bool active, float speed = 1)
    {
        if (active)
        {
            // doOverlay stops Update's fade-out branch from undoing an active overlay.
            doOverlay = true;
            while (a < 1 && !isLoading)
            {
                a += unit.dt() * 6f * speed;
                if (a > 1) { a = 1; }
                yield return true;
            }
        } else
        {
            doOverlay = false;
            while (a > 0 && !isLoading)
            {
                a -= unit.dt() * 6f * speed;
                if (a < 0) { a = 0; } 
                yield return true;
            }
        }
    }

    void Update()
    {
        covered = a > 0.15f;
        // The camera renders only while loading, while any cover is showing, or while the console
        // is active.
        cam.enabled = isLoading || a > 0 || fgm_console.ACTIVE;
		if (inst == null) { inst = this; }
        if (!done && !levelIsGenerating)
        {
            // While done is false the cover is held opaque and this timer counts down, paused
            // while levelIsGenerating is set; below zero, done becomes true.
            bufferTimer -= unit.dt();
            if (bufferTimer < 0)
            {
                done = true;
            }
        }
        // isLoading is recomputed every frame and is true only while a request or an unfinished
        // async operation remains.
        isLoading = false;
        if (done)
        {

            if (levelToLoad != -1 || pathToLoad != string.Empty || (currentOperation != null && !currentOperation.isDone) || (challengePlayer.inst != null && challengePlayer.loading))
            {
                isLoading = true;
                // The cover rises at 1 per second while the listener volume drops to match, so at
                // a = 0.5 the volume is half the master volume.
                a += unit.dt() * 1;
                AudioListener.volume = fgm.GetMasterVolume() * (1 - a);
                if (a >= 1 || superFast)
                {
                    AudioListener.volume = 0;
                    // Setting a to 2 makes the later fade-out, at 3 per second, take about
                    // two-thirds of a second before a reaches 0.
                    a = 2;
                    preTimer -= Time.deltaTime;
                    // The scene load waits for preTimer to run out and for any dialogue fade-out
                    // to finish.
                    if (preTimer <= 0 && !dialogueScreen.fadingOut)
                    {
                        if (levelToLoad != -1)
                        {
                            currentOperation = SceneManager.LoadSceneAsync(levelToLoad);
                            // The stored request is cleared as soon as the load starts, so each
                            // request starts only one async load.
                            levelToLoad = -1;
                        }
                        else if (pathToLoad != string.Empty)
                        {
                            currentOperation = SceneManager.LoadSceneAsync(pathToLoad);
                            pathToLoad = string.Empty;
                        }
                    }
                }
            }
            else if (!doOverlay)
            {
                if (allowedToFadeOut)
                {
                    // Recipients are notified once per load, on the first frame after the
                    // operation reports done, and then the operation is cleared.
                    if (currentOperation != null && currentOperation.isDone)
                    {
                        Cleanup.EndMenus();
                        NotifySceneLoad();
                        currentOperation = null;
                    }

                    a -= unit.dt() * 3;
                    if (a < 0) { a = 0; }
                } else
                {
                    // While fading out is not allowed, the cover stays fully opaque.
                    a = 1;
                }
            }
        } else
        {
            a = 1;
        }
        cover.color = new Color(cover.color.r, cover.color.g, cover.color.b, a);
        if (isLoading)
        {
            // The castle icon fades with the cover only while loading; otherwise it is hidden.
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, a);
        } else
        {
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);
        }
    }

    private void LateUpdate()
    {
        if (!isLoading)
        {
            // Outside loading, volume eases back toward the master volume at 0.6 per second, so
            // going from 0 to 1 takes about 1.7 seconds.
            AudioListener.volume = tools.MoveFloatTowards(AudioListener.volume, fgm.GetMasterVolume(), Time.deltaTime * 0.6f);
        }
    }

    static void NotifySceneLoad()
    {
        // Clears the cutscene flag, then calls OnSceneLoad on each live, enabled, active
        // recipient.
        fgm.cutscene = false;
        if (onSceneLoadRecipients != null)
        {
            foreach (MonoBehaviour mb in onSceneLoadRecipients)
            {
                if (mb == null) { continue; }
                if (mb != null)
                {
                    if (mb.gameObject == null || !mb.enabled || !mb.gameObject.activeInHierarchy) { continue; }
                }
                // The cast requires every registered recipient to be a NotifyOnSceneLoad.
                NotifyOnSceneLoad notifier = (NotifyOnSceneLoad)mb;
                if (notifier != null)
                {
                    notifier.OnSceneLoad();
                } else
                {
                    Debug.Log("Can't find NOSL");
                }

            }
        }
    }

    /// <summary>
    /// Returns true if the screen is still very dark, false if it isn't painful to look at.
    /// </summary>
    /// <returns></returns>
    public static bool LoadingScreenStillUp()
    {
        // Returns true for any alpha above zero, including the faint tail of a fade-out.
        return inst != null && inst.a > 0;
    }

    public static void AllowToFade(bool b)
    {
        if (inst != null)
            inst.allowedToFadeOut = b;
    }

	public static void Go()
	{
		inst.go = true;
	}
	
	/// <summary>
	/// Queues a scene load by build index or by path for Update to carry out. It resets several
	/// node, location and skit counters first. A path starting with '[' is resolved as a
	/// conditional path. Without an instance, the scene loads at once and synchronously.
	/// </summary>
	public static void LoadLevel(int levelNum = -1, string path = "", int conditionInt = 0, bool castle = true, bool fast = false)
    {
        // In always-fast mode the castle icon is hidden and the short timers are used.
        if (AlwaysLoadFast()) { castle = false; fast = true; }
        fgm.inst.returnToChallenge = false;
        if (!isLoading)
        {
            // Re-reads the saved volume only when no load is already in progress.
            maxVolume = PlayerPrefs.GetFloat("volumeActual", 1f);
        }
        worldMapNode.numNodes = 0;
		mapLocation.numLocations = 0;
		skit.numSkitsAvailable = 0;
		skit.currentSkit = 0;
		fgm.cutscene = false;
		systemMenu.active = false;
        if (path != string.Empty && path[0] == '[')
        {
            path = ProcessConditionalPath(path);
        }
        if (path != string.Empty && inst != null) { inst.lastLoadedPath = path; }
        if (inst == null)
        {
            if (levelNum != -1)
            {
                SceneManager.LoadScene(levelNum);
            } else if (path != string.Empty)
            {
                SceneManager.LoadScene(path);
            }
            
            return;
        }
        bufferTimer = 2;
        inst.preTimer = 1;
        // Fast loads skip the buffer and wait 0.1 s instead of 1 s before starting the async load.
        if (fast)
        {
            bufferTimer = 0;
            inst.preTimer = 0.1f;
        }
        if (inst.reviveAll && currentGame.inst != null)
        {
            currentGame.inst.ResetDead();
        }
        inst.icon.enabled = castle;
        inst.levelToLoad = levelNum;
        // Only one request is held at a time, so a later call replaces an earlier unstarted one.
        inst.pathToLoad = path;
    }

    /// <summary>
    /// Resolves a bracketed list such as "[a&amp;b=SceneX,c=SceneY,Home]". Every fact joined by
    /// '&amp;' must be in the save for its scene to be chosen, and the first passing entry wins. An
    /// entry without '=' is returned as a default. With facts a and c but not b, the result is
    /// "SceneY".
    /// </summary>
    private static string ProcessConditionalPath(string path)
    {
        // Every bracket is removed, not only the outer pair.
        path = path.Replace("[", string.Empty);
        path = path.Replace("]", string.Empty);
        string[] conditionals = path.Split(',');
        for (int i = 0; i < conditionals.Length; i++)
        {
            if (!conditionals[i].Contains("="))
            {
                return conditionals[i];
            }
            string[] split = conditionals[i].Split('=');
            string[] conditions = split[0].Split('&');
            bool passes = true;
            for (int j = 0; j < conditions.Length; j++)
            {
                if (!fgm.CurrentSave().HasFact(conditions[j]))
                {
                    passes = false;
                    break;
                }
            }
            if (passes)
            {
                return split[1];
            }
        }
        
        // No match and no default gives an empty path, which leaves nothing queued by path.
        return string.Empty;
    }
}
