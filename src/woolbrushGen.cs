/*
 * On Awake, scatters copies of brush over a grid that runs from the object's rounded position
 * rightward to toPoint.x and downward to toPoint.y. Points with an obstacle collider within
 * detectRadius are skipped.
 */
using UnityEngine;

public class woolbrushGen : MonoBehaviour
{
    public GameObject brush;
    public float detectRadius = 24;
    public Vector2 displace = new Vector2(16, -16);
    public Vector2 toPoint = new Vector2(512, 512);
    public float randomness = 5;

    void Awake()
    {
        transform.position = tools.RoundVector(transform.position,0);
        Vector2 pos = transform.position;
        int i = 0;
        while (true)
        {
            i++;
            // The 10000 cap ends the walk even if displace never carries pos past toPoint.
            if (i > 10000)
            {
                return;
            }

            AttemptSpawnAt(pos + (Vector2)Random.insideUnitCircle * randomness);
            pos += new Vector2(displace.x, 0);
            // From x 0 with step 16 and toPoint.x 512, a row tries 33 points, 0 through 512,
            // before dropping by displace.y.
            if (pos.x > toPoint.x)
            {
                pos = new Vector2(transform.position.x, pos.y + displace.y);
            }
            if (pos.y < toPoint.y)
            {
                return;
            }
        }
    }

    void AttemptSpawnAt(Vector2 point)
    {
        Collider2D c = Physics2D.OverlapCircle(point, detectRadius, abilityPrefabs.inst.obstHitboxMask);
        if (c == null)
        {
            GameObject w = (GameObject)Instantiate(brush);
            w.transform.position = point;
            w.transform.parent = transform;
        }
    }
}
