/*
 * Holds the party roster, equipment inventory, key items and currency counts that belong to a
 * gameSave. The gameSave is set through SetParent and receives '<character>_in_party' facts when
 * members are added. Collections are fixed-length arrays that each add or remove rebuilds and
 * replaces. During a level, new members and items carry just-added flags: Victory clears them,
 * while Defeat removes everything still flagged, along with members marked newlyAcquired. Adding
 * or removing an item re-sorts the inventory by name, and adding one also drops items and equipped
 * gear whose names are shorter than two characters.
 */
using UnityEngine;
using System;

public class caravan
{
    /// <summary>
    /// These arrays are never resized in place; each add or remove builds a new array and replaces
    /// the field, so a reference held elsewhere keeps the old contents.
    /// </summary>
    public partyMember[] party;
    public battleEquipable[] inventory;
    public keyItem[] keys;

    public static caravan inst = null;

    /// <summary>
    /// Receives party facts through AddFact; it must be set with SetParent before PerformFixes or
    /// AddPartyMember(man) is called.
    /// </summary>
    gameSave parent = null;

    /// <summary>
    /// Only silver is changed by the methods here, through Pay and Earn.
    /// </summary>
    public int silver = 0;
    public int blood = 0;
    public int light = 0;
    public int shadow = 0;

    public caravan()
    {
        party = new partyMember[0];
        inventory = new battleEquipable[0];
        keys = new keyItem[0];
    }

    public void SetParent(gameSave parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// Compares against the lowercased enum name of each member's character, so any casing of the
    /// name finds the member.
    /// </summary>
    public bool HasPartyMember(string name)
    {
        name = name.ToLower();
        for(int i = 0; i < party.Length; i++)
        {
            if(party[i].character.ToString().ToLower() == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True as soon as one member reaches its level threshold in partyMember.CanUpgrade.
    /// </summary>
    public bool PromotionAvailable()
    {
        for (int i = 0; i < party.Length; i++)
        {
            if(party[i].CanUpgrade())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasPartyMember(flamChar fc)
    {
        for (int i = 0; i < party.Length; i++)
        {
            if (party[i].character == fc)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first member with that character, or null when none is in the party.
    /// </summary>
    public partyMember CallPartyMember(flamChar fc)
    {
        for (int i = 0; i < party.Length; i++)
        {
            if (party[i].character == fc)
            {
                return party[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Items whose name is shorter than two characters count as blank and are dropped; the index
    /// steps back after each removal because the later items shift down one slot.
    /// </summary>
    public void CleanUpItems()
    {
        for(int i = 0; i < inventory.Length; i++)
        {
            if(inventory[i].name.Length < 2)
            {
                RemoveItemNum(i);
                i--;
            }
        }
        // Also clears blank items from each member's equipment slots.
        for(int i = 0; i < party.Length; i++)
        {
            party[i].CleanUpItems();
        }
    }

    /// <summary>
    /// Writes the lowercased '&lt;character&gt;_in_party' fact for every member currently in the
    /// party, the same fact AddPartyMember(man) records.
    /// </summary>
    public void PerformFixes()
    {
        for(int i = 0; i < party.Length; i++)
        {
            parent.AddFact(party[i].character.ToString().ToLower() + "_in_party");
        }
    }

    /// <summary>
    /// Copies the man's level, experience and underscored base stats into the matching party entry,
    /// plus the unit's three equipment slots when a unit is given. A man with no character copies
    /// nothing, and only the first matching member is updated.
    /// </summary>
    public void IncorporateAllyStats(man m, unit u = null)
    {
        if(m.currentCharacter == flamChar.None)
        {
            return;
        }

        for (int i = 0; i < party.Length; i++)
        {
            if(party[i].character == m.currentCharacter)
            {
                party[i].level = m.level;
                party[i].experience = m.experience;
                party[i].vitality = m._vitality;
                party[i].strength = m._strength;
                party[i].speed = m._speed;
                party[i].range = m._range;

                if (u != null)
                {
                    party[i].currentWeapon = u.currentWeapon;
                    party[i].currentAccessory = u.currentAccessory;
                    party[i].currentConsumable = u.currentConsumable;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Writes straight into the given entry, reading the man's public stat members rather than the
    /// underscored fields the overload above uses; equipment is left alone.
    /// </summary>
    public void IncorporateAllyStats(man m, partyMember pm)
    {
        pm.level = m.level;
        pm.experience = m.experience;
        pm.vitality = m.vitality;
        pm.strength = m.strength;
        pm.speed = m.speed;
        pm.range = m.range;
    }

    /// <summary>
    /// Rolls back a failed level: members and items still flagged as added during it are removed,
    /// then any member marked newlyAcquired. Victory clears the first two flags, so only gains
    /// since the last Victory are lost.
    /// </summary>
    public void Defeat()
    {
        for(int i = 0; i < party.Length; i++)
        {
            if(party[i].justAddedThisLevel)
            {
                RemovePartyNum(i);
                i--;
            }
        }

        for(int i = 0; i < inventory.Length; i++)
        {
            if(inventory[i].WasJustAdded())
            {
                RemoveItemNum(i);
                i--;
            }
        }

        // Each removal restarts the scan from the front; the loop ends on the first full pass that
        // removes nothing.
        while (true)
        {
            bool broke = false;
            for (int i = 0; i < party.Length; i++)
            {
                if (party[i] != null && party[i].newlyAcquired)
                {
                    RemovePartyNum(i);
                    broke = true;
                    break;
                }
            }

            if(broke == false)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Accepts the level's gains by clearing the just-added flags that Defeat would act on;
    /// newlyAcquired is left as it is.
    /// </summary>
    public void Victory()
    {
        for (int i = 0; i < party.Length; i++)
        {
            party[i].justAddedThisLevel = false;
        }
        for (int i = 0; i < inventory.Length; i++)
        {
            inventory[i].SetJustAdded(false);
        }
    }

    /// <summary>
    /// Builds a copy one shorter without index i, keeping order: removing 1 from [A, B, C] gives
    /// [A, C]. An index at or past the end is only logged and nothing changes.
    /// </summary>
    public void RemovePartyNum(int i)
    {
        Debug.Log("DELETING");
        if (i >= party.Length)
        {
            Debug.Log("inventory index outside of inventory");
            return;
        }

        partyMember[] newList = new partyMember[party.Length - 1];

        int k = 0;

        for (int j = 0; j < party.Length; j++)
        {
            if (j != i)
            {
                newList[k] = party[j];
                k++;
            }
        }

        party = newList;
    }

    /// <summary>
    /// Records the party fact first, then appends a new entry for the man's character and fills its
    /// stats from the man. No check is made for a member already present.
    /// </summary>
    public partyMember AddPartyMember(man m)
    {
        parent.AddFact(m.currentCharacter.ToString().ToLower() + "_in_party");

        partyMember[] newList = new partyMember[party.Length + 1];

        for (int i = 0; i < party.Length; i++)
        {
            newList[i] = party[i];
        }
        
        newList[party.Length] = new partyMember();
        newList[party.Length].character = m.currentCharacter;

        party = newList;

        IncorporateAllyStats(m, newList[party.Length - 1]);

        return party[party.Length - 1];
    }

    /// <summary>
    /// Appends the given object itself and, unlike the man overload, records no fact.
    /// </summary>
    public partyMember AddPartyMember(partyMember pm)
    {
        partyMember[] newList = new partyMember[party.Length + 1];

        for (int i = 0; i < party.Length; i++)
        {
            newList[i] = party[i];
        }

        newList[party.Length] = pm;

        party = newList;

        return pm;
    }

    /// <summary>
    /// Fails without change when silver is short: with 5 silver, Pay(7) returns false, and Pay(5)
    /// succeeds and leaves 0.
    /// </summary>
    public bool Pay(int amt)
    {
        if (silver < amt)
        {
            return false;
        }

        silver -= amt;
        return true;
    }

    /// <summary>
    /// Always returns true; amt is added unchecked, so a negative amount lowers silver.
    /// </summary>
    public bool Earn(int amt)
    {
        silver += amt;
        return true;
    }


    /// <summary>
    /// Appends e, re-sorts by name, then purges blank items, so an item added with a name under two
    /// characters is removed straight away.
    /// </summary>
    public void AddItem(battleEquipable e)
    {
        battleEquipable[] newList = new battleEquipable[inventory.Length + 1];

        for (int i = 0; i < inventory.Length; i++)
        {
            newList[i] = inventory[i];
        }

        newList[inventory.Length] = new battleEquipable();
        newList[inventory.Length] = e;

        inventory = newList;
        AlphabetizeItems();
        CleanUpItems();
    }

    /// <summary>
    /// Key names are unique ignoring case; a key whose name already exists is not added.
    /// </summary>
    public void AddKey(keyItem key)
    {
        Debug.Log("Adding key item: " + key.name);
        if(HasKey(key.name))
        {
            return;
        }

        keys = tools.AddToArray<keyItem>(keys, key);
    }

    /// <summary>
    /// The description fills both short and long text; with an empty filename the sprite is looked
    /// up by the key's name.
    /// </summary>
    public void AddKey(string name, string description, string filename = "")
    {
        keyItem ki = new keyItem();
        ki.name = name;
        ki.description = description;
        ki.longDescription = description;
        ki.spriteFilename = filename;

        if(filename == string.Empty)
        {
            ki.spriteFilename = name;
        }

        AddKey(ki);
    }

    /// <summary>
    /// Compares names case-insensitively.
    /// </summary>
    public bool HasKey(string keyname)
    {
        for(int i = 0; i < keys.Length; i++)
        {
            if(keys[i].name.ToLower() == keyname.ToLower())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes only the first case-insensitive match and reports whether one was found.
    /// </summary>
    public bool RemoveKey(string keyname)
    {
        for(int i = 0; i < keys.Length; i++)
        {
            Debug.Log("Comparing... " + keys[i].name + " and " + keyname);
            if(keys[i].name.ToLower().Equals(keyname.ToLower()))
            {
                Debug.Log("Removing key: " + keyname);
                keys = tools.RemoveFromArray<keyItem>(keys, i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same copy-without-index rebuild as RemovePartyNum, followed by a re-sort of the remaining
    /// items.
    /// </summary>
    public void RemoveItemNum(int i)
    {
        Debug.Log("DELETING");
        if (i >= inventory.Length)
        {
            Debug.Log("inventory index outside of inventory");
            return;
        }

        battleEquipable[] newList = new battleEquipable[inventory.Length - 1];

        int k = 0;

        for (int j = 0; j < inventory.Length; j++)
        {
            if (j != i)
            {
                newList[k] = inventory[j];
                k++;
            }
        }

        inventory = newList;

        AlphabetizeItems();
    }

    /// <summary>
    /// Bubble sort by name with String.Compare, repeating passes until one makes no swap: [Torch,
    /// Donut, Axe] becomes [Donut, Axe, Torch] after the first pass and [Axe, Donut, Torch] after
    /// the second, and a third pass confirms the order.
    /// </summary>
    void AlphabetizeItems()
    {
        bool letMeGoAgain = true;

        if(inventory.Length <= 1)
        {
            return;
        }

        while (letMeGoAgain)
        {
            letMeGoAgain = false;

            for (int i = 1; i < inventory.Length; i++)
            {

                if (String.Compare(inventory[i - 1].name, inventory[i].name) > 0)
                {
                    battleEquipable temp = inventory[i];
                    inventory[i] = inventory[i - 1];
                    inventory[i - 1] = temp;
                    letMeGoAgain = true;
                }


            }
        }
        
    }

    private void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Drops null slots while keeping the order of the rest: a first pass counts non-null entries
    /// to size the new array, and a second pass copies them.
    /// </summary>
    public void FixInventory()
    {
        int size = 0;
        int start;

        for (start = 0; start < inventory.Length; start++)
        {
            
            if (inventory[start] != null)
            {
                size++;
            }
        }

        battleEquipable[] newInventory = new battleEquipable[size];

        int j = 0;

        for (int i = 0; i < inventory.Length; i++)
        {
            if (inventory[i] != null)
            {
                newInventory[j] = inventory[i];
                j++;
            }
        }

        inventory = newInventory;
    }

    /// <summary>
    /// Sets each item's represented count back to 1.
    /// </summary>
    public void AbridgeInventory()
    {
        for(int i = 0; i < inventory.Length; i++)
        {
            inventory[i].SetNumberRepresenting(1);
        }
    }

    public void UnabridgeInventory()
    {
        for (int i = 0; i < inventory.Length; i++)
        {
            inventory[i].SetNumberRepresenting(1);
        }
    }
}
