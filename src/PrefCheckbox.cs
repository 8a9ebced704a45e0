/*
 * Shows a PlayerPrefs integer as an on/off checkbox sprite and flips it when the attached
 * menuButton reports ClickOff; zero means off and any other stored value means on.
 */
using UnityEngine;

public class PrefCheckbox : MonoBehaviour {

    public string pref;
    public SpriteRenderer box;
    public Sprite onSprite, offSprite;
    public bool defaultOn;

    int onVal;
    menuButton mb;

    public bool IsChecked() {
        return fgm.GetPref(pref);
    }

    void Start() {
        Refresh();
    }

    public void Refresh() {
        int defaultPref = 0;
        if (defaultOn) {
            defaultPref = 1;
        }
        // A value of -1 marks a key that was never written, so it is replaced by defaultOn as 1 or
        // 0 and saved right away.
        onVal = PlayerPrefs.GetInt(pref, -1);
        if (onVal == -1) {
            PlayerPrefs.SetInt(pref, defaultPref);
            onVal = defaultPref;
        }
        if (onVal == 0) {
            box.sprite = offSprite;
        } else {
            box.sprite = onSprite;
        }

        // Update reads mb, so Refresh must have run first; Start does that.
        mb = GetComponent<menuButton>();
    }

    void Update() {
        if (mb.ClickOff()) {
            GetComponent<Shaker>().mag = 2.5f;
            if (onVal == 0) {
                onVal = 1;
                PlayerPrefs.SetInt(pref, onVal);
            } else {
                onVal = 0;
                PlayerPrefs.SetInt(pref, onVal);
            }
            if (onVal == 0) {
                box.sprite = offSprite;
            } else {
                box.sprite = onSprite;
            }
        }
    }

    /// <summary>
    /// GetInt returns 0 for a missing key, so an unset pref reads as false.
    /// </summary>
    public static bool IsTrue(string s) {
        return PlayerPrefs.GetInt(s) == 1;
    }
}
