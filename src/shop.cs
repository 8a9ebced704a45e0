/*
 * Shop screen controlled by the static active flag. shopButton sets that flag and calls
 * GetShopStateAndRefresh, which loads the state for an ID and fills up to five item buttons.
 * Update greets when the shop opens, fades the background, slides the camera in or out, and
 * handles hovering and buying. LateUpdate closes the shop on the Menu button or the close button.
 * Buy spends caravan silver, reduces stock, gives the item to the caravan and writes the state
 * back to the save.
 */
using UnityEngine;
using System;

public class shop : MonoBehaviour {
	[System.Serializable]
	public class shopItem
	{
		public string itemName;
		public int numBought;
        /// <summary>
        /// -1 means unlimited stock: Refresh hides a slot only at 0, shows a count only when the
        /// value is positive, and Buy decrements only positive values.
        /// </summary>
        public int numAvailable = -1;
		public int cost = 5;
	}

	[System.Serializable]
	public class shopState 
	{
		public flamChar shopkeeper;
		public string[] greetings;
        public int ID;
		/// <summary>
		/// Five slots, matching the five buttons that Refresh and Update loop over.
		/// </summary>
		public shopItem[] items = new shopItem[5];
        public string[] conditions;
        public keyValPair[] requirements;

        public bool Condition(string ss)
        {
            foreach (string str in conditions)
                if (str == ss)
                    return true;

            return false;
        }

        /// <summary>
        /// Every requirement must match the current save; an empty array counts as available.
        /// </summary>
        public bool Available()
        {
            for(int i = 0; i < requirements.Length; i ++)
            {
                if (!requirements[i].IsInSave())
                    return false;
            }

            return true;
        }
	}
		
	/// <summary>
	/// Static so other components can read it; it is cleared here on cutscenes, loading, open menus
	/// and closing.
	/// </summary>
	public static bool active;
	public Camera cam;
	public flamChar keeperChar;
	public TextMesh keeperNameText;
	public readOut dialogue;
	public dialogue_speaker speaker;
	public string[] greetings;
	public menuButton[] itemButtons;
    item[] items;
    public TextMesh[] itemNums;
    public itemDisplay currentItemDisplay;
	public TextMesh silver;
	public TextMesh silverIcon;
	public SpriteRenderer bg;
	public button closeButton;
	
	/// <summary>
	/// Camera position while the shop is open; when closed, the camera slides toward a point 700
	/// units higher.
	/// </summary>
	Vector3 camPos = new Vector3(0,-3,-700);

	bool b;
	bool prevActive;
    shopState currentState;
    public int currentID;
    public static shopState defaultShopState;

    public static bool allowDuringCutscene;

    /// <summary>
    /// Set in Start, so the static methods below need this component to have started first.
    /// </summary>
    static shop inst;


	void Start() {
        inst = this;
        allowDuringCutscene = false;
		active = false;
	}

    public static void GetShopStateAndRefresh(int id)
    {
        // The order matters: Refresh reads the currentState that GetShopState just loaded.
        inst.currentID = id;
        inst.GetShopState();
        inst.Refresh();
    }

	void Refresh()
	{
        keeperChar = currentState.shopkeeper;
		keeperNameText.text = keeperChar.ToString();
		
		StartCoroutine(speaker.SwitchTo(keeperChar));
        items = new item[5];
		for(int i = 0; i < 5; i ++)
		{
			// A slot is hidden when it lies beyond the state's array, is null, has a name shorter
			// than two characters, or is sold out.
			if(currentState.items.Length <= i || currentState.items[i] == null || currentState.items[i].itemName.Length < 2 || currentState.items[i].numAvailable == 0)
            {
				itemButtons[i].gameObject.SetActive(false);
				continue;
			}
            else
            {
                itemButtons[i].gameObject.SetActive(true);
            }

            itemNums[i].text = string.Empty;
            if (currentState.items[i].numAvailable > 0)
            {
                itemNums[i].text = currentState.items[i].numAvailable.ToString();
            }
            

            //Set Item
			item toDisplay = getBattleEquipable.GetBattleEquipable(currentState.items[i].itemName);
            
            // Names that are not battle equipables are looked up as key items instead.
            if (toDisplay == null)
            {
                string resourceName = currentState.items[i].itemName;
                item keyToDisplay = keyItem.GetKeyItem(resourceName);
                items[i] = keyToDisplay;
            }
            else
            {
                items[i] = toDisplay;
            }

            itemButtons[i].GetComponent<SpriteRenderer>().sprite = item.FindItemSprite(currentState.items[i].itemName);

		}
		
		silver.text = fgm.GetCaravan().silver.ToString();
	}

	void GetShopState()
    {
        currentState = fgm.CurrentSave().GetShopState(currentID);

        // The copy in the save takes precedence, so stock and purchase counts persist; the scene's
        // shopLocation defaults are used only when the save has none.
        if (currentState == null)
        {
            if (shopLocation.inst != null)
            {
                currentState = shopLocation.GetShopState(currentID);
            }
        }
	}

    public static void SetShopState(shopState ss)
    {
        inst.currentState = ss;
    }
	
	void SaveShopState()
    {
        fgm.CurrentSave().SaveShopState(currentState);
	}

	void Greet()
	{
		greetings = currentState.greetings;
		// Reseeded from the current millisecond, so the greeting varies between openings.
		UnityEngine.Random.InitState(DateTime.Now.Millisecond);
		dialogue.SetText(greetings[UnityEngine.Random.Range(0,greetings.Length)],1f);
	}
	
	void Update() {
		if(silver.gameObject.activeSelf) {
			silver.gameObject.SetActive(false);
		}
		if(silverIcon.gameObject.activeSelf) {
			silverIcon.gameObject.SetActive(false);
		}
		// Greets only on the frame active turns on after being off.
		if(active && !prevActive) {
			Greet();
		}

        if (fgm.cutscene && !allowDuringCutscene)
        {
            active = false;
        }

        if (active)
        {
            tools.MoveAlphaTo(bg, .5f, Time.deltaTime * 2);
        }
        else
        {
            tools.MoveAlphaTo(bg, 0f, Time.deltaTime * 2);
        }
		
		// Stored before the loading and menu check below, so a close forced there still counts as
		// open for this frame's edge test.
		prevActive = active;

        if (loadingScreen.LoadingScreenStillUp() || systemMenu.active || partyMenu.enabled)
            active = false;

        if (active)
        {
            // A per-frame lerp factor, so the camera eases in quickly and out a little more
            // slowly.
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, camPos, Time.deltaTime * 8);
        }
        else
        {
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, camPos + new Vector3(0, 700, 0), Time.deltaTime * 5);
        }
        
        speaker.talking = !dialogue.done;

        item hover = null;
        int number = -1;
        // The first visible hovered button wins; a click on it buys, and the loop stops there.
        for(int i = 0; i < 5; i ++)
        {
            if (itemButtons[i].gameObject.activeSelf && itemButtons[i].MouseOver())
            {
                hover = items[i];
                number = i;

                if (FInput.GetMouseButtonDown(0))
                {
                    Buy(i);
                }
                break;
            }
        }

        int price = -1;
        // The price stays -1 when nothing is hovered, and is passed together with a null item.
        if (number >= 0)
        {
            price = currentState.items[number].cost;
        }
        currentItemDisplay.SetItem(hover, null,price);

	}

	void LateUpdate()
    {
        if (FInput.GetButtonUp("Menu", false) || closeButton.Click())
        {
            // The closing sound plays only if the shop was actually open.
            if (active)
            {
                soundPlayer.PlayFromResources("sounds/equipConsumable", 1f, 1f);
            }
            active = false;
        }
						 
	}
	Coroutine currentFlicker;
    Coroutine currentFlicker2;
	void Buy(int i)
	{
        if (currentState.items[i].numAvailable == 0)
        {
            itemButtons[i].gameObject.SetActive(false);
            return;
        }
		// With too little silver, the previous flicker coroutines are stopped before new ones
		// start, so flashes on the silver text and icon do not overlap.
		if(fgm.GetCaravan().silver < currentState.items[i].cost)
		{
			soundPlayer.PlayFromResources("sounds/deny",1f,1f);
			if(currentFlicker!= null)
				StopCoroutine(currentFlicker);

            if (currentFlicker2 != null)
                StopCoroutine(currentFlicker2);

            currentFlicker = StartCoroutine(tools.FlickerText(silver, false));
            currentFlicker2 = StartCoroutine(tools.FlickerText(silverIcon, false));
			return;
		}
        // Stock is counted down only for limited items.
        if (currentState.items[i].numAvailable > 0)
        {
            currentState.items[i].numAvailable--;
            itemNums[i].text = currentState.items[i].numAvailable.ToString();
        }

		fgm.GetCaravan().Pay(currentState.items[i].cost);

		silver.text = fgm.GetCaravan().silver.ToString();

		currentState.items[i].numBought++;

		item itemBought = items[i];
		
		if(itemBought is battleWeapon)
			soundPlayer.PlayFromResources("sounds/equipWeapon",1f,1f);
		else if(itemBought is battleAccessory)
			soundPlayer.PlayFromResources("sounds/equipAccessory",1f,1f);
		else if(itemBought is battleConsumable)
			soundPlayer.PlayFromResources("sounds/equipConsumable",1f,1f);
		else
			soundPlayer.PlayFromResources("sounds/equipKey",1f,1f);
		
		// Key items go to the caravan's keys and battle equipables to its items; any other type is
		// paid for but not added.
		if(itemBought is keyItem)
        {
			fgm.GetCaravan().AddKey((keyItem)itemBought);
		}
		else if(itemBought is battleEquipable)
        {
			fgm.GetCaravan().AddItem((battleEquipable)itemBought);
		}
		
		// Persists the whole state, including numBought and the reduced stock.
		SaveShopState();

        // Hides the button after the last unit is sold.
        if (currentState.items[i].numAvailable == 0)
        {
            itemButtons[i].gameObject.SetActive(false);
            return;
        }
	}
}
