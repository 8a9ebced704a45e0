/*
 * Holds an item's name, two colors, a buff bonus and a weight.
 */
using UnityEngine;

public class equipment : MonoBehaviour {
    public string name;
    public Color primaryColor;
    public Color secondaryColor;
    public buff bonus;
    public int weight;
}
