/*
 * On Awake, writes key=value to the save and then adds each entry of factsToAdd to the current
 * save.
 */
using UnityEngine;

public class setSaveValue : MonoBehaviour {
	public string key;
	public string value;

	public string conditionKey;
	public string conditionValue;
    public bool not;

    public bool EDITOR_ONLY;
    public string[] factsToAdd;
	
	void Awake()
    {
        // Editor-only objects deactivate themselves and write nothing.
        if (EDITOR_ONLY)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // A conditionKey shorter than two characters means the value is written unconditionally;
        // otherwise the stored conditionKey value must equal conditionValue, inverted by not.
        if (conditionKey == null || conditionKey.Length < 2)
        {
        	gameSave.SetString(key,value);
        }
        else if ((gameSave.GetString(conditionKey,null) == conditionValue) != not)
        	gameSave.SetString(key,value);
        if (factsToAdd != null && factsToAdd.Length > 0)
        {
            foreach (string str in factsToAdd)
            {
                fgm.CurrentSave().AddFact(str);
            }

        }
	}
}
