/*
 * Activates its object on wake only when the saved difficulty equals the configured value, or lies
 * above or below it with the matching flag set.
 */
using UnityEngine;

public class OnlyOnDifficulty : MonoBehaviour
{
    public int difficulty;
    public bool allAbove;
    public bool allBelow;

    void Awake()
    {
        bool ok = false;
        int savedDifficulty = (int)fgm.CurrentSave().difficulty;

        if (savedDifficulty == difficulty ||
            (savedDifficulty > difficulty && allAbove) ||
            (savedDifficulty < difficulty && allBelow))
        {
            ok = true;
        }

        gameObject.SetActive(ok);
    }

}
