/*
 * Runs a party screen with four parts: a grid of character buttons, a main panel showing the
 * selected member's weapon, accessory and consumable slots, a paged item list filtered by type,
 * and a promotion panel. Start places the panels and the camera, then starts DoStart, which waits
 * one frame, builds the character buttons and the item list, and enters draft mode when
 * spawnAllies.inst exists or non-draft mode when it does not. Each frame, Update slides the camera
 * and panels in or out, keeps every button's drafted flag matched to the draft list, and handles
 * hovers and clicks on characters, equip slots, item buttons and sort buttons. Every item move
 * goes through the caravan from fgm.GetCaravan() and through the party members. After a move,
 * RefreshItems, mainChar.RefreshItems and RefreshChars bring the display back in line. The draft,
 * the chars and items arrays, currentlySelected, currentItemType and the per-type page numbers are
 * shared by all of these methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Singleton screen component, reached through inst. It implements NotifyOnSceneLoad so Start can
/// register it with loadingScreen, and its OnSceneLoad does nothing.
/// </summary>
public class partyMenu : MonoBehaviour, NotifyOnSceneLoad {

    /// <summary>
    /// Clicking a character toggles its draft membership only while this is true, because
    /// ChooseCharacter returns early otherwise. StartDraft sets it and StartNonDraft clears it.
    /// When it is already set in the inspector, Awake opens the menu.
    /// </summary>
    public bool preparationMenu = false;
    public rankUpScreen classUpgrade;
    public menuButton rankUpButton;

    /// <summary>
    /// True while the promotion panel is meant to be shown. The rank-up button toggles it. It is
    /// cleared when the selected member cannot upgrade, and when the camera has risen more than 350
    /// units above hcamLoc while the menu is closed.
    /// </summary>
    private bool upgrading;

    public partyMenuMainCharDisplay mainChar;
 
    public partyMenuChar initialCharacterButton;
    public partyMenuItem initialItemButton;
    public GameObject initialItemSpotObject;
    /// <summary>
    /// Holds one button per party member, at the same index as in fgm.GetParty(). Index 0 is always
    /// initialCharacterButton itself, and every other entry is a clone of it.
    /// </summary>
    private partyMenuChar[] chars;


    public SpriteRenderer darkOverlay;

    /// <summary>
    /// Holds the item buttons for the current page only, replaced on each RefreshItems. Entries can
    /// be null, so every loop over it skips nulls.
    /// </summary>
    private partyMenuItem[] items;

    public Camera cam;
        
    /// <summary>
    /// Index into both chars and fgm.GetParty(). RefreshChar uses it to choose the member shown in
    /// mainChar, so it must stay below the party size.
    /// </summary>
    private int currentlySelected;

    public itemDisplay selectedItem;

    /// <summary>
    /// Because this is static, inside this class it hides the inherited Behaviour.enabled. Every
    /// use of enabled here reads and writes this shared open or closed flag, not the component's
    /// own enabled state.
    /// </summary>
    public static bool enabled = false;

    public itemSortButton[] sortButtons;

    /// <summary>
    /// Grid origin for the item buttons. DoStart copies it from initialItemSpotObject and then
    /// hides that marker object.
    /// </summary>
    public Vector3 initialItemPosition;
    public static partyMenu inst;

    /// <summary>
    /// Target colors that Update lerps button front and back sprites towards, 15 times deltaTime
    /// per frame, depending on selected, hovered or idle state. The selected character button uses
    /// charBackSelect for its back color instead.
    /// </summary>
    public Color buttonReg;
    public Color buttonHighlight;
    public Color buttonSelect;


    public Color buttonBackReg;
    public Color buttonBackHighlight;
    public Color buttonBackSelect;

    public Color draftButtonReg;
    public Color draftButtonBackReg;

    public Color draftedReg;
    public Color draftedSelected;
    public Color draftedHighlighted;

   /// <summary>
   /// Highlight sprites over the three equip slots. Each one needs a Collider2D, because Update
   /// calls GetComponent on them every frame for hover and click tests.
   /// </summary>
   public SpriteRenderer wepHL;
    public SpriteRenderer accHL;
    public SpriteRenderer conHL;

    public Vector2 spaceBetweenCharButtons;
    public Vector2 spaceBetweenItemButtons;


    /// <summary>
    /// Colliders of the main panel's slots, in slot order 0 weapon, 1 accessory, 2 consumable,
    /// taken in Awake from mainChar.items.
    /// </summary>
    private Collider2D currentWep;
    private Collider2D currentAcc;
    private Collider2D currentCon;

    /// <summary>
    /// Number of buttons per grid row before a row wraps: character buttons in RefreshAllChars and
    /// ReconstructChars, item buttons in RepositionItems.
    /// </summary>
    public int numCharButtonsPerRow = 5;
    public int numItemButtonsPerRow = 5;

    /// <summary>
    /// Index into items of the button left-clicked during the current frame. Update resets it to -1
    /// before scanning the items, so it only lasts from the click until LateUpdate.
    /// </summary>
    private int itemSelected = -1;
    /// <summary>
    /// Number of drafted members. Update sets it from draft.Count, and LateUpdate recounts it from
    /// the buttons' drafted flags. ChooseCharacter compares it with NumAlliesAllowed to refuse
    /// extra picks.
    /// </summary>
    private int numChosen = 0;
    /// <summary>
    /// Party members in the order they were drafted. It is seeded from the save's lastDraftOrder,
    /// which holds indices into fgm.GetParty(). Update treats it as the source of truth and copies
    /// membership onto the character buttons.
    /// </summary>
    private List<partyMember> draft;

    private itemType currentItemType = itemType.all;

    /// <summary>
    /// Toggled by sort button 4. When true, items currently equipped by party members are listed,
    /// with their owner, ahead of caravan items.
    /// </summary>
    private bool showHeldItems;
	public TextMesh silver;
	public TextMesh emptyNotifier;
    public TextMesh numDraftedText;

    public GameObject allItemStuff;
	
	public TextMesh pageDisplay;

    public menuButton pageUp;
    public menuButton pageDown;

    /// <summary>
    /// Remembered page for each list type, so switching tabs returns to the page last viewed there.
    /// ItemPageUpdate can push a value out of range, and RefreshItems clamps it and writes it back.
    /// </summary>
    private int toolPage = 0;
    private int accPage = 0;
    private int consPage = 0;
    private int keyPage = 0;
    private int allPage = 0;

    /// <summary>
    /// Pairs of local positions that Update lerps the promotion panel and the item panel between,
    /// both computed in Start.
    /// </summary>
    private Vector3 upgradeHome;
    private Vector3 upgradeHide;

    private Vector3 itemstuffHome;
    private Vector3 itemstuffHide;

    /// <summary>
    /// hcamLoc is the camera's open position. rankCamPos is the same position moved 24 units right,
    /// and the camera looks there while the promotion panel is up.
    /// </summary>
    private Vector3 hcamLoc;
    private Vector3 rankCamPos;

    public partyMenuChar[] Chars()
    {
        return chars;
    }


    /// <summary>
    /// Does no bounds check. o must be a valid party index, because RefreshChar reads
    /// fgm.GetParty()[o] right away.
    /// </summary>
    public void SetCurrentlySelected(int o)
    {
        currentlySelected = o;
        RefreshChar();
    }

    /// <summary>
    /// Never returns null: a missing list is replaced by an empty one first. The array returned is
    /// a snapshot, so changing it does not change the draft.
    /// </summary>
    public partyMember[] GetDraft()
    {
        if (draft == null)
        {
            draft = new List<partyMember>();
        }
        return draft.ToArray();
    }

    public int GetNumChosen()
    {
        return numChosen;
    }

    /// <summary>
    /// If another instance is already active, this one leaves everything as it is, and Start will
    /// destroy it. Otherwise it claims inst, starts closed unless preparationMenu is set, and turns
    /// the camera off until Start has moved it out of view.
    /// </summary>
    private void Awake()
    {
        if (partyMenu.inst != null && partyMenu.inst.gameObject.activeSelf &&  partyMenu.inst != this)
        {
            return;
        }
        partyMenu.inst = this;
        enabled = false;

        cam.enabled = false;

        if (preparationMenu)
        {
            enabled = true;
        }
        // Assumes mainChar.items has at least three entries, each carrying a Collider2D.
        currentWep = mainChar.items[0].GetComponent<Collider2D>();
        currentAcc = mainChar.items[1].GetComponent<Collider2D>();
        currentCon = mainChar.items[2].GetComponent<Collider2D>();

        classUpgrade.gameObject.SetActive(false);
    }

    public void OnSceneLoad()
    {

    }

    /// <summary>
    /// Destroys a duplicate when a different active instance already holds inst. The first one to
    /// become active keeps the role.
    /// </summary>
    private void Start()
    {
        if (partyMenu.inst != null  && partyMenu.inst.gameObject.activeSelf && partyMenu.inst != this)
        {
            Destroy(gameObject);
            return;
        }
        partyMenu.inst = this;

        itemstuffHome = allItemStuff.transform.localPosition;
        // The item panel hides 300 units below its home, and the promotion panel hides 300 units
        // above its home. The promotion panel starts hidden.
        itemstuffHide = itemstuffHome + new Vector3(0, -300, 0);

        upgradeHome = classUpgrade.transform.localPosition;
        upgradeHide = upgradeHome + new Vector3(0, 300, 0);
        classUpgrade.transform.localPosition = upgradeHide;

        hcamLoc = cam.transform.localPosition;
        // The camera starts 500 units above its open position, out of view. It is enabled only
        // after this move so nothing is drawn from the inspector position, and Update lerps it
        // down when the menu opens.
        cam.transform.localPosition = hcamLoc + new Vector3(0, 500, 0);
        cam.enabled = true;

        loadingScreen.AddRecipient(this);

        // Recording the manager here lets Update treat only a later change of manager.inst as a
        // new battle or scene that needs a rebuild.
        prevManager = manager.inst;

        if (classUpgrade != null)
        {
            upgrading = false;
        }

        // The heavy setup runs in DoStart one frame later. Until then, bb makes Update return
        // before it touches selection, chars or items.
        StartCoroutine(DoStart());

        float b = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - silver.transform.position.x;
        rankCamPos = hcamLoc + new Vector3(24, 0, 0);
    }

    /// <summary>
    /// Reads the singleton, so inst must already be set. Every caller in this class runs after
    /// Awake or Start has assigned it.
    /// </summary>
    public static bool Preparing()
    {
        return inst.preparationMenu;
    }

    /// <summary>
    /// Fills a fresh draft up to spawnAllies.inst.NumAlliesAllowed(): first from the saved
    /// lastDraftOrder, then from party order, skipping buttons already flagged as drafted. For
    /// example, with 3 allowed, a saved order of {2, 0} and 5 undrafted members, it drafts 2 and 0,
    /// skips 0 in the second pass, then drafts 1, giving the draft order 2, 0, 1.
    /// </summary>
    public void StartDraft()
    {
        // When the button count no longer matches the party size, the buttons are rebuilt and the
        // method returns without drafting anyone during this call.
        if (chars.Length != fgm.GetParty().Length)
        {
            ReconstructChars();
            return;
        }

        preparationMenu = true;
        draft = new List<partyMember>();
        int chosen = 0;
        if (fgm.CurrentSave().lastDraftOrder != null)
        {
            for (int i = 0; i < fgm.CurrentSave().lastDraftOrder.Length; i++)
            {
                if (chosen >= spawnAllies.inst.NumAlliesAllowed())
                {
                    break;
                }
                if (!chars[fgm.CurrentSave().lastDraftOrder[i]].drafted)
                {
                    // noSound is true because this picking is automatic, so no equip sound plays
                    // for each pre-drafted member.
                    ChooseCharacter(chars[fgm.CurrentSave().lastDraftOrder[i]], true);
                    chosen++;
                }
            }
        }
        for (int i = 0; i < fgm.GetParty().Length; i++)
        {
            if (chosen >= spawnAllies.inst.NumAlliesAllowed())
            {
                break;
            }

            if(i > fgm.GetParty().Length || i > chars.Length)
            {
                break;
            }
            if (!chars[i].drafted)
            {
                ChooseCharacter(chars[i], true);
                chosen++;
            }
        }
        RefreshChar();
    }

    /// <summary>
    /// Re-runs ChooseCharacter on every button flagged as drafted while preparationMenu still has
    /// its earlier value. If that value is false, ChooseCharacter returns at once. If it is true,
    /// each drafted member already in the draft is toggled out. The flag is cleared only after the
    /// loop.
    /// </summary>
    public void StartNonDraft()
    {
        int selectee = 0;
        for (int i = 0; i < fgm.GetParty().Length; i++)
        {
            if(chars == null || chars.Length <= i)
            {
                break;
            }
            if (chars[i].drafted)
            {
                ChooseCharacter(chars[i], true);
                selectee++;
            }
        }
        preparationMenu = false;
    }

    /// <summary>
    /// Rebuilds the whole character grid from the current party. Slot 0 reuses
    /// initialCharacterButton, and every other slot gets a new clone. This requires a non-empty
    /// party, since slot 0 is always filled.
    /// </summary>
    public void RefreshAllChars()
    {
        chars = new partyMenuChar[fgm.GetParty().Length];
        chars[0] = initialCharacterButton;
        chars[0].SetPartyMember(fgm.GetParty()[0]);
        Vector3 position = chars[0].transform.localPosition;
        // half counts the buttons in the current row and starts at 1 because slot 0 is already
        // placed. With 5 per row, slots 1 to 4 sit 1 to 4 steps right. For slot 5, half reaches 5,
        // so x goes back to slot 0's x and y moves down one row spacing.
        int half = 1;

        for (int i = 1; i < chars.Length; i++)
        {
            position = position + new Vector3(spaceBetweenCharButtons.x, 0, 0);
            if (half >= numCharButtonsPerRow)
            {
                position = new Vector3(chars[0].transform.localPosition.x, position.y + spaceBetweenCharButtons.y, position.z);
                half = 0;
            }

            if (chars[i] != null && chars[i].gameObject != null)
            {
                GameObject.Destroy(chars[i].gameObject);
            }
            chars[i] = GameObject.Instantiate((GameObject)initialCharacterButton.gameObject).GetComponent<partyMenuChar>();
            chars[i].transform.parent = transform;
            chars[i].transform.localPosition = position;

            chars[i].SetPartyMember(fgm.GetParty()[i]);
            half++;
        }

        RefreshChar();
    }

    /// <summary>
    /// Stays true until DoStart passes its first yield. While it is true, Update returns before the
    /// camera, selection and input handling, all of which need chars and items to be built.
    /// </summary>
    bool bb = true;

    /// <summary>
    /// Waits one frame, then sets up the item grid origin, shows the silver count, and destroys old
    /// cloned character buttons (index 0 is the template and is kept). It then rebuilds the buttons
    /// and the full item list. Update starts it again whenever manager.inst changes.
    /// </summary>
    IEnumerator DoStart()
    {	
        yield return true;
        bb = false;
        initialItemPosition = initialItemSpotObject.transform.localPosition;
        initialItemSpotObject.gameObject.SetActive(false);

        if (silver != null)
        {
            silver.text = fgm.GetCaravan().silver.ToString();
        }

        if (chars != null)
        {
            for (int i = 1; i < chars.Length; i++)
            {
                GameObject.Destroy(chars[i].gameObject);
            }
        }
        RefreshAllChars();
		RefreshItems(itemType.all);
        // Draft mode is used only when a spawnAllies instance exists to report how many allies may
        // be taken.
        if (spawnAllies.inst == null)
        {
            prevManager = manager.inst;
            StartNonDraft();
        }
        else
        {
            prevManager = manager.inst;
            StartDraft();
        }
    }

    /// <summary>
    /// Rebinds each button to the party member at its index, so changes in equipment or stats show
    /// on the buttons. It does nothing before the buttons exist, and it rebuilds them when the
    /// party size changed.
    /// </summary>
    public void RefreshChars()
    {
        if (chars == null)
        {
            return;
        }
        if (chars.Length != fgm.GetParty().Length)
        {
            ReconstructChars();
            return;
        }
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i].SetPartyMember(fgm.GetParty()[i]);
        }
    }

    /// <summary>
    /// Resizes chars to the party size. Existing buttons keep their index and their old position,
    /// and only newly added members get a new clone placed on the grid. Buttons past a smaller
    /// party size are no longer referenced by chars.
    /// </summary>
    private void ReconstructChars()
    {
        if (chars[0] == null)
        {
            return;
        }
        partyMenuChar[] newChars = chars;
        chars = new partyMenuChar[fgm.GetParty().Length];

        Vector3 position = newChars[0].transform.localPosition;


        // Unlike RefreshAllChars, this wraps before placing. half starts at 0, and the button at
        // index 5 (with 5 per row) finds half equal to 5, resets x to slot 0's x and moves down
        // one row.
        int half = 0;
        for (int i = 0; i < chars.Length; i++)
        {
            if (half >= numCharButtonsPerRow)
            {
                position = new Vector3(chars[0].transform.localPosition.x, position.y + spaceBetweenCharButtons.y, position.z);
                half = 0;
            }

            if (i < newChars.Length)
            {
                chars[i] = newChars[i];
                chars[i].SetPartyMember(fgm.GetParty()[i]);
            }
            else
            {
                chars[i] = GameObject.Instantiate((GameObject)initialCharacterButton.gameObject).GetComponent<partyMenuChar>();
                chars[i].transform.parent = transform;
                chars[i].transform.localPosition = position;
                chars[i].SetPartyMember(fgm.GetParty()[i]);
            }
            position = position + new Vector3(spaceBetweenCharButtons.x, 0, 0);
            half++;
        }
        RefreshChar();
    }

    /// <summary>
    /// Keeps the existing order and only drops null entries from the draft.
    /// </summary>
    private void SortDraft()
    {
        List<partyMember> newDraft = new List<partyMember>();
        int numInDraft = 0;
        for (int i = 0; i < draft.Count; i++)
        {
            if (draft[i] != null)
            {
                newDraft.Add(draft[i]);
            }
        }
        draft = newDraft;
    }

    /// <summary>
    /// Toggles pmc's member in or out of the draft, but only in the preparation menu. Adding is
    /// refused, with a deny sound unless noSound is set, once numChosen reaches
    /// spawnAllies.inst.NumAlliesAllowed(). For example, with 4 allowed and 4 drafted, clicking a
    /// fifth member changes nothing. The pin and particles on the button follow the result.
    /// </summary>
    private void ChooseCharacter(partyMenuChar pmc, bool noSound = false)
    {
        if (!preparationMenu)
        {
            return;
        }
        int numInDraft = -1;
        for (int i = 0; i < draft.Count; i++)
        {
            if (draft[i] == pmc.current_pm)
            {
                numInDraft = i;
                break;
            }
        }
        // The count is taken from the draft list before the toggle. The drafted flag guards the
        // adjustment, so a button whose flag already matches the new state does not change the
        // count twice.
        numChosen = draft.Count;
        if (numInDraft != -1)
        {
            draft.RemoveAt(numInDraft);

            if (!noSound)
            {
                soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);
            }
            pmc.draftParticles.Stop();
            pmc.pin.enabled = false;
            if (pmc.drafted)
            {
                numChosen--;
            }
            pmc.drafted = false;
            SortDraft();
        }
        else
        {
            if (numChosen >= spawnAllies.inst.NumAlliesAllowed())
            {

                if (!noSound)
                {
                    soundPlayer.PlayFromResources("sounds/deny", 1, 1);
                }
                return;
            }
            else
            {
                if (!noSound)
                {
                    soundPlayer.PlayFromResources("sounds/equipWeapon", 1, 1);
                }
            }
            draft.Add(pmc.current_pm);
            SortDraft();
            if (!pmc.drafted)
            {
                numChosen++;
            }
            pmc.draftParticles.Play();
            pmc.pin.enabled = true;
            pmc.drafted = true;
        }
    }
    /// <summary>
    /// Last manager.inst seen. When Update finds a different value, it resets the draft from the
    /// save and reruns DoStart.
    /// </summary>
    manager prevManager;

    /// <summary>
    /// RefreshItems writes a message into emptyNotifier only when the list it built is empty, so a
    /// text longer than 2 characters means there is nothing to show. Each nested step rebuilds
    /// another list when the previous one came out empty.
    /// </summary>
    private void DoTheRefresh()
    {
        RefreshItems(currentItemType);
        if (emptyNotifier.text.Length > 2)
        {
            if (emptyNotifier.text.Length > 2)
            {
                currentItemType = itemType.weapon;
                RefreshItems(itemType.weapon);
                if (emptyNotifier.text.Length > 2)
                {
                    RefreshItems(itemType.consumable);
                    currentItemType = itemType.accessory;
                    if (emptyNotifier.text.Length > 2)
                    {
                        RefreshItems(itemType.weapon);
                        currentItemType = itemType.weapon;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Number of item buttons per page. RefreshItems turns a running item index into a page by
    /// integer division, so items 0 to 17 are on page 0 and item 20 is on page 1.
    /// </summary>
    private const int ITEMS_PER_PAGE = 18;
	/// <summary>
	/// Moves the page of the current list type by 1, forward for page down and back for page up,
	/// and plays that type's sound. Page down wins when both buttons report ClickOff in the same
	/// frame. No bounds check is done here: RefreshItems clamps, so pressing page up on page 0
	/// gives -1, which is clamped back to 0.
	/// </summary>
	void ItemPageUpdate()
	{
		if(pageUp.ClickOff() || pageDown.ClickOff())
		{
			int addToPage = -1;
			if(pageDown.ClickOff())
			{
				addToPage = 1;
			}
			switch(currentItemType)
			{
				case itemType.weapon:
				toolPage+=addToPage;
                soundPlayer.PlayFromResources("sounds/equipWeapon", 1, 1);
				break;
				
				case itemType.accessory:
				accPage+=addToPage;
                soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);
				break;
				
				case itemType.consumable:
                    soundPlayer.PlayFromResources("sounds/equipConsumable", 1, 1);
                    consPage += addToPage;
				break;
				
				case itemType.key:
                    soundPlayer.PlayFromResources("sounds/equipKey", 1, 1);
                    keyPage+=addToPage;
				break;
				
				case itemType.all:
                    soundPlayer.PlayFromResources("sounds/equipKey", 1, 1);
                    allPage+=addToPage;
				break;
			}	
			RefreshItems(currentItemType);
		}
	}

    /// <summary>
    /// Per-frame driver, with several early exits. The camera is switched off and nothing else runs
    /// when there is no world map avatar, manager, peaceful avatar or net client, when the main UI
    /// is hidden, or after a win. Before bb clears, only the draft sync, the page buttons and the
    /// silver text run. The rest is camera and panel motion followed by input on characters, equip
    /// slots, item buttons and sort buttons, in that order.
    /// </summary>
    void Update()
    {
        if(inst == null)
        {
            inst = this;
        }
        // Turns the camera on when the menu is open, on the world map, or during preparations. The
        // checks below can still switch it off again in the same frame.
        if (enabled || worldMapAvatar.inst != null || preparationsMenu.preparing)
        {
            cam.enabled = true;
        }
        if (worldMapAvatar.inst == null && manager.inst == null && peacefulAvatar.inst == null && NetGamesClient.inst == null)
        {
            cam.enabled = false;
            return;
        }
        if (HideUIElements.HideMainButtons())
        {
            cam.enabled = false;
            return;
        }
        if (winner.inst != null && winner.inst.alreadyWon)
        {
            cam.enabled = false;
            return;
        }
        // Lazily creates the draft from the saved lastDraftOrder. Each saved entry must be a valid
        // index into fgm.GetParty(), or the lookup throws.
        if (draft == null)
        {
            draft = new List<partyMember>();


            if (fgm.CurrentSave().lastDraftOrder != null)
            {
                foreach (int index in fgm.CurrentSave().lastDraftOrder)
                {
                    draft.Add(fgm.GetParty()[index]);
                }
            }
        }

		ItemPageUpdate();

        // A new manager means a new battle or scene, so the draft is reseeded from the save and
        // everything is rebuilt through DoStart. The rest of this frame is skipped because the
        // buttons are about to change.
        if (manager.inst != prevManager)
        {
            draft = new List<partyMember>();

            if (fgm.CurrentSave().lastDraftOrder != null)
            {
                foreach (int index in fgm.CurrentSave().lastDraftOrder)
                {
                    draft.Add(fgm.GetParty()[index]);
                }
            }
            prevManager = manager.inst;
            StartCoroutine(DoStart());
            return;
        }

        // drCount keeps the size before trimming. The draft is cut from the end down to the
        // allowed count. If the cut empties a draft that was not empty, for example 0 allowed with
        // 2 drafted, the first button's member is put back, so trimming alone never leaves the
        // draft empty.
        int drCount = draft.Count;
        if (Preparing())
        {
            while (draft.Count > spawnAllies.inst.NumAlliesAllowed())
            {
                partyMember pr = draft[draft.Count - 1];
                draft.RemoveAt(draft.Count - 1);
            }
        }
        if (draft.Count == 0 && drCount > 0)
        {
            draft.Add(chars[0].current_pm);
        }

        // Copies draft membership onto every button. The drafted flag follows the draft in every
        // mode, but the pin and particles are switched on only while preparing. Removal stops
        // emitting and lets the particles already emitted finish.
        if (chars != null)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                if (draft.Contains(chars[i].current_pm))
                {
                    chars[i].drafted = true;

                    if (Preparing())
                    {
                        chars[i].pin.enabled = true;

                        if (!chars[i].draftParticles.isPlaying)
                        {
                            chars[i].draftParticles.Play();
                        }
                    }
                }
                else
                {
                    chars[i].pin.enabled = false;
                    chars[i].drafted = false;
                    if (chars[i].draftParticles.isPlaying)
                    {
                        chars[i].draftParticles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                    }
                }
            }
        }
        numChosen = draft.Count;
        // Edge detection: the item list is rebuilt, with its fallback to other types, only on the
        // frame the menu changes from closed to open.
        if (enabled != prevEnabled)
        {
            prevEnabled = enabled;
            if (enabled)
            {
                DoTheRefresh();
            }
        }
		
        if (silver != null)
        {
            silver.text = fgm.GetCaravan().silver.ToString();
        }

        if (bb)
        {
            return;
        }

        if (classUpgrade != null)
        {
            ClassUpgradeUpdate();
        }
        // When the selection changes, the selected button's back color becomes that member's hair
        // color, taken from the button's drawer.
        if (currentlySelected != prevI)
        {
            charBackSelect = chars[currentlySelected].drawer.current.hairColor;
            prevI = currentlySelected;
        }
        // Cleared here and set by any left click that lands on a character or item button.
        // LateUpdate uses it to tell clicks on buttons from clicks elsewhere.
        selectingThisUpdate = false;
        // Lerping with deltaTime times a rate moves a fixed share of the remaining distance each
        // frame. At 60 frames per second, a rate of 16 covers about 27 percent of the gap per
        // frame, so the incoming panel settles faster than the outgoing one at rate 7. Each
        // outgoing panel is deactivated once it is within 1 unit of its hide position.
        if (enabled)
        {
            Vector3 lookerAt = hcamLoc;
            float moveSpeed = 12;
            if (classUpgrade != null && upgrading)
            {
                lookerAt = rankCamPos;
                moveSpeed = 10;
                if (!classUpgrade.gameObject.activeSelf)
                {
                    classUpgrade.transform.localPosition = upgradeHide;
                    classUpgrade.gameObject.SetActive(true);
                }
                classUpgrade.transform.localPosition = Vector3.Lerp(classUpgrade.transform.localPosition, upgradeHome, Time.deltaTime * 16);
                allItemStuff.transform.localPosition = Vector3.Lerp(allItemStuff.transform.localPosition, itemstuffHide, Time.deltaTime * 7);
                Vector3 dist = allItemStuff.transform.localPosition - itemstuffHide;
                if (dist.magnitude < 1)
                {
                    allItemStuff.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!allItemStuff.gameObject.activeSelf)
                {
                    allItemStuff.transform.localPosition = itemstuffHide;
                    allItemStuff.gameObject.SetActive(true);
                }
                // Takes this path when not upgrading. The item panel is reactivated at its hide
                // position first, so it slides in from below instead of appearing at home.
                classUpgrade.transform.localPosition = Vector3.Lerp(classUpgrade.transform.localPosition, upgradeHide, Time.deltaTime * 7);
                allItemStuff.transform.localPosition = Vector3.Lerp(allItemStuff.transform.localPosition, itemstuffHome, Time.deltaTime * 16);
                Vector3 dist = classUpgrade.transform.localPosition - upgradeHide;
                if (dist.magnitude < 1)
                {
                    classUpgrade.gameObject.SetActive(false);
                }
            }
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, lookerAt, Time.deltaTime * moveSpeed);
        }
        else
        {
            // When closed, the camera aims 500 units above the target it would use while open,
            // which keeps it out of view but in the same column, ready to slide back down.
            Vector3 lookerAt = hcamLoc;
            float moveSpeed = 12;
            if (classUpgrade != null && upgrading)
            {
                lookerAt = rankCamPos;
                moveSpeed = 10;
            }

            lookerAt = lookerAt + new Vector3(0, 500, 0);
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, lookerAt, Time.deltaTime * 12);
        }
        // The screen is darkened to half alpha only when the menu is open outside the preparation
        // menu. During preparation the overlay fades to clear.
        if (enabled && !preparationMenu)
        {
            tools.MoveAlphaTo(darkOverlay, 0.5f, Time.deltaTime * 2);
        }
        else
        {
            tools.MoveAlphaTo(darkOverlay, 0, Time.deltaTime * 2);
        }

        // The camera rises above 350 units over hcamLoc only while closing, so leaving the menu
        // ends promotion mode and the item panel is the one shown on reopening.
        Vector3 spot = cam.transform.localPosition;
        if (spot.y > hcamLoc.y + 350 && classUpgrade != null && upgrading)
        {
            upgrading = false;
        }
        // Cutscenes, the loading screen and the shop force the menu shut. The camera lerp picks up
        // the change on the next frame.
        if (fgm.cutscene || loadingScreen.LoadingScreenStillUp() || shop.active)
        {
            enabled = false;
        }

        Vector2 worldMousePos = cam.ScreenToWorldPoint(FInput.mousePosition);
        // For each character button, the front and back colors and the fade of its selection
        // marker are decided. A drafted tint shows only while preparing. Clicks can select a
        // button, toggle its draft membership, or both.
        for (int i = 0; i < chars.Length; i++)
        {
            Color front = draftButtonReg;
            Color back = draftButtonBackReg;

            bool isDraft = chars[i].drafted;
            if (!Preparing())
            {
                isDraft = false;
            }
            if (isDraft)
            {
                front = draftedReg;
            }
            if (i == currentlySelected)
            {
                front = buttonSelect;
                back = charBackSelect;
                tools.MoveAlphaTo(chars[i].selected, 0.85f, Time.deltaTime * 8);
                if (isDraft)
                {
                    front = draftedSelected;
                }




                // EquipClick ignores plain left clicks on colliders whose object has a
                // partyMenuChar, so on a character button only a right click or a double click
                // toggles the draft. A plain left click selects the button further down.
                if (chars[i].col.OverlapPoint(worldMousePos) && EquipClick(chars[i].col))
                {
                    currentlySelected = i;
                    ChooseCharacter(chars[i]);
                }
            }
            else
            {
                if (chars[i].col.OverlapPoint(worldMousePos))
                {
                    front = buttonHighlight;
                    back = buttonBackHighlight;
                    tools.MoveAlphaTo(chars[i].selected, 0.35f, Time.deltaTime * 8);

                    if (isDraft)
                    {
                        front = draftedHighlighted;
                    }

                    if (EquipClick(chars[i].col))
                    {
                        ChooseCharacter(chars[i]);
                        currentlySelected = i;
                    }

                    // A left click on a button that is not selected makes it the selected one and
                    // loads its member into the main panel. Setting selectingThisUpdate stops
                    // LateUpdate from clearing the selected item display.
                    if (FInput.GetMouseButtonDown(0))
                    {
                        selectingThisUpdate = true;
                        currentlySelected = i;
                        RefreshChar();
                    }
                }
                else if (chars[i].draftParticles.isPlaying)
                {
                    front = draftedReg;
                    tools.MoveAlphaTo(chars[i].selected, 0, Time.deltaTime * 8);
                }
                else
                {
                    tools.MoveAlphaTo(chars[i].selected, 0, Time.deltaTime * 8);
                }
            }
            chars[i].front.color = Color.Lerp(chars[i].front.color, front, Time.deltaTime * 15);
            chars[i].back.color = Color.Lerp(chars[i].back.color, back, Time.deltaTime * 15);
        }
        // Each equip slot works the same way. Hovering shows the equipped item in selectedItem and
        // marks highlighting. A left click, right click or double click sends the item back to the
        // caravan, empties the slot, and refreshes that slot index (0 weapon, 1 accessory, 2
        // consumable), the item list and the character buttons.
        partyMember main = (mainChar.currentPM);

        if (main.currentWeapon != null)
        {
            if (wepHL.GetComponent<Collider2D>().OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition)))
            {
                wepHL.color = Color.Lerp(wepHL.color, new Color(1, 1, 1, 0.5f), Time.deltaTime * 16);
                selectedItem.SetItem(main.currentWeapon, null, -1);
                highlighting = true;
                if (EquipClick(wepHL.GetComponent<Collider2D>(), true))
                {
                    fgm.GetCaravan().AddItem(main.currentWeapon);
                    main.currentWeapon = null;
                    soundPlayer.PlayFromResources("sounds/equipWeapon", 1, 1);
                    mainChar.RefreshItems(0);
                    RefreshItems(currentItemType);
                    RefreshChars();
                }
            }
            else
            {
                wepHL.color = Color.Lerp(wepHL.color, new Color(1, 1, 1, 0), Time.deltaTime * 16);
            }
        }
        else
        {
            wepHL.color = Color.Lerp(wepHL.color, new Color(1, 1, 1, 0), Time.deltaTime * 16);
        }
        if (main.currentAccessory != null)
        {
            if (accHL.GetComponent<Collider2D>().OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition)))
            {
                selectedItem.SetItem(main.currentAccessory, null, -1);
                highlighting = true;
                accHL.color = Color.Lerp(accHL.color, new Color(1, 1, 1, 0.5f), Time.deltaTime * 16);
                if (EquipClick(accHL.GetComponent<Collider2D>(), true))
                {
                    fgm.GetCaravan().AddItem(main.currentAccessory);
                    main.currentAccessory = null;
                    soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);
                    mainChar.RefreshItems(1);
                    RefreshItems(currentItemType);
                    RefreshChars();
                }
            }
            else
            {
                accHL.color = Color.Lerp(accHL.color, new Color(1, 1, 1, 0), Time.deltaTime * 16);
            }
        }
        else
        {
            accHL.color = Color.Lerp(accHL.color, new Color(1, 1, 1, 0), Time.deltaTime * 16);
        }
        if (main.currentConsumable != null)
        {
            if (conHL.GetComponent<Collider2D>().OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition)))
            {
                selectedItem.SetItem(main.currentConsumable, null, -1);
                highlighting = true;
                conHL.color = Color.Lerp(conHL.color, new Color(1, 1, 1, 0.5f), Time.deltaTime * 16);
                if (EquipClick(conHL.GetComponent<Collider2D>(), true))
                {
                    fgm.GetCaravan().AddItem(main.currentConsumable);
                    main.currentConsumable = null;
                    soundPlayer.PlayFromResources("sounds/equipConsumable", 1, 1);
                    mainChar.RefreshItems(2);
                    RefreshItems(currentItemType);
                    RefreshChars();
                }
            }
            else
            {
                conHL.color = Color.Lerp(conHL.color, new Color(1, 1, 1, 0), Time.deltaTime * 16);
            }
        }
        else
        {
            conHL.color = Color.Lerp(conHL.color, new Color(1, 1, 1, 0), Time.deltaTime * 16);
        }

        // The item buttons are scanned from a clean state. The slot hovers above set highlighting,
        // and if none of them did, the item description is cleared before the item loop sets it
        // again on its own hover.
        itemSelected = -1;
        if (!highlighting)
        {
            selectedItem.SetItem(null, null, -1);
        }
        highlighting = false;
        for (int i = 0; i < items.Length; i++)
        {
            Color front = Color.clear;
            if (items[i] == null)
            {
                continue;
            }
            if (i == itemSelected)
            {
                front = buttonSelect;
            }
            else if (items[i].col.OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition)))
            {
                front = buttonHighlight;
                highlighting = true;
                selectedItem.SetItem(items[i].current, null, -1);

                if (FInput.GetMouseButtonDown(0))
                {
                    selectingThisUpdate = true;
                    itemSelected = i;
                }
            }
            items[i].fore.color = Color.Lerp(items[i].fore.color, front, Time.deltaTime * 15);

            // A left or right click on a hovered item button equips it on the main member or takes
            // it back. The key tab is excluded, since EquipFromList only handles equipable items.
            if (items[i].col.OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition)) && RegClick(items[i].col) && currentItemType != itemType.key)
            {
                EquipFromList(items[i]);
            }
        }
        if (items != null)
        {
            // When nothing is hovered, the button clicked this frame keeps its item shown in the
            // description panel.
            if (!highlighting && itemSelected > 0 && itemSelected < items.Length)
            {
                selectedItem.SetItem(items[itemSelected].current, null, -1);
            }
        }
        // Button index maps to list type: 0 weapon, 1 accessory, 2 consumable, 3 key, 4 none, 5
        // all. Button 4 is the held-items toggle and never changes currentItemType. No code here
        // sets currentItemType to none, so button 4 never takes the selected branch.
        for (int i = 0; i < sortButtons.Length; i++)
        {
            Color front = buttonReg;

            itemType target = itemType.weapon;
            if (i == 1)
            {
                target = itemType.accessory;
            }
            if (i == 2)
            {
                target = itemType.consumable;
            }
            if(i == 3)
            {
                target = itemType.key;
            }
            if (i == 4)
            {
                target = itemType.none;
            }
            if(i == 5)
            {
                target = itemType.all;
            }
            // The icon alpha is 0.6 when a button is selected or hovered and 0.3 when idle. The
            // held-items toggle shows full white with the selected front color while it is on.
            Color col = new Color(1, 1, 1, 0.6f);
            if (currentItemType == target)
            {
                front = buttonSelect;
            }
            else if (sortButtons[i].col.OverlapPoint(cam.ScreenToWorldPoint(FInput.mousePosition)))
            {
                front = buttonHighlight;
                if (i == 4)
                {
                    if (showHeldItems)
                    {
                        front = Color.white;
                    }
                    else
                    {
                        front = new Color(.7f, .7f, .7f, 1);
                    }
                }

                if (FInput.GetMouseButtonDown(0))
                {
                    // The toggle rebuilds the current list with or without held items. target is
                    // set to the current type so the sound below matches the open tab.
                    if (i == 4)
                    {
                        showHeldItems = !showHeldItems;
                        RefreshItems(currentItemType);
                        target = currentItemType;
                    }
                    else
                    {
                        currentItemType = target;
                        // Switching tabs drops any item clicked in the old tab, because its index
                        // would point into the old list.
                        itemSelected = -1;
                        RefreshItems(target);
                    }
                    if (target == itemType.weapon)
                    {
                        soundPlayer.PlayFromResources("sounds/equipWeapon", 1, 1);
                    }
                    else if (target == itemType.accessory)
                    {
                        soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);
                    }
                    else if (target == itemType.consumable)
                    {
                        soundPlayer.PlayFromResources("sounds/equipConsumable", 1, 1);
                    }
                    else
                    {
                        soundPlayer.PlayFromResources("sounds/equipKey", 1, 1);
                    }
                }
            }
            else
            {
                col = new Color(1, 1, 1, 0.3f);

                if (i == 4 && showHeldItems)
                {
                    col = Color.white;
                    front = buttonSelect;
                }
            }
            sortButtons[i].fore.color = Color.Lerp(sortButtons[i].fore.color, front, Time.deltaTime * 15);
            sortButtons[i].sprite.color = Color.Lerp(sortButtons[i].sprite.color, col, Time.deltaTime * 15);
        }
    }

    /// <summary>
    /// Shows the rank-up button only when the member in the main panel can upgrade, and labels it
    /// by mode. A click toggles the promotion panel and loads that member into it. When the member
    /// cannot upgrade, the button is hidden and promotion mode ends.
    /// </summary>
    void ClassUpgradeUpdate()
    {
        partyMember pm = (partyMember)(mainChar.currentPM);
        if (pm.CanUpgrade())
        {
            rankUpButton.gameObject.SetActive(true);
            if (!upgrading)
            {
                rankUpButton.texts[0].text = "Promote";

            }
            else
            {
                rankUpButton.texts[0].text = "Cancel";
            }
            if (rankUpButton.ClickOn())
            {
                upgrading = !upgrading;
                if (upgrading)
                {
                    soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);
                    classUpgrade.gameObject.SetActive(true);
                    classUpgrade.SetCharacter(pm);
                }
                else
                {
                    soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);
                    // The item panel is reactivated right away so that Update, now in the
                    // non-upgrading branch, can slide it back in while the promotion panel slides
                    // out.
                    allItemStuff.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            rankUpButton.gameObject.SetActive(false);
            upgrading = false;
        }

    }

    /// <summary>
    /// Runs after every Update, so the draft counter and selection clearing see this frame's
    /// clicks. The counter shows numChosen over the allowed count, for example "2/4", and is blank
    /// when no spawnAllies instance exists.
    /// </summary>
    void LateUpdate()
    {
        if (numDraftedText != null)
        {
            if (spawnAllies.inst != null)
            {
                int i1 = numChosen;
                int i2 = spawnAllies.inst.NumAlliesAllowed();

                numDraftedText.text = i1.ToString() + "/" + i2.ToString();
            }
            else
            {
                numDraftedText.text = string.Empty;
            }
        }

        // The count shown above uses the value from Update. This recount from the buttons' drafted
        // flags is what ChooseCharacter compares against on the next frame.
        if (chars != null)
        {
            numChosen = 0;
            foreach (partyMenuChar t in chars)
            {
                if (t.drafted)
                {
                    numChosen++;
                }
            }
        }
        // A left click that landed on no character or item button this frame clears the
        // description panel and the clicked item.
        if (FInput.GetMouseButtonDown(0) && !selectingThisUpdate)
        {
            selectedItem.SetItem(null, null, -1);
            itemSelected = -1;
        }
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, this is true on a right-button press or a double
    /// click, and on a left-button press only when allowLeftClick is set. Character buttons always
    /// have allowLeftClick forced off.
    /// </summary>
    bool EquipClick(Collider2D c, bool allowLeftClick = false)
    {
        if (c.GetComponent<partyMenuChar>() != null)
        {
            allowLeftClick = false;
        }
        return (allowLeftClick && FInput.GetMouseButtonDown(0) || FInput.GetMouseButtonDown(1) || FInput.DoubleClick(true));
    }
	
	/// <summary>
	/// True on any left or right press in this frame. Callers must check the hover first, because
	/// the collider is not tested here.
	/// </summary>
	bool RegClick(Collider2D c)
    {
        return (FInput.GetMouseButtonDown(1) || FInput.GetMouseButtonDown(0));
    }

    /// <summary>
    /// Handles an equip click on a list item. An item the main member already holds goes back to
    /// the caravan. Any other item is taken from its current holder, or from the caravan by its
    /// inventory index, and given to the main member, and whatever that displaces goes to the
    /// caravan. After either path, the main panel slot, the item list and the character buttons are
    /// refreshed.
    /// </summary>
    void EquipFromList(partyMenuItem pmi)
    {
        // Only equipable items take part. Key items and any other type return without a sound.
        if (!(pmi.current is battleEquipable))
        {
            return;
        }
        if (pmi.current is battleWeapon)
        {
            jobVal jv = jobVal.GetJob(mainChar.currentPM.job.ToString().ToLower());
            bool works = false;
            works = true;
            if (!works)
            {
                soundPlayer.PlayFromResources("sounds/deny", 1, 1);
                return;
            }
            soundPlayer.PlayFromResources("sounds/equipWeapon", 1, 1);
        }
        else if (pmi.current is battleAccessory)
        {
            soundPlayer.PlayFromResources("sounds/equipAccessory", 1, 1);
        }
        else
        {
            soundPlayer.PlayFromResources("sounds/equipConsumable", 1, 1);
        }

        if (pmi.currentOwner == mainChar.currentPM)
        {
            battleEquipable current = ((battleEquipable)pmi.current);
            fgm.GetCaravan().AddItem(((battleEquipable)pmi.current));
            pmi.currentOwner.Dequip((battleEquipable)pmi.current);

            // The slot to refresh comes from the type of the removed item: 0 for a weapon, 1 for
            // an accessory, 2 for a consumable.
            int type = -1;
            if (current is battleWeapon)
            {
                type = 0;
            }
            else if (current is battleAccessory)
            {
                type = 1;
            }
            else if (current is battleConsumable)
            {
                type = 2;
            }

            mainChar.RefreshItems(type);
            RefreshItems(currentItemType);
            RefreshChars();
        }
        else
        {
            partyMember previousOwner = pmi.currentOwner;
            if (pmi.currentOwner != null)
            {
                pmi.currentOwner.Dequip((battleEquipable)pmi.current);
            }
            else
            {
                fgm.GetCaravan().RemoveItemNum(pmi.refToInventory);
            }
            // AddItem returns the item it displaced from the matching slot, or null. The displaced
            // item is put into the caravan, so nothing is lost in the swap.
            battleEquipable dequipped = mainChar.currentPM.AddItem((battleEquipable)pmi.current);
            if (dequipped != null)
            {
                fgm.GetCaravan().AddItem(dequipped);
            }

            // Here the slot index comes from the displaced item. When nothing was displaced it
            // stays -1, and that value is passed to mainChar.RefreshItems.
            int type = -1;
            if (dequipped is battleWeapon)
            {
                type = 0;
            }
            else if (dequipped is battleAccessory)
            {
                type = 1;
            }
            else if (dequipped is battleConsumable)
            {
                type = 2;
            }

            mainChar.RefreshItems(type);
            RefreshItems(currentItemType);
            RefreshChars();
        }
    }
    /// <summary>
    /// Loads the selected party member into the main panel. If the promotion panel is open, it
    /// either switches the panel to this member or closes it when the member cannot upgrade.
    /// </summary>
    public void RefreshChar()
    {
        mainChar.SetPartyMember(fgm.GetParty()[currentlySelected]);
        if (classUpgrade != null && upgrading)
        {
            if (fgm.GetParty()[currentlySelected].CanUpgrade())
            {
                classUpgrade.SetCharacter((fgm.GetParty()[currentlySelected]));
            }
            else
            {
                upgrading = false;
            }
        }
    }

    /// <summary>
    /// Converts the mouse position to world space through this menu's own camera, the same
    /// conversion used for all hover tests here.
    /// </summary>
    public Vector2 GetMousePos()
    {
        return cam.ScreenToWorldPoint(FInput.mousePosition);
    }

	/// <summary>
	/// Rebuilds the item buttons for one list type and the stored page of that type. It counts the
	/// entries, derives the page count, clamps the page, sizes items, places the buttons whose
	/// running index falls on that page, then updates the page label, the page buttons and the grid
	/// layout. emptyNotifier is cleared first and set only when the page ends up with no entries,
	/// which DoTheRefresh depends on.
	/// </summary>
	void RefreshItems(itemType it)
	{
		fgm.GetCaravan().CleanUpItems();
		if(items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    continue;
                }
                GameObject.Destroy(items[i].gameObject);
            }
        }

		emptyNotifier.text = string.Empty;
        // Only inventory entries whose GetNumberRepresenting is above zero are listed, and each is
        // passed with its count. Held items are passed with their owner, an index of -1 and a
        // count of 1. Inventory entries are passed with a null owner, their index in siv and their
        // count.
        battleEquipable[] siv = fgm.GetInventory(true);
		
		int pageInPageOut = 0;
		
		switch(it)
		{
			case itemType.weapon:
			  pageInPageOut = toolPage;
			break;
			
			
			case itemType.accessory:
			  pageInPageOut = accPage;
			break;
			
			
			case itemType.consumable:
			  pageInPageOut = consPage;
			break;
			
			
			case itemType.key:
			  pageInPageOut = keyPage;
			break;
			
			
			case itemType.all:
			  pageInPageOut = allPage;
			break;
		}
		int pages = 0;

        if (it == itemType.weapon)
        {
            int npm = 0;
            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentWeapon != null)
                    {
                        npm++;
                    }
                }
            }
            for (int i = 0; i < siv.Length; i++)
            {
                int num = siv[i].GetNumberRepresenting();
                if (num <= 0)
                {
                    continue;
                }
                if (siv[i] is battleWeapon)
                {
                    npm++;
                }
            }

            // The page count is a ceiling division that still gives 1 page for 0 items, because C#
            // integer division truncates toward zero: with 0 items, (0 - 1) / 18 is 0, so there is
            // 1 page. With 40 items it is 1 + 39 / 18 = 3. The array then holds the items from
            // this page onward, 40 - 18 = 22 on page 1, of which 18 get buttons, and the unfilled
            // tail stays null.
            pages = 1 + (npm - 1) / ITEMS_PER_PAGE;
            pageInPageOut = Mathf.Clamp(pageInPageOut, 0, pages - 1);
            npm = npm - ITEMS_PER_PAGE * pageInPageOut;
            if (npm == 0)
            {
                emptyNotifier.text = "No weapons available.";
            }

            // The array is replaced on every refresh, so the null checks below always create fresh
            // buttons; the old buttons were destroyed at the top of this method.
            items = new partyMenuItem[npm];
            int ii = 0;
            int current = -1;

            // current runs across held items first and then inventory items, so held items fill
            // the first pages. current / ITEMS_PER_PAGE picks which of them are built on the
            // selected page.
            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentWeapon != null)
                    {
                        current++;
                        if (current / ITEMS_PER_PAGE != pageInPageOut)
                        {
                            continue;
                        }

                        if (items[ii] == null || items[ii].gameObject == null)
                        {
                            items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                        }
                        else
                        {
                            items[ii].gameObject.SetActive(true);
                        }
                        items[ii].transform.parent = allItemStuff.transform;
                        items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                        items[ii].SetItem(fgm.GetParty()[j].currentWeapon, fgm.GetParty()[j], -1, 1);
                        items[ii].fore.color = Color.clear;
                        ii++;
                    }
                }
            }
            for (int i = 0; i < siv.Length; i++)
            {
                int num = siv[i].GetNumberRepresenting();
                if (num <= 0)
                {
                    continue;
                }
                if (siv[i] is battleWeapon)
                {
                    current++;
                    if (current / ITEMS_PER_PAGE != pageInPageOut)
                    {
                        continue;
                    }

                    if (items[ii] == null || items[ii].gameObject == null)
                    {
                        items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                    }
                    else
                    {
                        items[ii].gameObject.SetActive(true);
                    }
                    items[ii].transform.parent = allItemStuff.transform;
                    items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                    items[ii].SetItem(siv[i], null, i, num);
                    items[ii].fore.color = Color.clear;
                    ii++;
                }
            }
        }else if (it == partyMenu.itemType.accessory)
        {
            // Same counting, paging and placement as the weapon list, using the currentAccessory
            // field of each member and battleAccessory entries in the inventory.
            int npm = 0;
            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentAccessory != null)
                    {
                        npm++;
                    }
                }
            }
            for (int i = 0; i < siv.Length; i++)
            {
                int num = siv[i].GetNumberRepresenting();
                if (num <= 0)
                {
                    continue;
                }
                if (siv[i] is battleAccessory)
                {
                    npm++;
                }
            }

            pages = 1 + (npm - 1) / ITEMS_PER_PAGE;
            pageInPageOut = Mathf.Clamp(pageInPageOut, 0, pages - 1);
            npm = npm - ITEMS_PER_PAGE * pageInPageOut;
            if (npm == 0)
            {
                emptyNotifier.text = "No accessories available.";
            }

            items = new partyMenuItem[npm];
            int ii = 0;
            int current = -1;

            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentAccessory != null)
                    {
                        current++;
                        if (current / ITEMS_PER_PAGE != pageInPageOut)
                        {
                            continue;
                        }

                        if (items[ii] == null || items[ii].gameObject == null)
                        {
                            items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                        }
                        else
                        {
                            items[ii].gameObject.SetActive(true);
                        }
                        items[ii].transform.parent = allItemStuff.transform;
                        items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                        items[ii].SetItem(fgm.GetParty()[j].currentAccessory, fgm.GetParty()[j], -1, 1);
                        ii++;
                    }
                }
            }
            for (int i = 0; i < siv.Length; i++)
            {
                int num = siv[i].GetNumberRepresenting();
                if (num <= 0)
                {
                    continue;
                }
                if (siv[i] is battleAccessory)
                {
                    current++;
                    if (current / ITEMS_PER_PAGE != pageInPageOut)
                    {
                        continue;
                    }

                    if (items[ii] == null || items[ii].gameObject == null)
                    {
                        items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                    }
                    else
                    {
                        items[ii].gameObject.SetActive(true);
                    }
                    items[ii].transform.parent = allItemStuff.transform;
                    items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                    items[ii].SetItem(siv[i], null, i, num);
                    ii++;
                }
            }
        }
        else if (it == itemType.consumable)
        {
            // Same scheme for consumables, except that the empty message is set from the total
            // count before paging instead of the count left on the page.
            int npm = 0;
            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentConsumable != null)
                    {
                        npm++;
                    }
                }
            }
            for (int i = 0; i < siv.Length; i++)
            {
                if (siv[i] is battleConsumable)
                {
                    int num = siv[i].GetNumberRepresenting();
                    if (num <= 0)
                    {
                        continue;
                    }
                    npm++;
                }
            }
            if (npm == 0)
            {
                emptyNotifier.text = "No consumables available.";
            }
            pages = 1 + (npm - 1) / ITEMS_PER_PAGE;
            pageInPageOut = Mathf.Clamp(pageInPageOut, 0, pages-1);
            npm = npm - ITEMS_PER_PAGE * pageInPageOut;

            items = new partyMenuItem[npm];

            int ii = 0;
            int current = -1;
            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentConsumable != null)
                    {
                        current++;
                        if (current / ITEMS_PER_PAGE != pageInPageOut)
                        {
                            continue;
                        }

                        if (items[ii] == null || items[ii].gameObject == null)
                        {
                            items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                        }
                        else
                        {
                            items[ii].gameObject.SetActive(true);
                        }
                        items[ii].transform.parent = allItemStuff.transform;
                        items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                        items[ii].SetItem(fgm.GetParty()[j].currentConsumable, fgm.GetParty()[j], -1, 1);
                        ii++;
                    }
                }
            }
            for (int i = 0; i < siv.Length; i++)
            {
                int num = siv[i].GetNumberRepresenting();
                if (num <= 0)
                {
                    continue;
                }
                if (siv[i] is battleConsumable)
                {
                    current++;
                    if (current / ITEMS_PER_PAGE != pageInPageOut)
                    {
                        continue;
                    }

                    if (items[ii] == null || items[ii].gameObject == null)
                    {
                        items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                    }
                    else
                    {
                        items[ii].gameObject.SetActive(true);
                    }
                    items[ii].transform.parent = allItemStuff.transform;
                    items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                    items[ii].SetItem(siv[i], null, i, num);
                    ii++;
                }
            }
        }
        else if (it == itemType.key)
		{
			// Counts only the non-null caravan key slots. Each button gets the key's slot index in
			// the keys array and a count of 1, and held items are never part of this list.
			int length = 0;
			for(int i=0; i<fgm.GetCaravan().keys.Length; i++)
			{
				if(fgm.GetCaravan().keys[i] != null)
				{
					length++;
				}
			}
            pages = 1 + (length - 1) / ITEMS_PER_PAGE;
            pageInPageOut = Mathf.Clamp(pageInPageOut, 0, pages - 1);
            length = length - ITEMS_PER_PAGE * pageInPageOut;

            if (length == 0)
			{
				emptyNotifier.text = "No key items.";
			}
			items = new partyMenuItem[length];
			int ii = 0;
            int current = -1;
            for (int i=0; i<fgm.GetCaravan().keys.Length; i++)
			{
				if(fgm.GetCaravan().keys[i] != null)
				{
                    current++;
                    if (current / ITEMS_PER_PAGE != pageInPageOut)
                    {
                        continue;
                    }
                    if (items[ii] == null || items[ii].gameObject == null)
					{
						items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
					}
					else
					{
						items[ii].gameObject.SetActive(true);
					}
					items[ii].transform.parent = allItemStuff.transform;
					items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24*(ii), 0);
					items[ii].SetItem(fgm.GetCaravan().keys[i], null, i, 1);
					ii++;
				}
			}
		}
		
		else if(it == itemType.all)
		{
			// The total counts held weapons, accessories and consumables, then keys, then
			// inventory equipables. Placement uses a different order, with held items first, then
			// inventory, then keys. Both orders give the same total, so paging stays consistent.
			int iSivsHeld = 0;

            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentWeapon != null)
                    {
                        iSivsHeld++;
                    }
                    if (fgm.GetParty()[j].currentAccessory != null)
                    {
                        iSivsHeld++;
                    }
                    if (fgm.GetParty()[j].currentConsumable != null)
                    {
                        iSivsHeld++;
                    }
                }
            }
            for (int i = 0; i < fgm.GetCaravan().keys.Length; i++)
            {
                if (fgm.GetCaravan().keys[i] != null)
                {
                    iSivsHeld++;
                }
            }
            for (int i = 0; i < siv.Length; i++)
            {
                int num = siv[i].GetNumberRepresenting();
                if (num <= 0)
                {
                    continue;
                }
                if (siv[i] is battleAccessory || siv[i] is battleWeapon || siv[i] is battleConsumable)
                {
                    iSivsHeld++;
                }
            }
            pages = 1 + (iSivsHeld - 1) / ITEMS_PER_PAGE;
            pageInPageOut = Mathf.Clamp(pageInPageOut, 0, pages - 1);
            iSivsHeld = iSivsHeld - ITEMS_PER_PAGE * pageInPageOut;
            if (iSivsHeld == 0)
			{
				emptyNotifier.text = "No items available.";
			}
			items = new partyMenuItem[iSivsHeld];
			int ii = 0;

            int current = -1;
            if (showHeldItems)
            {
                for (int j = 0; j < fgm.GetParty().Length; j++)
                {
                    if (fgm.GetParty()[j].currentWeapon != null)
                    {
                        current++;
                        if (current / ITEMS_PER_PAGE == pageInPageOut)
                        {

                        if (items[ii] == null || items[ii].gameObject == null)
                        {
                            items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                        }
                        else
                        {
                            items[ii].gameObject.SetActive(true);
                        }
                        items[ii].transform.parent = allItemStuff.transform;
                        items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                        items[ii].SetItem(fgm.GetParty()[j].currentWeapon, fgm.GetParty()[j], -1, 1);
                        ii++;
                        }
                    }
                    if (fgm.GetParty()[j].currentAccessory != null)
                    {
                        current++;
                        if (current / ITEMS_PER_PAGE == pageInPageOut)
                        {

                        if (items[ii] == null || items[ii].gameObject == null)
                        {
                            items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                        }
                        else
                        {
                            items[ii].gameObject.SetActive(true);
                        }
                        items[ii].transform.parent = allItemStuff.transform;
                        items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                        items[ii].SetItem(fgm.GetParty()[j].currentAccessory, fgm.GetParty()[j], -1, 1);
                        ii++;
                        }
                    }
                    if (fgm.GetParty()[j].currentConsumable != null)
                    {
                        current++;
                        if (current / ITEMS_PER_PAGE != pageInPageOut)
                        {
                            continue;
                        }

                        if (items[ii] == null || items[ii].gameObject == null)
                        {
                            items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
                        }
                        else
                        {
                            items[ii].gameObject.SetActive(true);
                        }
                        items[ii].transform.parent = allItemStuff.transform;
                        items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24 * (ii), 0);
                        items[ii].SetItem(fgm.GetParty()[j].currentConsumable, fgm.GetParty()[j], -1, 1);
                        ii++;
                    }
                }
            }
            for (int i=0; i<siv.Length; i++)
			{
				int num = siv[i].GetNumberRepresenting();
				if(num <= 0)
				{
					continue;
				}
				if(siv[i] is battleAccessory || siv[i] is battleWeapon || siv[i] is battleConsumable)
                {
                    current++;
                    if (current / ITEMS_PER_PAGE != pageInPageOut)
                    {
                        continue;
                    }

                    if (items[ii] == null || items[ii].gameObject == null)
					{
						items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
					}
					else
					{
						items[ii].gameObject.SetActive(true);
					}
					items[ii].transform.parent = allItemStuff.transform;
					items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24*(ii), 0);
					items[ii].SetItem(siv[i], null, i, num);
					ii++;	
				}							
			}	
			for(int i=0; i<fgm.GetCaravan().keys.Length; i++)
			{
				if(fgm.GetCaravan().keys[i] != null)
				{
                    current++;
                    if (current / ITEMS_PER_PAGE != pageInPageOut)
                    {
                        continue;
                    }

                    if (items[ii] == null || items[ii].gameObject == null)
					{
						items[ii] = GameObject.Instantiate((GameObject)initialItemButton.gameObject).GetComponent<partyMenuItem>();
					}
					else
					{
						items[ii].gameObject.SetActive(true);
					}
					items[ii].transform.parent = allItemStuff.transform;
					items[ii].transform.localPosition = initialItemPosition + new Vector3(0, -24*(ii), 0);
					items[ii].SetItem(fgm.GetCaravan().keys[i], null, i, 1);
					ii++;
				}
			}	
		}
		
		// Shows a one-based page number, for example "2/3" on page index 1 of 3.
		pageDisplay.text = (pageInPageOut+1).ToString() + "/" + pages.ToString();
		
		// Writes the clamped page back, so an out-of-range request from ItemPageUpdate is
		// corrected for the next press.
		switch(it)
		{
			case itemType.weapon:
			  toolPage = pageInPageOut;
			break;
			
			
			case itemType.accessory:
			  accPage = pageInPageOut;
			break;
			
			
			case itemType.consumable:
			  consPage = pageInPageOut;
			break;
			
			
			case itemType.key:
			  keyPage = pageInPageOut;
			break;
			
			
			case itemType.all:
			  allPage = pageInPageOut;
			break;
		}
		
		// Each page button is shown only when there is a page in its direction. ResetState is
		// called so a click held over from before the change is not read again.
		pageUp.gameObject.SetActive(pageInPageOut > 0);
		pageUp.ResetState();
		
		pageDown.gameObject.SetActive(pageInPageOut < pages-1);
		pageDown.ResetState();
		
		AlphabetizeItems();
        RepositionItems();
	}

    /// <summary>
    /// Lays the buttons out in rows of numItemButtonsPerRow, replacing the single-column positions
    /// set during the build. With 5 per row, button 5 lands at the origin plus one row spacing in
    /// y. A null entry is logged and does not take a grid cell.
    /// </summary>
    void RepositionItems()
    {
        Vector2 itemOffset = Vector2.zero;
        int half = 0;

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
            {
                Debug.Log("Missing item button: #" + i.ToString());
                continue;
            }
            items[i].transform.localPosition = initialItemPosition + ((Vector3)itemOffset);
            half++;
            itemOffset = itemOffset + new Vector2(spaceBetweenItemButtons.x, 0);
            if (half >= numItemButtonsPerRow)
            {
                itemOffset = new Vector2(0, itemOffset.y + spaceBetweenItemButtons.y);
                half = 0;
            }
        }
    }

    void AlphabetizeItems()
    {
    }

    /// <summary>
    /// The open state seen last frame, so Update can find the frame the menu opens.
    /// </summary>
    bool prevEnabled = false;

    /// <summary>
    /// Set whenever an equip slot or item button is hovered this frame, which decides whether the
    /// description panel keeps its item or is cleared.
    /// </summary>
    bool highlighting = false;
    /// <summary>
    /// Sort buttons map to these values by explicit checks, not by their numeric values. none is
    /// used only as the target of the held-items toggle.
    /// </summary>
    public enum itemType{weapon, accessory, consumable, key, none, all};
    float dtimer = 0;

    /// <summary>
    /// Back color of the selected character button, taken from that member's hair color when the
    /// selection changes.
    /// </summary>
    Color charBackSelect;

    /// <summary>
    /// Starts at -1 so the first full Update, with currentlySelected at 0, always picks up
    /// charBackSelect.
    /// </summary>
    int prevI = -1;
    /// <summary>
    /// True when a left click landed on a character or item button during this frame's Update.
    /// LateUpdate clears the item selection only when it is false.
    /// </summary>
    bool selectingThisUpdate = false;
}
