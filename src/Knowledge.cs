/// <summary>
/// Records each learned topic as a lowercase "Know_" key in two places: a fact on the current save
/// and a PlayerPrefs flag of 1 or 0. Learn and Unlearn write both copies together and flush the
/// prefs. KnowCurrent reads the prefs copy while TitleMenu.inst exists and the save copy otherwise.
/// </summary>
public class Knowledge {

    public static bool KnowInSave(string thing) {
        return fgm.CurrentSave().HasFact("Know_" + thing.ToLower());
    }

    public static bool KnowInPrefs(string thing) {
        return UnityEngine.PlayerPrefs.GetInt("Know_" + thing.ToLower(), 0) == 1;
    }

    public static void Learn(string thing) {
        fgm.CurrentSave().AddFact("Know_" + thing.ToLower());
        UnityEngine.PlayerPrefs.SetInt("Know_" + thing.ToLower(), 1);
        UnityEngine.PlayerPrefs.Save();
    }

    public static void Unlearn(string thing) {
        fgm.CurrentSave().RemoveFact("Know_" + thing.ToLower());
        UnityEngine.PlayerPrefs.SetInt("Know_" + thing.ToLower(), 0);
        UnityEngine.PlayerPrefs.Save();
    }

    public static bool KnowCurrent(string thing) {
        if (TitleMenu.inst != null) {
            return KnowInPrefs(thing);
        }
        return KnowInSave(thing);
    }
}
