/*
 * Runs the world map's button panel. Each frame it slides the panel toward a shown or hidden spot
 * and handles the party, save, totem and start battle buttons. It also fades in a save-as-copy
 * button beside the save button while the mouse hovers there. home switches between the world map
 * and battle positions. displace, set by Refresh on Start and on each scene load through
 * loadingScreen, shifts everything when the totem button is hidden. Save results appear as a typed
 * message that fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class worldMap_menuButtons : MonoBehaviour, NotifyOnSceneLoad
{

	public void OnSceneLoad()
	{
		if(TitleMenu.OnTitleScreen()) return;
		Refresh();
	}

	Sprite[] partyFrames, saveFrames;

	public menuButton saveButton;
	public menuButton partyButton;
	public menuButton totemButton;
	public menuButton startBattleButton;
    public menuButton saveCopyButton;

    public GameObject shadow;

    public Collider2D saveCopyBounds;

    public Camera cam;

    Vector3 copyHome, copyHide;

    SpriteRenderer scSr;

	float save_wobbleSpd = -1;
	float totem_wobbleSpd = -2;

	void Awake()
	{
		if(cam == null)
			cam = Camera.main;
		partyFrames = Resources.LoadAll<Sprite>("partyButton");
		saveFrames = Resources.LoadAll<Sprite>("saveButton");

        // The copy button starts hidden behind the save button, at its position but keeping its
        // own z, fully transparent and inactive. Update slides it out to copyHome when it is
        // shown.
        copyHome = saveCopyButton.transform.localPosition;
        copyHide = saveButton.transform.localPosition;
        copyHide.z = copyHome.z; 
        saveCopyButton.transform.localPosition = copyHide;

        saveCopyButton.active = false;
        saveCopyButton.SetHome(copyHide);

        scSr = saveCopyButton.GetComponent<SpriteRenderer>();
        tools.SetAlpha(scSr, 0);

        // saveLog is read here, so it must be assigned before Awake.
        saveLogText = saveLog.GetComponent<TextMesh>();
        saveLog.SetInstantText("");
	}

	void Start()
	{
		loadingScreen.AddRecipient(this);
		// Positions come from the local position at Start: battleHome is 100 units to the left of
		// it and hide is 200 units below.
		home = transform.localPosition;

		worldMapHome = home;
		battleHome = home + new Vector3(-100, 0, 0);

		trueHome = transform.localPosition;
		hide = home + new Vector3(0, -200, 0);
		Refresh();
	}

	// ------------------------------------------------------
	// Show or hide the Totem button.
	void Refresh()
	{
        if (totemButton == null || totemButton.gameObject == null)
            return;
        
        // With no totems the button is hidden and the panel shifts right by 54, or by 46 when the
        // map and the dream menu are both active. With totems the shift is -8, or 0 in that case.
        if(TotemMenu.NumTotemsAvailable() <= 0)
		{
            // if the totem button is hidden, everything else is shifted over.
			totemButton.gameObject.SetActive(false);

            if (AbbolMap.Active() && DreamMenu.available)
                displace = new Vector3(46 , 0, 0);
            else
                displace = new Vector3(54, 0, 0);
		}
        else
		{
			totemButton.gameObject.SetActive(true);

            if(AbbolMap.Active() && DreamMenu.available)
                displace = new Vector3(0 , 0, 0);
            else
                displace = new Vector3(-8, 0, 0);
        }
	}

	Coroutine logCRtn;

	void Log(string s, float time)
	{
		// Stopping the running coroutine lets a new message replace the old one instead of both
		// fading the same text.
		if(logCRtn != null)
			StopCoroutine(logCRtn);
		logCRtn = StartCoroutine(LogRtn(s, time));
	}

	/// <summary>
	/// Shows the text at full alpha, waits for it to finish typing, holds it for time seconds,
	/// fades it at 4 alpha per second, then clears it.
	/// </summary>
	IEnumerator LogRtn(string s, float time)
	{
		tools.SetAlpha(saveLogText, 1);
		saveLog.SetText(s, 1f);
		while(!saveLog.done)
		{
			yield return 1;
		}
		yield return new WaitForSeconds(time);

		while(saveLogText.color.a > 0)
		{
			yield return 1;
			tools.MoveAlphaTo(saveLogText, 0, Time.deltaTime * 4);
		}
		saveLog.SetInstantText("");
	}

	float jitterTimer = 0;
	float t = 0;

    public readOut saveLog;
    TextMesh saveLogText;

	void Update()
	{
        overlapping = false;

        bool a = false;

        // Lerp at deltaTime*12 moves the panel a fraction of the remaining distance each frame. a
        // records whether the panel is heading to its shown spot.
        if (loadingScreen.isLoading || systemMenu.active || shop.active)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, hide+displace, Time.deltaTime*12);
        }
        else
        {
            if (AbbolMap.Active() || preparationsMenu.preparing)
            {
                a = true;
                transform.localPosition = Vector3.Lerp(transform.localPosition, home+displace, Time.deltaTime*12);
            }
            else
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, hide+displace, Time.deltaTime*12);
            }
        }
        
        PartyUpdate();
        SaveUpdate();
        TotemUpdate();

        // home is switched after this frame's lerp, so the new spot takes effect next frame.
        if(!AbbolMap.Active() && preparationsMenu.preparing)
        {
            home = battleHome;
            startBattleButton.gameObject.SetActive(false);
			if(startBattleButton.ClickOn())
			{
				StartCoroutine(tools.FlickerButton(startBattleButton));
				preparationsMenu.Ready();
			}
        }
        else
        {
            home = worldMapHome;
            startBattleButton.gameObject.SetActive(false);
        }

        bool shouldCopyBeVisible = false;

        
        // The copy button shows only while the panel is shown, the save button is active, the
        // mouse is inside saveCopyBounds and fgm allows a copy.
        if(saveButton.gameObject.activeSelf && a)
        {
            if(saveCopyBounds.OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition)))
                shouldCopyBeVisible = true;
        }

        
        if(!fgm.CanSaveCopy())
        {
            shouldCopyBeVisible = false;
        }

        if(shouldCopyBeVisible)
        {
            tools.MoveAlphaTo(scSr, 1, Time.deltaTime*6);
            
            Vector3 perspective = saveCopyButton.GetHome();
            perspective = Vector3.Lerp(perspective, copyHome, Time.deltaTime * 14);
            saveCopyButton.SetHome(perspective);

            saveCopyButton.gameObject.SetActive(true);
            saveCopyButton.active = true;

            // Clicks are accepted only once the fade passes 0.9 alpha, so a barely visible button
            // cannot be pressed.
            if(scSr.color.a > 0.9f) // visible!
            {
                saveCopyButton.Collider().enabled = true;

                if(saveCopyButton.ClickOff())
                {
                    string s = fgm.SaveCurrentAsCopy(); // returns the name of the save file
                    if(s.Equals(""))
                    {
                        // the save file could not be made for some reason
                        Log("Save as copy failed.", 1);
                    }
                    else
                    {
                        // Copy index 7 gives "_007"; a negative index adds nothing.
                        string _cIndex = "_" + fgm.CurrentSave().copy_index.ToString("000");
                        if(fgm.CurrentSave().copy_index < 0)
                            _cIndex = "";

                        Log("'" + fgm.CurrentSave().saveName + _cIndex + "' saved as copy: '"+s+"'.", 2);
                    }
                    
                    TotemMenu.Flash(saveCopyButton.gameObject, true, 45);
                    soundPlayer.PlayFromResources("sounds/save1", 1, 1);
                }
            }
            else // invisible!
            {
                saveCopyButton.Collider().enabled = false;
            }
        }
        else
        {
            saveCopyButton.active = false;
            // Fades out at 14 per second, faster than the fade-in at 6.
            tools.MoveAlphaTo(scSr, 0, Time.deltaTime * 14);
            
            Vector3 perspective = saveCopyButton.GetHome();
            perspective = Vector3.Lerp(perspective, copyHide, Time.deltaTime * 14);
            saveCopyButton.SetHome(perspective);

            saveCopyButton.Collider().enabled = false;
        }
	}

    void PartyUpdate()
    {
        Vector2 pos = cam.ScreenToWorldPoint(FInput.mousePosition);

        if(partyButton.ClickOn())
        {
            // Pressing either menu button closes the other menu: this toggles the party menu and
            // turns TotemMenu off.
            partyMenu.enabled = !partyMenu.enabled;
            StartCoroutine(tools.FlickerButton(partyButton));

            soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);

            totemButton.ResetState();

            TotemMenu.Flash(partyButton.gameObject, true, 45);

            if(TotemMenu.active)
                TotemMenu.active = false;            
        }
    }

	Transform save_lookatme;
    void SaveUpdate()
    {
		// Find runs each frame until the "Look at me!" child is found; after that the cached
		// Transform is reused.
		if(save_lookatme == null)
			save_lookatme = saveButton.transform.Find("Look at me!");
		Transform saveLook = save_lookatme;

		if(saveLook != null)
		{
			// The negative start value marks the base wobble speed as unread. It is captured once,
			// then doubled while unsaved changes exist.
			if(save_wobbleSpd < 0)
				save_wobbleSpd = saveButton.wobbleSpeed;
			bool unsaved = fgm.CurrentSave().unsavedChanges;
			saveLook.gameObject.SetActive(unsaved);
			if(unsaved)
			{
				saveButton.wobbleSpeed = save_wobbleSpd * 2;
			} else {
				saveButton.wobbleSpeed = save_wobbleSpd;
			}
		}

        if(saveButton.ClickOn())
        {
			// SAVE_QUEUED is cleared before saving, and SaveCurrent's return value is shown as the
			// saved name.
			fgm.inst.SAVE_QUEUED = false;
            string s = fgm.SaveCurrent();

			Log("'"+s+"' saved!", 2);

            StartCoroutine(tools.FlickerButton(saveButton));

            saveButton.ResetState();

            TotemMenu.Flash(saveButton.gameObject, true, 45);

            soundPlayer.PlayFromResources("sounds/save1", 1, 1);
        }
    }

	Transform totem_lookatme;
    void TotemUpdate()
    {
		if(totem_lookatme == null)
			totem_lookatme = totemButton.transform.Find("Look at me!");
		Transform totemLook = totem_lookatme;

		if(totemLook != null)
		{
			if(totem_wobbleSpd < 0)
				totem_wobbleSpd = totemButton.wobbleSpeed;
			
			// Same cue as the save button, driven by buyable totem powers instead of unsaved
			// changes.
			bool unbought = (TotemPowerButtons.NUM_BUYABLE > 0);
			totemLook.gameObject.SetActive(unbought);
			if(unbought)
			{
				totemButton.wobbleSpeed = totem_wobbleSpd * 2;
			} else {
				totemButton.wobbleSpeed = totem_wobbleSpd;
			}
		}

        if(totemButton.ClickOn())
        {
            TotemMenu.active = !TotemMenu.active;
            StartCoroutine(tools.FlickerButton(totemButton));

            totemButton.ResetState();

            TotemMenu.Flash(totemButton.gameObject, true, 45);

            soundPlayer.PlayFromResources("sounds/equipKey", 1, 1);

            
            if(partyMenu.enabled)
                partyMenu.enabled = false;
        }
    }

	public static bool overlapping = false;

	Vector3 home, hide, trueHome;
	Vector3 worldMapHome, battleHome;
    Vector3 displace;
}
