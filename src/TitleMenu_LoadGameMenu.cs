/*
 * Runs the title screen's load-game list. It reads saves from gameSaveLoader into cached arrays,
 * groups and sorts them into availableSaves, and shows them a page at a time on paired regular and
 * deprecated slot buttons. FullRefresh reloads the cache, Refresh builds either one entry per save
 * name or every copy of one name, and DisplayPage fills the slots. Update handles loading, opening
 * a name's copies and paging. The DeleteRtn coroutine runs a separate delete mode and shares the
 * deleting flag with Update and FlickerDelBtnRtn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TitleMenu_LoadGameMenu : MonoBehaviour {

    /// <summary>
    /// Cached references to one slot's button, its child text meshes and its face image, plus the
    /// save it shows, which is null when the slot is empty.
    /// </summary>
    [Serializable]
	public class LoadButton{
		public menuButton mb;
		public TextMesh saveName, lastLoc, time;
		public Image face;
		public gameSave currentSave;
		public TextMesh copies;
    }
	
    /// <summary>
    /// One list entry: the save, whether it came from the deprecated set (shown on the deprecated
    /// button), and how many saves share its name in the all-saves view.
    /// </summary>
    [Serializable]
    public class MySave {
		public gameSave save;
		public bool unstable;
		public int numVersions;
    }
    
    public static TitleMenu_LoadGameMenu inst;

	/// <summary>
	/// Slot i uses regButtons[i] and deprecButtons[i] as a pair. DisplayPage indexes deprecButtons
	/// with every regButtons index, so it needs at least as many entries.
	/// </summary>
	public menuButton[] regButtons, deprecButtons;
	private LoadButton[] regs, deprecs;
	/// <summary>
	/// Entries for the current view in display order; page p starts at entry p * regs.Length.
	/// </summary>
	private List<MySave> availableSaves;

	/// <summary>
	/// Empty means the all-saves view; otherwise it holds the save name whose copies are listed.
	/// </summary>
	private string currentSaveNameViewing = string.Empty;
		
	private int currentPage = 0;
	/// <summary>
	/// Page to return to when leaving a copies view; -1 when none is stored.
	/// </summary>
	private int remember_current_page = -1;

    public menuButton upBtn, downBtn;
    public TextMesh pageDisplay;
    
    public  readOut currentViewLabel;
    public menuButton returnToAllSavesButton;
    
	public menuButton deleteBtn;
	public GameObject deleteConfirmation;
	private bool deleting = false;

    public menuButton folderBtn;

    public AudioClip loadSound, loadSound2;
    
    private GameObject delX;
    
    /// <summary>
    /// Cached loader results, so a deletion can remove one save from memory instead of reading
    /// every save again.
    /// </summary>
    private gameSave[] lastLoadedSaves = null, lastLoadedDeprecSaves = null;

    /// <summary>
    /// Set after a page change so the paging buttons are not checked on the next frame.
    /// </summary>
    private bool justDisplayed;

    /// <summary>
    /// Reads the static instance, so Awake must already have run.
    /// </summary>
    public static bool SavesAvailable()
    {
        return inst.availableSaves != null && inst.availableSaves.Count > 0;
    }

    /// <summary>
    /// Reloads both arrays unless this is a deletion and a cache already exists. In that case the
    /// deleted save is removed from the cached lists by List.Remove. The list is then rebuilt for
    /// saveName and page 0 is shown.
    /// </summary>
    public void FullRefresh(string saveName="", gameSave mereDeletion = null)
    {
        if (mereDeletion == null || lastLoadedSaves == null) {
            lastLoadedSaves = gameSaveLoader.AllSaves();
            lastLoadedDeprecSaves = gameSaveLoader.AllSaves(false, "0.73f");
        }

        if (mereDeletion != null)
        {
            List<gameSave> editsaves = new List<gameSave>(lastLoadedSaves);
            List<gameSave> editdeprecsaves = new List<gameSave>(lastLoadedDeprecSaves);
            editsaves.Remove(mereDeletion);
            editdeprecsaves.Remove(mereDeletion);
            lastLoadedSaves = editsaves.ToArray();
            lastLoadedDeprecSaves = editdeprecsaves.ToArray();
        }

        Refresh(saveName);

        // Refresh may restore a remembered page, but the page is forced to 0 here anyway.
        currentPage = 0;
        DisplayPage();
    }
    
	public void LoadSave(gameSave gs)
    {
        soundPlayer.PlayClip(loadSound);
        soundPlayer.PlayClip(loadSound2);
        fgm.LoadSave(gs, true);
    }

    /// <summary>
    /// Scans only availableSaves. That list holds one entry per name in the all-saves view but only
    /// one name's copies in a copies view, so the answer depends on the current view.
    /// </summary>
    public bool NoSaveByThisName(string name)
    {
        foreach (MySave ms in availableSaves)
        {
            if (ms.save.saveName == name)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Wraps every inspector button in a LoadButton before FullRefresh, because DisplayPage writes
    /// through regs and deprecs.
    /// </summary>
    void Awake()
    {
        inst = this;
		regs = new LoadButton[regButtons.Length];
		deprecs = new LoadButton[deprecButtons.Length];
        for (int i = 0; i < regs.Length; i++)
        {
            regs[i] = MBToLB(regButtons[i]);
        }
        for (int i = 0; i < deprecs.Length; i++)
        {
            deprecs[i] = MBToLB(deprecButtons[i]);
        }
        availableSaves = new List<MySave>();
		currentPage = 0;
		currentSaveNameViewing = string.Empty;
        FullRefresh();
    }
    
    void Start()
    {
        // The X child must be found before the delete coroutine starts, because FlickerDelBtnRtn
        // toggles it.
        delX = deleteBtn.transform.Find("X").gameObject;
		StartCoroutine (DeleteRtn ());
    }
	
	/// <summary>
	/// Delete mode across frames. A deleteBtn click sets deleting and labels the first three filled
	/// slots 'Delete?'. Each frame after that, another deleteBtn click cancels, or a slot click
	/// opens the confirmation box on that slot. In the box, a click on the same slot deletes the
	/// save and refreshes. The box closes on the frame after any left mouse-up, unless that frame
	/// reports a click on the slot. Either way delete mode ends and the slot labels go back to
	/// their location names.
	/// </summary>
	private IEnumerator DeleteRtn()
    {
		StartCoroutine (FlickerDelBtnRtn ());
		while (true)
		{
			if (deleteBtn.ClickOff())
			{
				deleting = true;
			}
			
			yield return 1;
			if (deleting)
			{
				for (int i=0; i<regs.Length && i<3; i++)
				{
					if (regs [i].currentSave != null) {
						regs [i].lastLoc.text = "Delete?";
					}
				}
				for (int i=0; i<deprecs.Length && i<3; i++)
				{
					if (deprecs [i].currentSave != null) {
						deprecs [i].lastLoc.text = "Delete?";
					}
				}
				while (deleting)
				{
					yield return 1;
					if (deleteBtn.ClickOff())
					{
						yield return 1;
						deleting = false;
						break;
					}
					// Checks at most three slots; a regular button takes priority over the
					// deprecated button at the same index.
					for (int i=0; i<3; i++)
					{
						LoadButton lb = null;
						bool deprecated = false;
						if (regs.Length>i && regs [i].mb.ClickOff ())
						{
							lb = regs [i];
						}
						else if (deprecs.Length>i && deprecs [i].mb.ClickOff ())
						{
							lb = deprecs [i];
							deprecated = true;
						}
						if (lb != null)
						{
							soundPlayer.PlayFromResources("sounds/jump", 1f, 1f);
							deleteConfirmation.SetActive(true);
							// The box sits at the slot's position offset by -80 on z and is
							// parented to the slot, so it moves with the button.
							deleteConfirmation.transform.position = lb.mb.transform.position + new Vector3(0, 0, -80);
							deleteConfirmation.transform.parent = lb.mb.transform;
							bool ex = false;
							while (true)
							{
								yield return 1;
								if (lb.mb.ClickOff())
								{
									lb.mb.ResetClicks();
									// Deprecated saves are deleted with the same extra path
									// argument that FullRefresh passes when loading the deprecated
									// set.
									string path = string.Empty;
									if (deprecated){
										path = "0.73f";
									}
									gameSaveLoader.Delete(lb.currentSave, path);
									soundPlayer.PlayFromResources("sounds/cannonhit");
									deleteConfirmation.SetActive(false);
									GetComponent<Shaker>().mag = 2;
									yield return 1;
									//refresh
									FullRefresh(currentSaveNameViewing, lb.currentSave);
									lb.mb.ResetState();
									break;
								}
								if (ex)
								{
									soundPlayer.PlayFromResources("sounds/deny");
									deleteConfirmation.SetActive(false);
                                    break;
                                }
                                if (FInput.GetMouseButtonUp(0))
                                {
                                    ex = true;
                                }
                            }
							yield return 1;
							// A confirm or a cancel ends delete mode entirely. The outer loop then
							// exits and the labels are restored.
							deleting = false;
						}
					}
				}
				
				for (int i=0; i<regs.Length && i<3; i++)
				{
					if (regs [i].currentSave != null) {
                        regs [i].lastLoc.text = regs[i].currentSave.lastLocName;
                    }
                }
                for (int i=0; i<deprecs.Length && i<3; i++)
                {
					if (deprecs [i].currentSave != null) {
						deprecs [i].lastLoc.text = deprecs [i].currentSave.lastLocName;
					}
				}
			}
			
		}
    }
	
	/// <summary>
	/// Blinks the X every 0.2 seconds while deleting is true and shows it steadily otherwise,
	/// checking once per frame for the component's lifetime.
	/// </summary>
	private IEnumerator FlickerDelBtnRtn()
    {
		while (true)
		{
			yield return 1;
			while (deleting)
			{
				delX.SetActive(true);
				yield return new WaitForSeconds(.2f);
				delX.SetActive(false);
				deleteBtn.ResetState();
				yield return new WaitForSeconds(.2f);
			}
			delX.SetActive(true);
		}
	}

    /// <summary>
    /// Each frame: sets the header and back button from the view state, then handles slot clicks
    /// (ignored while deleting), paging and the folder button. A handled slot click returns early,
    /// so paging is skipped on that frame.
    /// </summary>
    void Update()
    {
		if (deleting)
		{
			returnToAllSavesButton.gameObject.SetActive (false);
			currentViewLabel.SetText("Choose File For Deletion...", 1);
		}
		else
		{
			// Outside delete mode the confirmation box is hidden every frame.
			deleteConfirmation.SetActive(false);
			if (currentSaveNameViewing.Equals(string.Empty))
			{
				returnToAllSavesButton.gameObject.SetActive (false);
				currentViewLabel.SetText("All Saves", 1);
			}
			else
			{
				if (returnToAllSavesButton.ClickOff())
				{
					returnToAllSavesButton.ResetClicks();
					// Refresh with no name restores the remembered page, but the lines below reset
					// it to 0.
					Refresh();
					currentPage = 0;
					DisplayPage();
				}
				returnToAllSavesButton.gameObject.SetActive (true);
				currentViewLabel.SetText("Viewing Copies of '" + currentSaveNameViewing + "'", 1);
			}
		}
		
        for (int i=0; i<regs.Length; i++)
        {
            if (regs[i].mb.ClickOff() && !deleting)
            {
                regs[i].mb.ResetClicks();
                if (regs[i].currentSave != null)
				{
					// This index assumes three slots per page, which matches DisplayPage when
					// regButtons has three entries.
					MySave ms = availableSaves[i + currentPage * 3];
					// Loads directly if the entry has one version or a copies view is open;
					// otherwise it opens that name's copies. Example: three saves named 'A' form
					// one entry with numVersions 3, and clicking it lists all three.
					if (ms.numVersions <= 1 || !currentSaveNameViewing.Equals(string.Empty))
					{
                        LoadSave(regs[i].currentSave);
                    }
                    else if (ms.numVersions > 1)
					{
                        Refresh(regs[i].currentSave.saveName);
                        soundPlayer.PlayClip(loadSound);
                        DisplayPage();
                    }
                    return;
                }
                
            }
        }
        
        // Deprecated entries always have numVersions 1, so they load directly.
        for (int i = 0; i < deprecs.Length; i++)
        {
            if (deprecs[i].mb.ClickOff() && !deleting)
            {
                deprecs[i].mb.ResetClicks();
                if (deprecs[i].currentSave != null)
                {
                    LoadSave(deprecs[i].currentSave);
                    return;
                }

            }
        }
        
        if (justDisplayed)
        {
            justDisplayed = false;
        }
        else if (upBtn.ClickOff() && upBtn.gameObject.activeInHierarchy )
        {
            currentPage--;
            if (currentPage < 0)
            {
                currentPage = 0;
            }
            DisplayPage();
            justDisplayed = true;
        }
        else if (downBtn.ClickOff() && downBtn.gameObject.activeInHierarchy)
        {
            // There is no upper clamp here. DisplayPage steps back from an empty page, and the
            // down button is hidden on the last page.
            currentPage++;
            DisplayPage();
            justDisplayed = true;
        }

        if (folderBtn.ClickOff())
        {
            tools.OpenInFileExplorer(gameSaveLoader.dataPath);
        }
    }
    
    /// <summary>
    /// Rebuilds availableSaves from the cache. With an empty name, regular saves collapse to one
    /// entry per name with a count, and deprecated saves are added. With a name, only that name's
    /// regular saves are listed, each with a count of 1. Entering a named view stores the current
    /// page and resets it to 0; going back to the empty view restores the stored page once.
    /// </summary>
    private void Refresh(string saveName="")
    {
		if (saveName.Equals (string.Empty))
        {
            if (remember_current_page >= 0)
            {
                currentPage = remember_current_page;
                remember_current_page = -1;
            }
		}
		else
		{
            remember_current_page = currentPage;
            currentPage = 0;
		}
		currentSaveNameViewing = saveName;
		
        gameSave[] saves = lastLoadedSaves;
        gameSave[] deprecSaves = new gameSave[0];
        List<int> numesses = new List<int>();
		if (saveName.Equals(string.Empty))
        {
            deprecSaves = lastLoadedDeprecSaves;
            //keep only the latest save of each name
            List<gameSave> newsaves = new List<gameSave>();
            List<string> names = new List<string>();
            for (int i = 0; i < saves.Length; i++)
            {
                string s = saves[i].saveName;
                if (names.Contains(s))
                {
                    int indd = names.IndexOf(s);
                    gameSave gs1 = saves[i];
                    gameSave gs2 = newsaves[indd];
                    // The entry keeps the save with more play time (hours, then minutes), not the
                    // later dateSaved. Example: 2:05 replaces 1:59, and on a tie the save seen
                    // first stays.
                    bool within = gs1.timeHr > gs2.timeHr || (gs1.timeHr == gs2.timeHr && gs1.timeMin > gs2.timeMin);
                    if (within)
                    {
                        newsaves[indd] = gs1;
                    }
                    // numesses stays parallel to newsaves and names and counts every save of each
                    // name.
                    numesses[indd] += 1;
                }
                else
                {
                    newsaves.Add(saves[i]);
                    names.Add(s);
                    numesses.Add(1);
                }
            }
            saves = newsaves.ToArray();
			
        }
        else
        {
            List<gameSave> newsaves = new List<gameSave>();
            //populate only matching saves
            for (int i = 0; i < saves.Length; i++)
            {
                if (saves[i].saveName.Equals(saveName))
                {
                    bool done = false;
                    for (int j = 0; j < newsaves.Count; j++)
                    {
                        gameSave from = newsaves[j];
                        gameSave addin = saves[i];
                        // A save whose CompareTime against an existing entry returns 0 goes in
                        // front of that entry; otherwise it is added at the end.
                        int comp = gameSave.CompareTime(addin, from);
                        if (comp == 0)
                        {
                            done = true;
                            newsaves.Insert(j, addin);
                            numesses.Insert(j, 1);
                            break;
                        }
                    }
                    if(!done)
                    {
                        newsaves.Add(saves[i]);
                        numesses.Add(1);
                    }
                }
            }
            saves = newsaves.ToArray();
        }
        availableSaves.Clear();

        // numesses[i] belongs to saves[i]. Each count is stored in its MySave before InsertSave
        // reorders the entries.
        for (int i = 0; i < saves.Length; i++)
        {
            MySave ms = new MySave();
            ms.save = saves[i];
            ms.unstable = false;
            Debug.Log(ms.save.saveName + " num versions " + numesses[i]);
            ms.numVersions = numesses[i];
            InsertSave(ms);
        }

        // Deprecated saves appear only in the all-saves view: they are marked unstable, each with
        // one version.
        for (int i = 0; i < deprecSaves.Length; i++)
        {
            MySave ms = new MySave();
            ms.save = deprecSaves[i];
            ms.unstable = true;
            ms.numVersions = 1;
            InsertSave(ms);
        }
        
    }

    /// <summary>
    /// One insertion step. It walks the list and stops at the first entry the new one should come
    /// before. A stable save may go before any entry; an unstable save only before unstable ones.
    /// It goes before an entry when its dateSaved is later or its name sorts earlier. Refresh
    /// inserts all stable saves first, so every unstable save lands after them.
    /// </summary>
    private void InsertSave(MySave ms)
    {
        int index = 0;
        for (int i = 0; i < availableSaves.Count; i++)
        {
            MySave them = availableSaves[i];
            bool stab = true;
            if (ms.unstable && !them.unstable)
            {
                stab = false;
            }
            bool datesort = DateTime.Compare(ms.save.dateSaved, them.save.dateSaved) > 0;
            bool namesort = string.Compare(ms.save.saveName, them.save.saveName) < 0;
            if (stab && (datesort || namesort))
            {
                break;
            }
            index++;
        }

        availableSaves.Insert(index, ms);
    }

    /// <summary>
    /// DisplayPage calls this to mark slots that appear or disappear, using a tinted, enlarged
    /// flash offset from the button.
    /// </summary>
    public void Flash(GameObject g)
    {
        GameObject f = TotemMenu.Flash(g, false, 65f);
        f.GetComponent<SpriteRenderer>().color = flashColor;
        f.transform.localScale *= 2;
        f.transform.localPosition += Vector3.right * 20;
        f.transform.localPosition += Vector3.up * 4;
    }
    public Color flashColor;

    /// <summary>
    /// Fills each slot from availableSaves starting at currentPage * regs.Length and hides slots
    /// past the end. It flashes slots whose visibility changes, then updates the arrows and the
    /// page label.
    /// </summary>
    private void DisplayPage()
    {
        int startIndex = currentPage * regs.Length;
        // When the page lies past the end, for example after a deletion or a down click, it steps
        // back and redraws.
        while (currentPage > 0 && availableSaves.Count <= startIndex)
        {
            currentPage--;
            DisplayPage();
        }

        for (int i=0; i<regs.Length; i++)
        {
            if (availableSaves.Count > startIndex + i)
            {
                if (!regs[i].mb.gameObject.activeSelf || !deprecs[i].mb.gameObject.activeSelf)
                {
                    Flash(regs[i].mb.gameObject);
                }
                Display(availableSaves[startIndex + i], i);
            }
            else
            {
                if (regs[i].mb.gameObject.activeSelf || deprecs[i].mb.gameObject.activeSelf)
                {
                    Flash(regs[i].mb.gameObject);
                }
                regs[i].mb.gameObject.SetActive(false);
                deprecs[i].mb.gameObject.SetActive(false);
                regs[i].currentSave = null;
                deprecs[i].currentSave = null;
            }
        }
        
        upBtn.gameObject.SetActive(currentPage > 0);

        // Last page index. Example: 7 entries over 3 slots gives 7/3 = 2 with remainder 1, so the
        // label reads x/3. Six entries give 2, less 1 for a zero remainder, so x/2. No entries
        // clamp to 0, so 1/1.
        int maxPageIndex = availableSaves.Count / regs.Length;
        if (availableSaves.Count % (regs.Length) == 0)
        {
            maxPageIndex--;
        }
        if (maxPageIndex < 0) {
            maxPageIndex = 0;
        }

        downBtn.gameObject.SetActive(currentPage < maxPageIndex);

        pageDisplay.text = string.Empty + (currentPage + 1) + "/" + (maxPageIndex + 1);
    }

    /// <summary>
    /// Shows one entry on slot i by activating the matching button of the pair. Regular saves also
    /// get hover text and a location trimmed to 15 characters; for example, a 20-character location
    /// becomes its first 12 characters plus '...'.
    /// </summary>
    private void Display(MySave ms, int i)
    {
        regs[i].mb.gameObject.SetActive(!ms.unstable);
        deprecs[i].mb.gameObject.SetActive(ms.unstable);
        LoadButton lb;
        if (ms.unstable)
        {
            lb = deprecs[i];
        } else
        {
            lb = regs[i];

            if (ms.numVersions <= 1)
            {
                lb.mb.GetComponent<menuMouseOver>().defaultText = "Load '" + ms.save.GetFullName() + "'";
            }
            else
            {
                lb.mb.GetComponent<menuMouseOver>().defaultText = "View copies of '" + ms.save.saveName + "' (" + ms.numVersions + ")";
            }
            lb.lastLoc.text = ms.save.lastLocName;
            const int maxLen = 15;
            if (ms.save.lastLocName.Length > maxLen)
            {
                lb.lastLoc.text = ms.save.lastLocName.Substring(0, maxLen - 3) + "...";
            }
        }

        if (deleting)
        {
            lb.lastLoc.text = "Delete?";
        }
        
        lb.currentSave = ms.save;
        lb.saveName.text = ms.save.saveName;
        lb.time.text = string.Empty + ms.save.timeHr + ":" + ms.save.timeMin.ToString("D2");

        // Copies column: blank for single saves in the all-saves view, 'x N' for grouped names,
        // and in a copies view a three-digit copy_index or 'main'.
        if (ms.numVersions <= 1)
        {
            if (currentSaveNameViewing.Equals(string.Empty))
            {
                lb.copies.text = string.Empty;
            }else
            {
                if (ms.save.isCopy)
                {
                    lb.copies.text = ms.save.copy_index.ToString("000");
                }
                else
                {
                    lb.copies.text = "main";
                }
            }
            
        }
        else
        {
            lb.copies.text = "x " + ms.numVersions;
        } 

        // The portrait comes from the last party member's character name in lower case, and names
        // under two characters fall back to 'logan'. The first sprite in dialogue/newChars/<name>
        // is used, so that folder needs at least one sprite.
        string c = ms.save.saveCaravan.party[ms.save.saveCaravan.party.Length - 1].character.ToString().ToLower();
        if (c == null || c.Length < 2)
        {
            c = "logan";
        }

        Sprite[] ss = Resources.LoadAll<Sprite>("dialogue/newChars/" + c);
        lb.face.sprite = ss[0];
        
    }
    
	/// <summary>
	/// Finds the children by exact name, so renaming 'Save Name', 'Last Location', 'Time' or
	/// 'CopyNum' breaks slot setup. The face is the child Image named 'Face', and if several match,
	/// the last one wins.
	/// </summary>
	private LoadButton MBToLB(menuButton mb)
	{
		LoadButton lb = new LoadButton ();
		lb.mb = mb;
		lb.saveName = mb.transform.Find ("Save Name").GetComponent<TextMesh> ();
		lb.lastLoc = mb.transform.Find ("Last Location").GetComponent<TextMesh> ();
		lb.time = mb.transform.Find ("Time").GetComponent<TextMesh> ();
        lb.copies = mb.transform.Find("CopyNum").GetComponent<TextMesh>();
        lb.copies.text = "";
        foreach (Image rend in mb.GetComponentsInChildren<Image>())
		{
			if (rend.gameObject.name == "Face")
			{
				lb.face = rend;
			}
		}
		return lb;
    }
}
