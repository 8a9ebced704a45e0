/*
 * Animates a widening, thinning ring on the LineRenderer over fullTime seconds, then instantiates
 * toSpawn at this object's position.
 */
using UnityEngine;
using System.Collections;

public class PlaceDownCircle : MonoBehaviour
{
    public GameObject toSpawn;

    public float startingThickness = 4;
    public float startingRadius = 3;
    public float endRadius = 24;

    public float fullTime = 1.5f;
    public float timeToSpawn = 1;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Rtn());
    }

    IEnumerator Rtn() {
        LineRenderer lr = GetComponent<LineRenderer>();
        int points = 64;
        // One extra point repeats the first (angle 2π equals angle 0), so the ring closes.
        lr.positionCount = points + 1;
        float t = fullTime;
        float twopi = Mathf.PI * 2;
        Vector3[] vv = new Vector3[points+1];
        float r = startingRadius;
        for (int i =0; i <= points; i ++) {
            float f = ((float) i) / points * twopi;
            vv[i] = new Vector3(Mathf.Cos(f), Mathf.Sin(f));
        }
        float thick = startingThickness;
        // With the defaults (1.5 s, radius 3 to 24, thickness 4 to 0), halfway through t is 0.75,
        // the radius 13.5 and the width 2.
        while (t > 0) {
            Vector3[] v2 = new Vector3[points+1];
            for (int i = 0; i <= points; i ++) {
                v2[i] = vv[i] * r;
            }
            lr.SetPositions(v2);
            lr.SetWidth(thick, thick);

            // Yielding a value waits one frame.
            yield return 1;
            t -= Time.deltaTime;
            thick = startingThickness * (t / fullTime);
            r = startingRadius + (endRadius - startingRadius) * ((fullTime - t) / fullTime);
        }
        lr.SetWidth(0,0);

        if (toSpawn != null) {
            GameObject g = Instantiate(toSpawn);
            g.transform.position = transform.position;
        }
    }
}
