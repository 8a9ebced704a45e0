/*
 * Marks a collider area with a height and registers every zone in a shared static list. The first
 * Awake, or any Awake after the registered instance is gone or disabled, starts a fresh list, so
 * zones left from an earlier scene are dropped. Subclasses can vary the height and stamina cost
 * per point; the base gives a flat height and a multiplier of 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeightZone : MonoBehaviour
{
    public float height;
    public float thickness = 500;
    public bool visibleAtHeight = true;
    public bool fallBehindWorld;

    protected Collider2D col;

    static List<HeightZone> allZones;
    static HeightZone inst;

    public Collider2D Col()
    {
        return col;
    }

    public static List<HeightZone> AllZones()
    {
        return allZones;
    }

    private void Awake()
    {
        // A zone becomes the new anchor instance when there is no list yet, or when the previous
        // anchor was destroyed or disabled. In that case the old list is discarded.
        if (allZones == null || inst == null || !inst.isActiveAndEnabled)
        {
            inst = this;
            allZones = new List<HeightZone>();
        }

        col = GetComponent<Collider2D>();

        allZones.Add(this);
    }

    public virtual float HeightAtPoint(Vector2 point)
    {
        return height;
    }

    public virtual float StaminaCostMultiplier(Vector2 position, Vector2 direction)
    {
        return 1;
    }

    public bool Deadly()
    {
        // Without a map info instance, -120 is the fallback limit; note it uses strict less-than,
        // while the map's limit is inclusive.
        if (mapInfo.inst == null)
        {
            return height < -120;
        }
        return height <= mapInfo.DeathHeight();
    }

    public static int NumZones()
    {
        // Returns 0 before any zone has woken, since the list is still null then.
        if (allZones == null)
        {
            return 0;
        }
        return allZones.Count;
    }
}
