/*
 * Each zone adds itself and its Collider2D to a shared static list. Before adding, it removes
 * entries whose objects have been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DepthOffsetZone : MonoBehaviour
{
    public float offset;
    public static List<DepthOffsetZone> zones;
    public Collider2D col;

    void Awake()
    {
        col = GetComponent<Collider2D>();

        if (zones == null)
        {
            zones = new List<DepthOffsetZone>();
        }

        for (int i = 0; i < zones.Count; i++)
        {
            if (zones[i] == null)
            {
                zones.RemoveAt(i);
                // After RemoveAt, the next element shifts into slot i, so stepping back keeps it
                // from being skipped.
                i--;
            }
        }

        zones.Add(this);
    }
}
