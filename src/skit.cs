/*
 * Collects the optional cutscenes whose save conditions hold into a shared static list and hands
 * them out in order. Important skits register in Awake and the others in Start, so the important
 * ones in a scene come first. list must already be allocated, with room for them, before any
 * skit's Awake runs. SkitAvailable peeks at the next entry, and GetSkit returns it and advances
 * currentSkit. Play and Miss write a status under "skit_" plus the name, and Available rejects
 * either status later.
 */
using UnityEngine;

public class skit : MonoBehaviour
{
    string skitName = string.Empty;
    
    public saveCondition[] conditions;
    public mapLocation[] requiredUnlocks;
    public mapLocation[] mustNotBeUnlocked;
    public flamChar[] requiredCharacters;
    public string[] requiredFacts;
    public bool important;

    public static skit[] list;
    public static int numSkitsAvailable;
    public static int currentSkit;

    /// <summary>
    /// Turns off the reader's automatic runs, so the cutscene plays only through Play.
    /// </summary>
    void Awake()
    {
        GetComponent<cutsceneActionReader>().runOnStart = false;
        GetComponent<cutsceneActionReader>().runAfterPreparation = false;

        // The GameObject name becomes the skit's key in the save data.
        skitName = gameObject.name;
        if (Available() && important)
        {
            list[numSkitsAvailable] = this;
            numSkitsAvailable++;
        }
    }

    public string SkitName()
    {
        return skitName;
    }

    public static skit SkitAvailable()
    {
        if (currentSkit < numSkitsAvailable)
            return list[currentSkit];
        return null;
    }

    /// <summary>
    /// With two skits available and currentSkit at 0, the first call returns list[0] and leaves
    /// currentSkit at 1, and the third call returns null.
    /// </summary>
    public static skit GetSkit()
    {
        if (currentSkit < numSkitsAvailable)
        {
            currentSkit++;
            return list[currentSkit - 1];
        }
        else
            return null;
    }

    void Start()
    {
        if (Available() && !important)
        {
            list[numSkitsAvailable] = this;
            numSkitsAvailable++;
        }
    }

    public void Play()
    {
        // Marks the skit as played before it starts running, so Available rejects it from then on.
        gameSave.SetString("skit_" + skitName, "played");
        StartCoroutine(GetComponent<cutsceneActionReader>().RunAll());
    }

    void Miss()
    {
        gameSave.SetString("skit_" + skitName, "missed");
    }

    bool Available()
    {
        // Every check must pass. requiredFacts may be null, which counts as no requirement.
        return !AlreadyPlayed() && !BarredUnlocks() && !Missed() && HasUnlocks() && HasCharacters() && saveCondition.CheckConditions(conditions,false) && HasFacts();
    }

    bool AlreadyPlayed()
    {
        string statusChanger = gameSave.GetString("skit_" + skitName, null);
        return (statusChanger == "played");
    }
    bool Missed()
    {
        string statusChanger = gameSave.GetString("skit_" + skitName, null);
        return (statusChanger == "missed");
    }

    bool HasUnlocks()
    {
        foreach (mapLocation ml in requiredUnlocks)
        {
            // A location counts as unlocked once the save holds any level-call string under its
            // GameObject name.
            if (gameSave.GetLevelCallString(ml.gameObject.name, null) == null)
                return false;
        }
        return true;
    }

    bool BarredUnlocks()
    {
        foreach (mapLocation ml in mustNotBeUnlocked)
        {
            if (gameSave.GetLevelCallString(ml.gameObject.name, null) != null)
                return true;
        }
        return false;
    }

    bool HasCharacters()
    {
        foreach(flamChar fc in requiredCharacters)
        {
            if (!fgm.CurrentSave().saveCaravan.HasPartyMember(fc))
                return false;
        }
        return true;
    }

    bool HasFacts()
    {
        if (requiredFacts == null)
            return true;
        foreach(string rf in requiredFacts)
        {
            if (!fgm.CurrentSave().HasFact(rf))
                return false;
        }
        return true;
    }
}
