using UnityEngine;

/// <summary>
/// A singleton icon that hides its own sprite while the mouse hovers over it. It also exposes that
/// hover state statically, returning false when there is no instance, no menuButton, or the object
/// is inactive.
/// </summary>
public class DisguisedIcon : MonoBehaviour {
    public static DisguisedIcon inst;
    SpriteRenderer sr;
    menuButton mouseover;
    public static bool MousedOver()
    {
        if (inst == null)
            return false;
        if (inst.mouseover == null || inst.gameObject.activeSelf == false || inst.gameObject.activeInHierarchy == false)
            return false;
        return inst.mouseover.MouseOver();
    }

    // Use this for initialization
    void Awake () {
        inst = this;
        mouseover = GetComponent<menuButton>();
        sr = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        if(gameObject.activeSelf)
            sr.enabled = !mouseover.MouseOver();
	}
}
