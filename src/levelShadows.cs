/*
 * Scene-wide holder for the shadow colour and shadow sprites, reached through inst.
 */
using UnityEngine;

public class levelShadows : MonoBehaviour {
    public static levelShadows inst;

    public Color shadowColor;

    public Sprite manShadow;
    public Sprite sheepShadow;

    void Awake()
    {
        // Each Awake overwrites inst, so the last instance to wake is the one used.
        inst = this;
    }
}
