/*
 * Defines the serializable item records and the partyMember record that a save keeps for each
 * recruited character. item carries names, descriptions and a sprite filename, with lookup helpers
 * that try several resource paths; equipable, keyItem, weapon, accessory and consumable extend it
 * with little or no extra data. partyMember stores a character's level, stats, job history and
 * three equipment slots. It turns these into a battle-ready man on demand through ToMan, caching
 * the result until the level or job changes. Equipping returns the replaced item, and promotion
 * moves the old job into the history and adds job growth bonuses.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class item
{
    public string name;
    public string description;
    /// <summary>
    /// An empty value means no separate long text, and the longDescription getter then falls back
    /// to description.
    /// </summary>
    string _longDescription = string.Empty;

    public bool useableInBattle;
    public bool consumedOnUse;

    public bool descriptionAssigned;

    public string spriteFilename = string.Empty;

    public item()
    {
        name = string.Empty;
        description = string.Empty;
        longDescription = string.Empty;
        descriptionAssigned = false;
    }
    /// <summary>
    /// Copies every field except descriptionAssigned, which stays false.
    /// </summary>
    public item(item i)
    {
        name = i.name;
        description = i.description;
        longDescription = i.longDescription;
        useableInBattle = i.useableInBattle;
        consumedOnUse = i.consumedOnUse;
        spriteFilename = i.spriteFilename;
    }

    public string longDescription
    {
        get
        {
            if (_longDescription == string.Empty)
            {
                return description;
            }
            else
            {
                return _longDescription;
            }
        }
        set
        {
            _longDescription = value;
        }
    }

    /// <summary>
    /// A sprite filename of zero or one character is replaced by the item name before loading from
    /// items/; the name stays stored in the field.
    /// </summary>
    public Sprite FindSprite()
    {
        if(spriteFilename.Length <= 1)
        {
            spriteFilename = name;
        }

        return Resources.Load<Sprite>("items/" + spriteFilename);
    }

    /// <summary>
    /// Tries up to four paths in order and returns the first hit, or null: for 'Fire Cloak' these
    /// are items/Fire Cloak, items/fire cloak, items/FireCloak and items/firecloak.
    /// </summary>
    public static Sprite FindItemSprite(string itemName)
    {
        Sprite img = Resources.Load<Sprite>("items/" + itemName);

        if (img == null)
        {
            img = Resources.Load<Sprite>("items/" + itemName.ToLower());
        }
        

        // Remove spaces
        
        if(img == null)
        {
            itemName = itemName.Replace(" ", string.Empty);
            img = Resources.Load<Sprite>("items/" + itemName);
            if (img == null)
            {
                img = Resources.Load<Sprite>("items/" + itemName.ToLower());
            }

        }

        

        return img;

    }

    /// <summary>
    /// Fills in text only for items whose description is two characters or fewer. It takes the text
    /// from the battle equipment of the same name when that text is longer than two characters.
    /// </summary>
    public void GetDescriptionFromScript()
    {
        if(description.Length > 2)
        {
            return;
        }

        string s;

        battleEquipable be;

        s = getBattleEquipable.GetDescription(name);
        if (s.Length > 2)
        {
            
            description = s;
            longDescription = s;
            descriptionAssigned = true;
            // This is an exact type test, so subclasses of weapon keep their own tool type; for a
            // plain weapon the battle version is cast to battleWeapon to read the type.
            if (this.GetType() == typeof(weapon))
            {
                Debug.Log("CHECK");

                be = getBattleEquipable.GetBattleEquipable(name);

                ((weapon)this).wepType = ((battleWeapon)be).wepType;
                Debug.Log(((battleWeapon)be).wepType);
            }
        }
    }
}

[Serializable]
public class equipable : item
{
    public equipable() : base()
    {

    }
}

[Serializable]
public class keyItem : item
{
    public keyItem() : base()
    {

    }
    /// <summary>
    /// Only the exact string 'boat' is recognised; any other input, including other casing, returns
    /// null.
    /// </summary>
    public static keyItem GetKeyItem(string s)
    {
        keyItem ki = new keyItem();
        switch (s)
        {
            case "boat":
                ki.name = "Boat";
                ki.longDescription = "That boatt! Right thereee! Surely it could be offff useee?";

                return ki;
        }
        return null;
    }
}

[Serializable]
public class weapon : equipable
{
    public toolType wepType;
    public int type;
    
    public Color primaryColor = Color.white;

    public weapon() : base()
    {
        wepType = toolType.sword;
    }

    public weapon(int typ, bool grt, int str, int crt) : base()
    {
        
    }

    /// <summary>
    /// Copies the weapon-specific tool type and colour as well as the base item fields.
    /// </summary>
    public weapon(weapon i) : base()
    {
        wepType = i.wepType;
        primaryColor = i.primaryColor;
        name = i.name;
        name = i.name;
        description = i.description;
        longDescription = i.longDescription;
        useableInBattle = i.useableInBattle;
        consumedOnUse = i.consumedOnUse;
        spriteFilename = i.spriteFilename;
    }
}

[Serializable]
public class accessory : equipable
{
    public accessory() : base()
    {
        name = string.Empty;
        description = string.Empty;
        longDescription = string.Empty;
    }
    public accessory(accessory i) : base()
    {
        name = i.name;
        description = i.description;
        longDescription = i.longDescription;
        useableInBattle = i.useableInBattle;
        consumedOnUse = i.consumedOnUse;
        spriteFilename = i.spriteFilename;
    }
}

[Serializable]
public class consumable : equipable
{
    public consumable() : base()
    {
        name = string.Empty;
        description = string.Empty;
        longDescription = string.Empty;
    }
    /// <summary>
    /// Builds a consumable from an accessory's base item fields.
    /// </summary>
    public consumable(accessory i) : base()
    {
        name = i.name;
        description = i.description;
        longDescription = i.longDescription;
        useableInBattle = i.useableInBattle;
        consumedOnUse = i.consumedOnUse;
        spriteFilename = i.spriteFilename;
    }

}


[Serializable]
public class partyMember
{
    /// <summary>
    /// Set for members recruited during the current level; caravan.Defeat removes such members and
    /// caravan.Victory clears the flag.
    /// </summary>
    public bool justAddedThisLevel = false;
    public flamChar character;
    public man custom_man;

    public battleWeapon currentWeapon;
    public battleAccessory currentAccessory;
    public battleConsumable currentConsumable;

    public int level = 0;
    public int vitality = 0;
    public int strength = 0;
    public int speed = 0;
    public int range = 0;
    public int experience = 0;
    public fjob job = fjob.NONE;

    public fjob[] prevJobs;

    /// <summary>
    /// caravan.Defeat removes members with this set, and caravan.Victory leaves it alone.
    /// </summary>
    public bool newlyAcquired = false;
    
    /// <summary>
    /// Cached result of ToMan; it is dropped when the level or job no longer match it, and by
    /// Promote.
    /// </summary>
    man toMan = null;


    public partyMember()
    {
        if(currentWeapon != null)
        {
            Debug.Log("ALREADY");
        }
    }

    /// <summary>
    /// Sums the armor of the filled slots: a weapon at 2 and an accessory at 3 with no consumable
    /// give 5.
    /// </summary>
    public int Defense()
    {
        int ret = 0;
        if(currentWeapon != null)
        {
            ret += currentWeapon.Armor();
        }
        if(currentAccessory != null)
        {
            ret += currentAccessory.Armor();
        }
        if(currentConsumable != null)
        {
            ret += currentConsumable.Armor();
        }

        return ret;
    }

    public int Armor()
    {
        return Defense();
    }
    
    /// <summary>
    /// A name under two characters counts as a blank item, the same rule caravan.CleanUpItems
    /// applies to the inventory.
    /// </summary>
    public void CleanUpItems()
    {
        
        if (currentWeapon != null && currentWeapon.name.Length < 2)
        {
            currentWeapon = null;
        }
        if (currentAccessory != null && currentAccessory.name.Length < 2)
        {
            currentAccessory = null;
        }
        if (currentConsumable != null && currentConsumable.name.Length < 2)
        {
            currentConsumable = null;
        }
    }

    public string JobAbbrv()
    {
        return string.Empty;
    }
    /// <summary>
    /// True only when a man can be built and none of its non-null abilities lists the weapon's tool
    /// type; with no man the answer is false, so no tip is shown.
    /// </summary>
    bool WeaponWillNotHelp(battleWeapon be)
    {
        man m = ToMan();
        if (m == null)
        {
            return false;
        }

        for(int i = 0; i < m.powers.Length; i++)
        {
            ability a = m.powers[i];
            if (a == null)
            {
                continue;
            }
            if(a.weapons.Contains(be.wepType))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the previously equipped battleEquipable, if there is one.
    /// </summary>
    public battleEquipable AddItem(battleEquipable e) 
    {
        

        if (e is battleWeapon)
        {

            battleWeapon bw = currentWeapon;
            currentWeapon = e as battleWeapon;

            // A tool type of none skips the check, and the tip appears once per save, guarded by
            // the Helped_UselessWeapon fact.
            if (((battleWeapon)e).wepType != toolType.none && WeaponWillNotHelp(((battleWeapon)e)))
            {
                if (!fgm.CurrentSave().HasFact("Helped_UselessWeapon"))
                {
                    List<Tip> tips = new List<Tip>();
                    tips.Add(new Tip("Tools", "The tool you just equipped may or may not be helpful to that character."));
                    tips.Add(new Tip("Tools", "When hovering over a tool, look at your party member's abilities to see which ones the tool synergizes with."));

                    Tooltip.MenuTipSet(tips, true);


                    fgm.CurrentSave().AddFact("Helped_UselessWeapon");
                }
            }

            return bw;
        }
        else if (e is battleAccessory)
        {
            battleAccessory bw = currentAccessory;
            currentAccessory = e as battleAccessory;
            return bw;
        }
        else if (e is battleConsumable)
        {
            battleConsumable bw = currentConsumable;
            currentConsumable = e as battleConsumable;
            return bw;
        }

        // Reached only for other kinds, and nothing is equipped; the branches above also return
        // null when the replaced slot was empty.
        return null;
    }

    /// <summary>
    /// Removes e from the equipment without returning it
    /// </summary>
    public void Dequip(battleEquipable e)
    {
        // Compares by reference against the three slots and clears only the first match; an item
        // found in no slot is just logged.
        if(e == currentWeapon)
        {
            currentWeapon = null;
        }
        else if(e == currentAccessory)
        {
            currentAccessory = null;
        }
        else if(e == currentConsumable)
        {
            currentConsumable = null;
        }
        else
        {
            Debug.Log("Couldn't find " + e.name);
        }
    }

    /// <summary>
    /// Reuses the cached man while its level and job still match; otherwise it builds a new one
    /// from the character's values.
    /// </summary>
    public man ToMan()
    {
        if(toMan != null)
        {
            if(toMan.level != level || toMan.jobType != job)
            {
                toMan = null;
            }
            else 
            {
                return toMan;
            }
        }
        man ret = new man();
        ret.level = level;
        charValues cv = characterManager.GetCharValues(character);
        // A member with no job takes the character's starting job and previous jobs, and these are
        // kept on the member.
        if(job == fjob.NONE)
        {
            job = cv.beginningJob;
            prevJobs = cv.prevJobs;
        }

        ret.customFront = cv.customFront;
        ret.customBack = cv.customBack;
        ret.jobType = job;
        ret.previousJobs = prevJobs;
        ret.noName = true;
        ret.GenerateRandom = true;
        ret.currentCharacter = character;

        // Stats and experience are assigned after KickStart runs, so the man ends up with the
        // stored values whatever KickStart set.
        ret.KickStart();

        ret.vitality = vitality;
        ret.strength = strength;
        ret.speed = speed;
        ret.range = range;
        ret.experience = experience;

        toMan = ret;
        return ret;

    }
    
    /// <summary>
    /// The threshold grows by 10 per previous job: level 10 with none, 20 with one, 30 with two.
    /// </summary>
    public bool CanUpgrade()
    {
        int prevJobsNum = 0;
        if(prevJobs != null)
        {
            prevJobsNum = prevJobs.Length;
        }
        if(level >= 10 + (10 * prevJobsNum))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Appends the current job to prevJobs, switches to nouJob and drops the cached man: history
    /// [A] with job B promoted to C becomes [A, B] with job C. Both branches build the same
    /// appended array; the second covers a null or empty history.
    /// </summary>
    public void Promote(fjob nouJob)
    {
        if (prevJobs != null && prevJobs.Length >= 1)
        {
            fjob[] prJobs = new fjob[prevJobs.Length + 1];
            for (int i = 0; i < prevJobs.Length; i++)
            {
                prJobs[i] = prevJobs[i];
            }
            prJobs[prJobs.Length - 1] = job;
            job = nouJob;
            prevJobs = prJobs;
        }
        else
        {
            fjob[] prJobs = new fjob[1];
            prJobs[0] = job;
            job = nouJob;
            prevJobs = prJobs;
        }
        toMan = null;
        // Adds column 5 of the new job's growth table to the stats, reading rows 0, 1, 3 and 4 for
        // vitality, strength, speed and range.
        int[,] growths = fgm.GetJobArray(nouJob);
        vitality += growths[0, 5];
        strength += growths[1, 5];
        speed += growths[3, 5];
        range += growths[4, 5];
        Debug.Log(prevJobs.Length + " WW");
    }

    
}
