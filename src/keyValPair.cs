/*
 * Serializable key/value pair that checks whether the current save's variable for key equals
 * value.
 */
using UnityEngine;

[System.Serializable]
public class keyValPair
{
    public string key;
    public string value;

    public bool IsInSave()
    {
        return fgm.CurrentSave().variables.Get(key) == value;
    }
}
