/*
 * Serializable condition on save data. A fact name longer than one character is checked against
 * the current save's facts; otherwise the string stored under key is compared with value. not
 * inverts either result, and CheckConditions combines an array with AND or, when onlyOneRequired
 * is set, OR.
 */
using UnityEngine;

[System.Serializable]
public class saveCondition
{
    public string key;
    public string value;
    public bool not;
    public string fact = string.Empty;

    public bool IsTrue()
    {
        if (fact.Length > 1)
            return fgm.CurrentSave().HasFact(fact) != not;

        // An empty key passes regardless of not.
        if (key == string.Empty) return true;
        return (gameSave.GetString(key, null) == value) != not;
    }

    public static bool CheckConditions(saveCondition[] conditions, bool onlyOneRequired = false)
    {
        foreach (saveCondition c in conditions)
        {
            if (onlyOneRequired)
            {
                if (c.IsTrue()) return true;
            } 
            else
            {
                if (!c.IsTrue()) return false;
            }
        }

        // With onlyOneRequired an empty array gives false; without it, an empty array gives true.
        if (onlyOneRequired) return false;

        return true;
    }

    public void Set()
    {
        if (fact.Length > 1)
        {
            fgm.CurrentSave().AddFact(fact);
        }

        // The key/value pair is written even when a fact was also added.
        gameSave.SetString(key, value);
    }
}
