/*
 * Builds a closed EdgeCollider2D outline from the LineRenderer's points and grows the line's width
 * from zero to its authored width over one second.
 */
using UnityEngine;

public class LineCollider : MonoBehaviour {
    LineRenderer lr;
    float grow;
    float w;
    EdgeCollider2D col;

    void Awake () {
        lr = GetComponent<LineRenderer>();
        w = lr.widthMultiplier;
        col = GetComponent<EdgeCollider2D>();
        Vector2[] points = new Vector2[lr.positionCount + 1];
        for (int i = 0; i < lr.positionCount; i++)
        {
            points[i] = lr.GetPosition(i);
        }
        // The first point is appended again at the end so the edge collider closes the loop back
        // to the start.
        points[lr.positionCount] = lr.GetPosition(0);
        col.points = points;
    }

    void Update () {
        grow += Time.deltaTime * 1;
        if (grow > 1) { grow = 1; }
        // grow rises by 1 per second and is capped at 1, so the width goes from 0 to w; halfway
        // through the first second it is 0.5 × w.
        lr.widthMultiplier = grow * w;
    }
}
