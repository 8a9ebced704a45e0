/*
 * Holds a named set of integer stat and weapon bonuses plus a display color, with no behavior of
 * its own.
 */
using UnityEngine;

public class buff : MonoBehaviour
{
    public new string name;
    public int vitBoon;
    public int resBoon;
    public int spdBoon;
    public int wgtBoon;
    public int strBoon;

    public int swordBoon;
    public int axeBoon;
    public int spearBoon;
    public int hammerBoon;

    public Color boonColor;
}
