/*
 * Keeps the outline drawing settings in a static instance set on Awake; Active reports whether
 * that instance exists and is enabled.
 */
using UnityEngine;

public class OutlineUnitDrawers : MonoBehaviour {

    public static OutlineUnitDrawers inst;
    public bool onlyFourDirection;
    public Vector2[] directions;
    public Color color = Color.white;
    public Color badColor = Color.white;

    public static bool Active()
    {
        return inst != null && inst.isActiveAndEnabled;
    }

    void Awake()
    {
        inst = this;
    }
}
