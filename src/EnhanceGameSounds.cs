/*
 * Lets one active instance swap sound names for enhanced ones. Replace returns the enhanced name
 * for the first exact, case-sensitive match, and otherwise returns the input unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnhanceGameSounds : MonoBehaviour {
    public static EnhanceGameSounds inst;

    public List<Replacement> allReplacements = new List<Replacement>();

    private void Awake() {

        inst = this;
    }

    public static bool Active() {
        // False both before any Awake and while the component or its object is disabled, so
        // Replace then passes names through.
        return inst != null && inst.isActiveAndEnabled;
    }

    public static string Replace(string s) {
        if (!Active()) {
            return s;
        }

        for (int i =0; i < inst.allReplacements.Count; i++) {
            if (inst.allReplacements[i].regular.Equals(s)) {
                return inst.allReplacements[i].enhanced;

            }
        }

        return s;
    }


    [System.Serializable]
    public class Replacement {
        public string regular;
        public string enhanced;
    }
}
