/*
 * Sends this sprite's world-space bounds to manager.SetTopLowNoBull as top-right and bottom-left
 * on every enable.
 */
using UnityEngine;

public class setBoundsToTexture : MonoBehaviour
{
    Vector2 botLeft;
    Vector2 topRight;

    void OnEnable()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        botLeft = sr.bounds.min;
        topRight = sr.bounds.max;

        manager.SetTopLowNoBull(topRight,botLeft);
    }
    /// <summary>
    /// Repeats the call at Start using the corners cached in OnEnable.
    /// </summary>
    void Start()
    {
        manager.SetTopLowNoBull(topRight, botLeft);
    }
}
