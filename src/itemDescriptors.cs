/*
 * Looks up an item's description by its name, ignoring case, in a descriptor array on the prefab
 * loaded from Resources at "items/descriptors". GetDescription loads that prefab on every call.
 */
using UnityEngine;

public class itemDescriptors : MonoBehaviour
{
    [System.Serializable]
    public class descriptor
    {
        public string name;
        public string description;
    }

    public descriptor[] descriptions;

    public static string GetDescription(string name)
    {
        itemDescriptors d = Resources.Load<GameObject>("items/descriptors").GetComponent<itemDescriptors>();
        return d.FindDescription(name);
    }
    public string FindDescription(string name)
    {
        for (int i = 0; i < descriptions.Length; i++)
        {
            // The first match in array order wins, and later duplicates are never reached.
            if (descriptions[i].name.ToLower() == name.ToLower())
            {
                return descriptions[i].description;
            }
        }
        return string.Empty;
    }
}
