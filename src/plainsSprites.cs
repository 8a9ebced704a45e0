/*
 * Holds the fence and rock-wall sprite arrays for a plains map; plainsMaker reads it through
 * GetComponent.
 */
using UnityEngine;

public class plainsSprites : MonoBehaviour
{
    public Sprite[] fence;
    public Sprite[] rockWall;
}
