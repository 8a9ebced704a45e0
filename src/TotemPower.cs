/*
 * Holds a totem power's tunable settings (name, description, pre-effect and its time, three costs,
 * radius, uses per battle) and loads powers by name from resources.
 */
using UnityEngine;

public class TotemPower : MonoBehaviour {

    public string powerName;
    [TextArea(3,10)]
    public string description;
    public GameObject preEffect;
    public float preTime;
    public int redCost;
    public int goldCost;
    public int blueCost;
    public float radius = 24f;
    public int usesPerBattle = 1;

    void Start() {

    }

    public static TotemPower GetTotemPower(string name) {
        // The name is lowercased, so "Surge" loads "Totem Powers/surge"; a missing prefab returns
        // null rather than a component.
        GameObject g = Resources.Load<GameObject>("Totem Powers/" + name.ToLower());
        if (g == null) return null;
        else return g.GetComponent<TotemPower>();
    }
}
