/*
 * Holds one playthrough's persistent state: caravan, forest map state, play time, shop states, a
 * string variable table and a list of lower-cased facts. HasFact is the central query. It first
 * tries live conditions written as '~name' through EvaluateFactAsState, then '~'-separated
 * prefixed tests against the caravan, variable table and PlayerPrefs, and only then the stored
 * facts. The static GetString and SetString work on the table of fgm.CurrentSave rather than on a
 * given instance, and the relationship and level call string helpers build their keys on top of
 * them. Factories build a new game or fixed debug saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class gameSave
{
    public string saveName;
    public int copy_count;
    public bool isCopy;
    /// <summary>
    /// copy_index stays -1 until set; GetFullName uses it only when isCopy is true.
    /// </summary>
    public int copy_index = -1;

    // Caravan (in game inventory)
    public caravan saveCaravan;

    //Forest
    public mapState forestState;
    public int playerLocation;

    //Battle
    public int[] lastDraftOrder;

    public int availableSkit = 1;
    public DateTime dateSaved = new DateTime(2014, 12, 1);

    public myTable variables;

    public List<string> facts;
    public int numFacts;

    public int timeSec;
    public int timeMin;
    public int timeHr;

    public shop.shopState[] shopStates;

    public bool toIntro = false;

    public string file_name = string.Empty;

    public bool unsavedChanges = false;

    public Difficulty.Type difficulty;

    #region Factories
    /// <summary>
    /// With newGame false only the empty containers are created, and every other field keeps its
    /// initializer.
    /// </summary>
    public gameSave(bool newGame, string name)
    {
        saveName = name;
        saveCaravan = new caravan();
        saveCaravan.SetParent(this);
        variables = new myTable();
        facts = new List<string>();
        numFacts = 0;
        copy_count = 0;
        if (newGame)
        {
            toIntro = true;
            forestState = new mapState();
            // The mapState created on the line above is replaced at once by the one on the
            // newGameValues resource.
            forestState = ((GameObject)Resources.Load("worldmap/newGameValues")).GetComponent<newGameMap>().newGameMapState;
            playerLocation = 0;
            // Overrides the field default of 25.
            percent = 0;
            lastLoc = string.Empty;
            lastLoc = "Forest Edge";
            lastLocName = "Forest Edge";
            var ve = getBattleEquipable.GetBattleEquipable("vulnerary");
            saveCaravan.AddItem(ve);
            var he = getBattleEquipable.GetBattleEquipable("hikingboots");
            saveCaravan.AddItem(he);
            // Runs after the location names are set, so lastLocName ends empty while lastLoc stays
            // "Forest Edge".
            BasicNewGameSave();
        }
    }

    public string GetFullName()
    {
        if (isCopy)
        {
            // e.g. saveName "slot" with copy_index 7 gives "slot_007".
            return saveName + "_" + copy_index.ToString("000");   
        }
        return saveName;
    }

    public gameSave()
    {
        saveName = "no name";
        saveCaravan = new caravan();
        saveCaravan.SetParent(this);
        variables = new myTable();
        facts = new List<string>();
        numFacts = 0;
        copy_count = 0;
    }
    #endregion

    /// <summary>
    /// Compares hours, then minutes, then seconds. It returns 0 when a's play time is greater than
    /// or equal to b's and 1 when b's is greater, e.g. 1:05:00 against 1:04:59 gives 0.
    /// </summary>
    public static int CompareTime(gameSave a, gameSave b)
    {
        if (a.timeHr > b.timeHr)
        {
            return 0;
        }
        else if (b.timeHr > a.timeHr)
        {
            return 1;
        }
        else
        {
            if (a.timeMin > b.timeMin)
            {
                return 0;
            }
            else if (b.timeMin > a.timeMin)
            {
                return 1;
            }
            else
            {
                if (a.timeSec > b.timeSec)
                {
                    return 0;
                }
                else if (b.timeSec > a.timeSec)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }

    public shop.shopState GetShopState(int id)
    {         
        // A null array becomes an empty one, so an unknown id returns null instead of throwing.
        if(shopStates==null)
        {
            shopStates = new shop.shopState[0];
        }
        foreach (shop.shopState s in shopStates)
        {
            if (s.ID == id)
            {
                return s;
            }
        }
        return null;
    }

    public void SaveShopState(shop.shopState s)
    {
        if (shopStates == null)
        {
            shopStates = new shop.shopState[0];
        }
        // An entry with the same ID is replaced in place and a new ID is appended, so this method
        // never adds a second entry for an ID.
        for (int a = 0; a < shopStates.Length; a++)
        {
            if (shopStates[a].ID == s.ID)
            {
                shopStates[a] = s;
                return;
            }
        }
        shopStates = tools.AddToArray(shopStates, s);
    }

    #region Simple Gettesr and Setters

    public void AddFact(string s)
    {
        // Facts are stored lower-cased, and unsavedChanges is set only when the fact was not
        // already true.
        s = s.ToLower();
        if (!HasFact(s))
        {
            facts.Add(s);
            unsavedChanges = true;
        }
    }

    /// <summary>
    /// RemoveFact removes the lower-cased form of s, matching how AddFact stores it.
    /// </summary>
    public void RemoveFact(string s)
    {
        if (HasFact(s))
        {
            facts.Remove(s.ToLower());
        }
    }

    /// <summary>
    /// Evaluate the fact as a state - useful when checking against state vars
    /// </summary>
    public int EvaluateFactAsState(string s)
    {
        var lowerS = s.ToLower();
        // Only strings longer than two characters that start with '~' are live conditions. A '!'
        // after the '~' flips the required value, e.g. "~!inbattle" outside battle gives false ==
        // false, so 1.
        if (lowerS.Length > 2)
        {
            var fact = lowerS[0];
            if (fact.Equals('~'))
            {
                var afterFactSplit = lowerS.Substring(1);
                var requiredValue = true;
                var opt = lowerS[1];
                if (opt.Equals('!'))
                {
                    requiredValue = false;
                    afterFactSplit = lowerS.Substring(2);
                }

                bool basicTest = true;
                // NOTE: Any fact methods should lower afterFactSplit
                bool basicResult = false;
                // Unknown names fall through to -1, so HasFact treats the string as an ordinary
                // fact; knowledgeavailable returns Available() directly without comparing it to
                // requiredValue.
                switch (afterFactSplit)
                {
                    case "knowledgeavailable":
                        basicResult = KnowledgeMenu.Available();
                        break;
                    case "inbattle":
                        basicResult = fgm.InBattle() == requiredValue;
                        break;
                    case "canreplay":
                        // True only in battle, with replays allowed, and with a NetGamesClient
                        // instance that is not in test mode.
                        basicResult = (fgm.InBattle() && fgm.ALLOW_REPLAYS &&
                                      NetGamesClient.inst != null &&
                                      !NetGamesClient.InTestMode()) == requiredValue;
                        break;
                    default:
                        basicTest = false;
                        break;
                }

                if (basicTest)
                {
                    if (basicResult)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }
        return -1;
    }

    public bool HasFact(string s)
    {
        // A live-condition result of 0 or 1 decides the answer before any stored fact is checked.
        var brs = EvaluateFactAsState(s);
        if (brs >= 0)
        {
            return brs == 1;
        }
        //NOTE: NetGamesTest will not save any facts in PVP
        if (s.Contains("Helped") && NetGamesClient.inst != null)
        {
            // Any string containing "Helped" counts as true while a NetGamesClient instance
            // exists.
            return true;
        }
        // Prefixes are matched case-sensitively on s as given, and each needs an argument after a
        // '~', e.g. "canafford~30" is true with 30 or more silver.
        string[] splitFact = s.Split('~');
        if (splitFact[0].Equals("partycontains"))
        {
            return saveCaravan.HasPartyMember(splitFact[1]);
        }
        if (splitFact[0].Equals("canafford"))
        {
            return saveCaravan.silver >= parseHelper.ParseInt(splitFact[1]);
        }
        if (splitFact[0].Equals("haskey"))
        {
            string keyTest = splitFact[1].ToLower();
            for (int a = 0; a < saveCaravan.keys.Length; a++)
            {
                // Key names are compared case-insensitively.
                if (saveCaravan.keys[a].name.ToLower() == keyTest)
                {
                    return true;
                }
            }
            return false;
        }

        if (splitFact[0].Equals("locationunlocked"))
        {
            // Goes through the static GetString, so it reads fgm.CurrentSave rather than this
            // instance; a location counts as unlocked when a non-empty "mapState_" entry exists.
            string loc = GetString(mapStatePrefix + splitFact[1]);
            if (loc == null || loc == string.Empty)
                return false;
            return true;
        }

        if (splitFact[0].Equals("pref") || splitFact[0].Equals("prefs"))
        {
            // e.g. "pref~RenderToTexture" is true when that int preference is 1.
            return PlayerPrefs.GetInt(splitFact[1],0) == 1;     
        }

        // Plain facts match only in lower case, the form AddFact stores.
        s = s.ToLower();
        return facts.Contains(s);
    }

    #endregion

    #region Logistical Functions
    void BasicNewGameSave()
    {
        man m = new man();
        m.currentCharacter = flamChar.Logan;
        m.level = 1;
        m.KickStart();
        lastLocName = string.Empty;
        saveCaravan.AddPartyMember(m);
        // Uses the same key form that GetLevelCallString("forestEdge") reads.
        variables.Add("mapState_forestEdge", "forestEdge");
    }

    public int percent = 25;
    public string lastLoc = "Forest Edge";
    public string lastLocName = "Forest Edge";

    /// <summary>
    /// Builds a fixed save with four level 5 party members, 40 silver, one key item and preset map
    /// states.
    /// </summary>
    public static gameSave Chapter2Preview()
    {
        gameSave debug = new gameSave();
        debug.forestState = new mapState();
        debug.forestState = ((GameObject)Resources.Load("worldmap/newGameValues")).GetComponent<newGameMap>().newGameMapState;
        debug.playerLocation = 0;
        debug.percent = 25;
        debug.lastLoc = "nochwood";
        debug.saveName = "Ch2Preview";
        man m = new man();
        m.currentCharacter = flamChar.Logan;
        m.level = 5;
        m.KickStart();

        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Arberine;
        m.level = 5;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Hommel;
        m.level = 5;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Deliah;
        m.level = 5;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("Vulnerary"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("Vulnerary"));
        debug.saveCaravan.CleanUpItems();
        debug.variables.Add("color", "red");
        debug.saveCaravan.silver = 40;
        debug.variables.Add("mapState_forestEdge", "noVisit");
        debug.variables.Add("mapState_abandonedTower", "noVisit");
        debug.variables.Add("mapState_crossing", "noVisit");
        debug.variables.Add("mapState_cottage", "noVisit");
        debug.variables.Add("mapState_nochwood", "nochwoodPeaceful");
        debug.variables.Add("mapState_boulder", "noVisit");
        debug.variables.Add("mapState_hilt", "noVisit");
        debug.variables.Add("nochwood", "afterReturn");
        debug.variables.Add("abbol_storm2", "full");
        debug.variables.Add("mapState_passageEntrance", "passageEntrancePeaceful");
        debug.variables.Add("overrideObjective", "passageEntrancePeaceful");


        var keyItem = new keyItem();
        keyItem.name = "Abbol Letter";
        keyItem.description = "Lord Waldalla's notice to all the lords of Abbol.";
        keyItem.longDescription = "Lord Waldalla's notice to all the lords of Abbol. Stamped with a fir tree, the symbol of Nochwood.";
        keyItem.spriteFilename = "abbolLetter";
        debug.saveCaravan.AddKey(keyItem);

        debug.toIntro = false;
        debug.variables.Add("sidechar_olin", "saved");

        return debug;
    }

    /// <summary>
    /// Like Chapter2Preview, but with six level 11 party members, more items, 150 silver, four
    /// totem facts, and 50 each of blood, shadow and light.
    /// </summary>
    public static gameSave CurrentDebugSave()
    {
        gameSave debug = new gameSave();
        debug.forestState = new mapState();
        debug.forestState = ((GameObject)Resources.Load("worldmap/newGameValues")).GetComponent<newGameMap>().newGameMapState;
        debug.playerLocation = 0;
        debug.percent = 25;
        debug.lastLoc = "meadow";
        debug.saveName = "Ch2Preview";
        man m = new man();
        m.currentCharacter = flamChar.Logan;
        m.level = 11;
        m.KickStart();

        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Arberine;
        m.level = 11;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Hommel;
        m.level = 11;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Deliah;
        m.level = 11;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Mott;
        m.level = 11;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        m = new man();
        m.currentCharacter = flamChar.Roland;
        m.level = 11;
        m.KickStart();
        debug.saveCaravan.AddPartyMember(m);

        debug.saveCaravan.silver = 150;
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("Vulnerary"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("Vulnerary"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("woodshield"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("cherrybomb"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("cherrybomb"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("cherrybomb"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("dancingshoes"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("cavalierboots"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("flaros"));
        debug.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("flaros"));

        debug.saveCaravan.CleanUpItems();
        debug.variables.Add("color", "red");
        debug.variables.Add("mapState_forestEdge", "noVisit");
        debug.variables.Add("mapState_abandonedTower", "noVisit");
        debug.variables.Add("mapState_crossing", "noVisit");
        debug.variables.Add("mapState_cottage", "noVisit");
        debug.variables.Add("mapState_nochwood", "nochwoodPeaceful");
        debug.variables.Add("mapState_boulder", "noVisit");
        debug.variables.Add("mapState_hilt", "noVisit");
        debug.variables.Add("nochwood", "afterReturn");
        debug.variables.Add("abbol_storm2", "no");
        debug.variables.Add("mapState_passageEntrance", "passageEntrancePeaceful");
        debug.variables.Add("mapState_underforest01", "noVisit");
        debug.variables.Add("mapState_underforest02", "noVisit");
        debug.variables.Add("mapState_meadow", "meadow");
        debug.variables.Add("sidechar_olin","saved");
        // AddFact lowercases these, so they are stored as, e.g., "totemunlocked_surge".
        debug.AddFact("totemUnlocked_surge");
        debug.AddFact("totemUnlocked_fortify");
        debug.AddFact("totemUnlocked_shade");
        debug.AddFact("totemUnlocked_twilight");

        debug.saveCaravan.blood = 50;
        debug.saveCaravan.shadow = 50;
        debug.saveCaravan.light = 50;
        debug.saveCaravan.AddKey("Totem of Mind", "Mysterious idol that allows communication via the Sigian language.", "tongueTotem");
        
        return debug;
    }
    #endregion

    /// <summary>
    /// Prefix shared by the level call string helpers and the locationunlocked fact test.
    /// </summary>
    static readonly string mapStatePrefix = "mapState_";

    public static string GetString(string key, string defaultValue = null)
    {
        var save = fgm.CurrentSave();
        // With no current save, every lookup returns defaultValue.
        if (save == null)
        {
            return defaultValue;
        }
        if (save.variables.Contains(key))
        {
            return save.variables.Get(key);
        }
        return defaultValue;
    }

    public static void SetString(string key, string value)
    {
        var save = fgm.CurrentSave();
        // Writes are dropped while no save is loaded.
        if (save == null) return;
        // Changing the value marks the save as having unsaved changes
        if (!save.variables.Contains(key) || 
            !save.variables.Get(key).Equals(value))
        {
            save.unsavedChanges = true;
        }
        save.variables.Add(key, value);
    }

    public static void SetLevelCallString(string levelName, string callString)
    {
        SetString(mapStatePrefix + levelName, callString);
    }
    public static string GetLevelCallString(string levelName, string defaultValue = null)
    {
        return GetString(mapStatePrefix + levelName, defaultValue);
    }

    public static string RelationshipKey(flamChar a, flamChar b)
    {
        // Names are lower-cased and ordered alphabetically, so both argument orders give the same
        // key, e.g. Logan with Arberine gives "arberine_x_logan" either way.
        string atolower = a.ToString().ToLower();
        string btolower = b.ToString().ToLower();

        if(atolower.CompareTo(btolower) < 0)
        {
            return atolower + "_x_" + btolower;
        }
        return btolower + "_x_" + atolower;
    }

    public static int RelationshipLevel(flamChar a, flamChar b)
    {
        string s = GetString(RelationshipKey(a, b) + "_level", "0");
        // int.Parse throws if the stored value is not an integer.
        int i = int.Parse(s);
        return i;
    }

    public static int RelationshipLastConvoLevel(flamChar a, flamChar b)
    {
        // The default of -10 means no conversation has been recorded yet.
        string s = GetString(RelationshipKey(a, b) + "_lastconvolevel", "-10");
        int i = int.Parse(s);
        return i;
    }

    public static void SetRelationshipLastConvoLevel(flamChar a, flamChar b, int level)
    {
        SetString(RelationshipKey(a, b) + "_lastconvolevel", level.ToString());
    }

    public static void IncrementRelationship(flamChar a, flamChar b)
    {
        string s = GetString(RelationshipKey(a, b) + "_level","0");
        int i = int.Parse(s);
        i += 1;

        // Every tenth level, e.g. going from 9 to 10, flags both characters as having a
        // conversation available; NewConversationAvailable reads these flags when b is None.
        if (i % 10 == 0)
        {
            SetString(a.ToString().ToLower() + "_convoAvailable", "true");
            SetString(b.ToString().ToLower() + "_convoAvailable", "true");
        }
        SetString(RelationshipKey(a, b) + "_level", i.ToString());
    }

    public static bool NewConversationAvailable(flamChar a, flamChar b = flamChar.None)
    {
        // With b None, only the per-character flag set by IncrementRelationship is checked.
        if (b == flamChar.None)
        {
            return GetString(a.ToString().ToLower() + "_convoAvailable", "false").Equals("true");
        }

        int lastLevel = RelationshipLastConvoLevel(a, b);
        int relationshipLevel = RelationshipLevel(a, b);

        // Levels are compared in tens with integer division, which truncates toward zero. The
        // default -10 gives -1 and level 10 gives 1, so the first conversation opens at level 10.
        // After 10 is recorded the next needs level 20, and none opens once the recorded level
        // reaches 60.
        lastLevel = lastLevel / 10;
        relationshipLevel = relationshipLevel / 10;

        if(lastLevel<relationshipLevel && lastLevel<6)
        {
            return true;
        }
        return false;
    }

    public static string GetRelationshipConversation(flamChar a, flamChar b, int index)
    {
        Debug.Log("index rel level " + index);
        // The asset must exist under conversations, named by the pair key, and hold more than
        // index segments separated by '#'; when no such asset exists, Resources.Load returns null.
        TextAsset t = Resources.Load<TextAsset>("conversations/" + RelationshipKey(a, b));
        string s = t.text;
        string[] splitString = s.Split('#');
        return splitString[index];
    }
}
