/*
 * Shows its renderer only when the stored "nextLevel" pref equals level, and writes 1 to that pref
 * when none exists.
 */
using UnityEngine;

public class nextLevelPointer : MonoBehaviour
{

    public int level;


    void Update()
    {

        int prefInt = PlayerPrefs.GetInt("nextLevel", -1);
        if (prefInt == -1)
        {
            PlayerPrefs.SetInt("nextLevel", 1);
            prefInt = 1;
        }

        GetComponent<Renderer>().enabled = prefInt == level;

    }
}
