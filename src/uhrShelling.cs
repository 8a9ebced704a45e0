/*
 * Spawns shells at random intervals between minTime and maxTime seconds. Each shell lands around a
 * randomly chosen spot object, within that spot's matching radius, and a point is used only if a
 * 1-unit circle there overlaps nothing in obstMask.
 */
using System;
using UnityEngine;

public class uhrShelling : MonoBehaviour
{
    public GameObject shell;

    public float minTime = 2f;
    public float maxTime = 8f;

    public GameObject[] spots;
    public float[] radius;



    public LayerMask obstMask;


    float t = 0;

    void Start()
    {
        System.DateTime ldt = System.DateTime.Now;
        // Seeds Unity's global random generator from the current second and millisecond, giving a
        // seed from 0 to 59999. This also affects every other user of UnityEngine.Random.
        UnityEngine.Random.InitState(ldt.Millisecond + 1000 * System.DateTime.Now.Second);
        t = UnityEngine.Random.Range(minTime, maxTime);

    }

    // Update is called once per frame
    void Update()
    {
        t -= Time.deltaTime;
        if (t <= 0)
        {
            t = UnityEngine.Random.Range(minTime, maxTime);
            // spots and radius are indexed together, so radius needs at least as many entries as
            // spots.
            int index = UnityEngine.Random.Range(0, spots.Length);
            Vector2 v = spots[index].transform.position;
            v += UnityEngine.Random.insideUnitCircle * radius[index];

            int overlaps = 0;
            // At most 25 re-picks are tested when the point is blocked. After that this interval
            // spawns nothing, and the timer has already restarted.
            while (Physics2D.OverlapCircle(v, 1f, (int)obstMask) != null)
            {
                index = UnityEngine.Random.Range(0, spots.Length);
                v = spots[index].transform.position;
                v += UnityEngine.Random.insideUnitCircle * radius[index];

                overlaps++;
                if (overlaps > 25)
                {
                    return;
                }
            }



            GameObject g = Instantiate(shell);
            // The shell is offset along initialVelocity scaled by initialH / initialHV. Velocity
            // (0, 10) with initialH 40 and initialHV 20 places it at v + (0, 20).
            g.transform.position = v + g.GetComponent<uhrShell>().initialVelocity * (g.GetComponent<uhrShell>().initialH / g.GetComponent<uhrShell>().initialHV);
        }
    }
}
