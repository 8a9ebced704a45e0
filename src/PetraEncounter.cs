/*
 * Watches the unit last spawned by petra while it is alive. Each frame it keeps that unit crouched
 * and not bleeding. Once its health climbs above 1 right after being exactly 1, it activates
 * enableThis and stops for good.
 */
using UnityEngine;

public class PetraEncounter : MonoBehaviour
{
    public newSpawner petra;
    public GameObject enableThis;

    private int prevhealth;

    private bool done = false;

    void Update()
    {
        if (done || petra == null || petra.LastSpawned() == null || petra.LastSpawned().dead) {
            return;
        }
        // prevhealth starts at 0, so the first frame cannot trigger; only a rise from exactly 1
        // counts.
        if (petra.LastSpawned().health > 1 && prevhealth == 1) {
            enableThis.SetActive(true);
            done = true;
        }
        petra.LastSpawned().drawer.crouched = true;
        petra.LastSpawned().SetBleed(false);
        prevhealth = petra.LastSpawned().health;
    }
}
