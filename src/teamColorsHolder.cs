/*
 * Stores one color per team index in a serialized component array.
 */
using UnityEngine;

public class teamColorsHolder : MonoBehaviour
{

    public Color[] teamColors;
    
}
