/*
 * Manages the options menu's resolution and display-mode dropdowns and keeps them in step with the
 * "ResX", "ResY" and "Display" player prefs. On start, the instance under the current fgm root
 * does four things: it seeds missing prefs from the current screen, applies the prefs, writes them
 * back and rebuilds the dropdown lists. Editable dropdowns and the apply button appear only on the
 * title screen or when a world map avatar exists; elsewhere static text shows instead. Applying
 * reads the chosen options, changes the screen, saves the prefs, readjusts screen-fitted objects
 * and recreates fgm, all behind a loading overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Options_Resolution : MonoBehaviour, NotifyOnSceneLoad
{

    public Dropdown editRes;
    public TextMesh staticRes;
    public Dropdown editDisplay;
    public TextMesh staticDisplay;
    public static Options_Resolution inst;
    public menuButton applyButton;
    int prevResValue = -1;
    int prevDispValue = -1;

    void PrintPrefs()
    {
        Debug.Log("ResX " + PlayerPrefs.GetInt("ResX", -1));
        Debug.Log("ResY " + PlayerPrefs.GetInt("ResY", -1));
        Debug.Log("Display " + PlayerPrefs.GetInt("Display", -1));
    }

    void Update()
    {
        bool titleActive = TitleMenu.Active();

        if (titleActive || worldMapAvatar.inst != null)
        {
            editRes.gameObject.SetActive(true);
            editDisplay.gameObject.SetActive(true);

            staticDisplay.gameObject.SetActive(false);
            staticRes.gameObject.SetActive(false);
        }
        else
        {
            editRes.gameObject.SetActive(false);
            editDisplay.gameObject.SetActive(false);

            staticDisplay.gameObject.SetActive(true);
            staticRes.gameObject.SetActive(true);
        }

        if (editRes.gameObject.activeInHierarchy)
        {
            applyButton.gameObject.SetActive(true);

            if (applyButton.ClickOff())
            {
                StartCoroutine(RefreshScreen());
            }
        }
        else
        {
            applyButton.gameObject.SetActive(false);
        }

        // A click registered on the options menu's shadow collapses both dropdown lists.
        if (OptionsMenu.inst.shadow.GetComponent<menuButton>().ClickOff())
        {
            editDisplay.Hide();
            editRes.Hide();
        }
    }

    public void OnSceneLoad()
    {
    }
    void Awake()
    {
        // The first instance stays in inst; later instances leave it unchanged.
        if (inst != null && inst != this)
        {
            return;
        }
        inst = this;
    }

    void Start()
    {

        // Only the instance under the root that carries the current fgm registers for scene-load
        // notices and runs the startup sequence. Instances under other roots do nothing here.
        if (transform.root.GetComponent<fgm>() == fgm.inst)
        {
            loadingScreen.AddRecipient(this);
            StartCoroutine(DoStart(false, true));
        }
    }

    IEnumerator DoStart(bool reassign = true,bool fullScreenMode = true)
    {

        // Get from PP or write to 
        int xx = PlayerPrefs.GetInt("ResX", -1);
        int yy = PlayerPrefs.GetInt("ResY", -1);
        int displ = PlayerPrefs.GetInt("Display", -1);

        // If any of the three prefs is missing, all three are seeded. For example, a first run on
        // a 1920x1080 desktop stores 1920, 1080 and 0 (Fullscreen).
        if (xx < 0 || yy < 0 || displ < 0)
        {
            PlayerPrefs.SetInt("ResX", UnityEngine.Screen.currentResolution.width);
            PlayerPrefs.SetInt("ResY", UnityEngine.Screen.currentResolution.height);
            PlayerPrefs.SetInt("Display", 0);
        }

        // Applying, writing back and rebuilding the options each happen on a separate frame.
        yield return 1;

        AssignFromPrefs(fullScreenMode);

        yield return 1;

        // Passes the values read before seeding. For a first run these are -1, so AssignToPrefs
        // falls back to the current resolution and mode.
        AssignToPrefs(xx,yy,displ);

        yield return 1;

        RefreshOptions();

    }

    public IEnumerator RefreshScreen()
    {

        // The overlay covers the screen while mode and resolution change. It is lifted at the end
        // only if loadingScreen.inst still exists.
        loadingScreen.inst.Overlay(true, 1);
        yield return new WaitForSeconds(0.15f);
        prevResValue = editRes.value;
        prevDispValue = editDisplay.value;

        // Get Resolution

        string res = editRes.options[editRes.value].text;
        // Option text has the "WIDTHxHEIGHT" form built by RefreshOptions, so "1280x720" splits
        // into "1280" and "720".
        string[] rr = res.Split('x');

        // Get Display
        string disp = editDisplay.options[editDisplay.value].text;

        // The display option text picks the mode. "Borderless" becomes MaximizedWindow, and any
        // text not listed keeps exclusive fullscreen.
        FullScreenMode fsm = FullScreenMode.ExclusiveFullScreen;

        if (disp == "Fullscreen")
            fsm = FullScreenMode.ExclusiveFullScreen;
        else if (disp == "Windowed")
        {
            fsm = FullScreenMode.Windowed;
        }
        else if (disp == "Borderless")
        {
            fsm = FullScreenMode.MaximizedWindow;
        }
        Screen.fullScreenMode = fsm;

        int w = UnityEngine.Screen.currentResolution.width;
        int h = UnityEngine.Screen.currentResolution.height;
        // If the text does not split into two parts, the resolution is left alone. w and h then
        // stay at the current screen size, and that size is what gets saved.
        if (rr != null && rr.Length > 1)
        {
            w = parseHelper.ParseInt(rr[0]);
            h = parseHelper.ParseInt(rr[1]);

            Screen.SetResolution(w, h, fsm);
        }

        yield return new WaitForSeconds(0.4f);
        yield return new WaitForEndOfFrame();
        
        yield return 1;

        // Saves the requested width and height, with the dropdown index stored as the display
        // mode.
        AssignToPrefs(w, h, editDisplay.value);
        yield return 1;

        yield return 1;

        fitWithScreen.AllAutoAdjustToResChange();

        fgm.RecreateFGM();

        if (loadingScreen.inst != null)
        {
            loadingScreen.inst.Overlay(false, 1f);
        }
    }

    public void RefreshOptions()
    {

        // Both dropdowns are rebuilt from scratch on every call.
        editRes.options = new System.Collections.Generic.List<Dropdown.OptionData>();
        editRes.options.Clear();

        Resolution[] resolutions = UnityEngine.Screen.resolutions;



        int ResX = PlayerPrefs.GetInt("ResX", -1);
        int ResY = PlayerPrefs.GetInt("ResY", -1);

        if (ResX == -1 || ResY == -1)
        {
            ResX = UnityEngine.Screen.currentResolution.width;
            ResY = UnityEngine.Screen.currentResolution.height;
        }

        bool found = false;

        System.Collections.Generic.List<string> uniqueRes = new System.Collections.Generic.List<string>();
        // Unity can list the same size more than once, for example at different refresh rates.
        // Repeated "WxH" texts are skipped so each size appears once. The first unique entry that
        // matches the saved size is selected, at index count-of-unique-entries minus one.
        for (int i = 0; i < resolutions.Length; i++)
        {
            string s = string.Empty + resolutions[i].width + "x" + resolutions[i].height;
            if (uniqueRes.Contains(s)) continue;

            uniqueRes.Add(s);
            editRes.options.Add(new Dropdown.OptionData(s));

            if (!found)
            {
                if (ResX == resolutions[i].width && ResY == resolutions[i].height)
                {
                    editRes.value = uniqueRes.Count - 1;
                    editRes.captionText.text = string.Empty + resolutions[i].width + "x" + resolutions[i].height;
                    found = true;
                }
            }
        }

        // A saved size that the display does not offer is appended as the last option and
        // selected, so the stored choice stays visible.
        if (!found)
        {
            string s = string.Empty + ResX + "x" + ResY;
            uniqueRes.Add(s);
            editRes.options.Add(new Dropdown.OptionData(s));
            editRes.value = uniqueRes.Count-1;
            editRes.captionText.text = s;
        }

        // Option order 0 Fullscreen, 1 Windowed, 2 Borderless matches the Display pref indices
        // used by AssignFromPrefs and AssignToPrefs.
        editDisplay.options = new System.Collections.Generic.List<Dropdown.OptionData>();
        editDisplay.options.Clear();
        editDisplay.options.Add(new Dropdown.OptionData("Fullscreen"));
        editDisplay.options.Add(new Dropdown.OptionData("Windowed"));
        editDisplay.options.Add(new Dropdown.OptionData("Borderless"));

        int display = PlayerPrefs.GetInt("Display", -1);
        if (display < 0)
        {
            // Modes without a case, such as MaximizedWindow, fall to the default and show
            // Fullscreen.
            switch (Screen.fullScreenMode)
            {
                default:
                case FullScreenMode.ExclusiveFullScreen:
                    editDisplay.value = 0;
                    editDisplay.captionText.text = "Fullscreen";
                    break;
                case FullScreenMode.Windowed:
                    editDisplay.value = 1;
                    editDisplay.captionText.text = "Windowed";
                    break;
                case FullScreenMode.FullScreenWindow:
                    editDisplay.value = 2;
                    editDisplay.captionText.text = "Borderless";
                    break;
            }
        }
        else
        {
            // A stored index other than 0, 1 or 2 leaves the caption text unchanged.
            editDisplay.value = display;
            switch (display)
            {
                case 0:
                    editDisplay.captionText.text = "Fullscreen";
                    break;
                case 1:
                    editDisplay.captionText.text = "Windowed";
                    break;
                case 2:
                    editDisplay.captionText.text = "Borderless";
                    break;
            }
        }

        prevDispValue = editDisplay.value;
        prevResValue = editRes.value;
    }

    /// <summary>
    /// Applies the stored mode and size to the screen. When doFullScreenMode is false, or no
    /// Display value is stored, the mode is not changed, yet SetResolution still receives
    /// ExclusiveFullScreen.
    /// </summary>
    public void AssignFromPrefs(bool doFullScreenMode = true)
    {
        int ResX = PlayerPrefs.GetInt("ResX", -1);
        int ResY = PlayerPrefs.GetInt("ResY", -1);
        int display = PlayerPrefs.GetInt("Display", -1);


        FullScreenMode fsm = FullScreenMode.ExclusiveFullScreen;


        if (display != -1)
        {
            if (doFullScreenMode)
            {
                if (display == 0)
                    fsm = FullScreenMode.ExclusiveFullScreen;
                else if (display == 1)
                {
                    fsm = FullScreenMode.Windowed;
                }
                else if (display == 2)
                {
                    fsm = FullScreenMode.FullScreenWindow;
                }
                Screen.fullScreenMode = fsm;
            }
        }

        // The resolution is applied only when both stored dimensions are positive.
        if (ResX > 0 && ResY > 0)
        {
            int w = ResX;
            int h = ResY;
            Screen.SetResolution(w, h, fsm);
        }
    }

    /// <summary>
    /// Writes the three prefs and saves them. A non-positive w or h is replaced by the current
    /// screen size, and a negative display is derived from the current mode. An unlisted mode such
    /// as MaximizedWindow is stored as 0 and also switches the screen to exclusive fullscreen.
    /// </summary>
    public void AssignToPrefs(int w = -1, int h = -1, int display = -1)
    {
        int ww = Screen.currentResolution.width;
        int hh = Screen.currentResolution.height;
        if (w > 0)
            ww = w;
        if (h > 0)
            hh = h;
        int dd = 0;

        if (display >= 0)
            dd = display;
        else
        {
            switch (Screen.fullScreenMode)
            {
                case FullScreenMode.ExclusiveFullScreen:
                    dd = 0;
                    break;
                case FullScreenMode.Windowed:
                    dd = 1;
                    break;
                case FullScreenMode.FullScreenWindow:
                    dd = 2;
                    break;
                default:
                    dd = 0;
                    Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                    break;
            }
        }

        PlayerPrefs.SetInt("ResX", ww);
        PlayerPrefs.SetInt("ResY", hh);
        PlayerPrefs.SetInt("Display", dd);
        PlayerPrefs.Save();
    }
}
