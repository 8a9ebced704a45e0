/*
 * Each time it is enabled or refreshed, shows the children whose name, or any ';'-separated
 * segment of it, equals a string read from the game save, and hides the rest. Several children can
 * match at once.
 */
using UnityEngine;

public class objectSwitcher : MonoBehaviour
{
    public string stringToCheck;
    public string debugValue = string.Empty;

	void OnEnable () {
		Refresh();
	}

    public void Refresh()
    {

        string refString = gameSave.GetString(stringToCheck, null);
        // A debugValue longer than one character overrides the saved value for this refresh only,
        // because it is cleared right after.
        if (debugValue.Length > 1)
        {
            refString = debugValue;
        }
        debugValue = string.Empty;

        bool foundIt = false;

        foreach (Transform child in transform)
        {
            if (child.parent != transform) continue;
            if (child.gameObject.name.Equals(refString))
            {
                child.gameObject.SetActive(true);
                foundIt = true;
            }
            else
            {
                // For example, a child named "A;B" shows when the value is "A" or "B".
                string[] sss = child.gameObject.name.Split(';');
                bool found = false;
                foreach (string s in sss)
                {
                    if (s.Equals(refString))
                    {
                        child.gameObject.SetActive(true);
                        found = true;
                        foundIt = true;
                    }
                }
                if (!found) child.gameObject.SetActive(false);
            }
        }

        // When no child matched by full name or by a segment, the first child named "DEFAULT" or
        // carrying a "DEFAULT" segment is shown and the search stops.
        if (!foundIt)
        {
            foreach (Transform child in transform)
            {
                // When no saved value exists, refString is null and nothing matched above, so
                // every child is already hidden and only the chosen default is turned on here.
                if (child.gameObject.name == "DEFAULT")
                { 
                    child.gameObject.SetActive(true);
                    return;
                }
                string[] sss = child.gameObject.name.Split(';');
                foreach (string s in sss)
                {
                    if (s.Equals("DEFAULT"))
                    {
                        child.gameObject.SetActive(true);
                        return;
                    }
                }
            }
        }
    }
}
