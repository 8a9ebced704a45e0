/*
 * Reports, through a static check, whether the most recently awakened instance still exists and
 * its object is active in the hierarchy.
 */
using UnityEngine;

public class NoWeaponsAllowed : MonoBehaviour
{

    public static NoWeaponsAllowed inst;

    void Awake()
    {
        inst = this;
    }

    public static bool NoWeapons()
    {
        if (inst != null && inst.gameObject != null && inst.gameObject.activeInHierarchy)
        {
            return true;
        }
        return false;
    }
}
