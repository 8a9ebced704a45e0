/*
 * Draws an animated dotted line along a polyline. Start creates numDots copies of dotObject,
 * parked at x -10000. Each frame, every dot is placed at an evenly spaced distance along points,
 * shifted by a phase tt that cycles through one dot spacing at speed cycles per second. SetPoints
 * replaces the path, and SetColor recolours dots that already exist.
 */
using UnityEngine;

public class dottedLine : MonoBehaviour
{
    public GameObject dotObject;
    public int numDots = 50;
    public float dotScale = 1f;
    GameObject[] dots;
    public Vector2[] points;
    public float speed = 3f;
    public Color color = Color.white;
    float tt;

    /// <summary>
    /// Parking position for dots that should not be seen.
    /// </summary>
    Vector2 def = new Vector2(-10000f, 0f);

    /// <summary>
    /// -1 marks the path length as not yet known; SetPoints resets it to this.
    /// </summary>
    float totalDist = -1f;

    // Use this for initialization
    void Start()
    {

        dots = new GameObject[numDots];

        for (int i = 0; i < numDots; i++)
        {
            dots[i] = Instantiate(dotObject);
            dots[i].transform.position = def;
            dots[i].transform.parent = transform;
            dots[i].transform.localScale = new Vector3(dotScale, dotScale, dotScale);
            dots[i].GetComponent<SpriteRenderer>().color = color;
        }
    }

    // Update is called once per frame
    void Update()
    {
        DoUpdate();
    }

    float TotalDistance()
    {
        // A stored length is returned as is; otherwise the length is summed again on every call.
        if (totalDist != -1f)
        {
            return totalDist;
        }

        if (points.Length < 2)
        {
            return 0f;
        }

        float total = 0f;

        for (int i = 0; i < points.Length - 1; i++)
        {
            // Sum of segment lengths: points (0,0), (3,4), (3,10) give 5 + 6 = 11.
            total += Vector2.Distance(points[i], points[i + 1]);
        }

        return total;
    }

    float DistBetweenDots()
    {
        // Spreads the length over numDots, so the last dot starts one spacing short of the end: 11
        // over 50 dots gives a spacing of 0.22.
        return TotalDistance() / (float)numDots;
    }

    Vector2 GetDotPos(int index, float t)
    {
        // Distance along the path is the index times the spacing plus the phase fraction of one
        // spacing. With spacing 0.22, index 3 and t 0.5, that is 0.77.
        float d = DistBetweenDots() * t + DistBetweenDots() * index;
        Vector2 cur = points[0];
        int i = 0;
        // Subtracts whole segments until the remainder falls inside one, then moves that far along
        // it; a distance past the last point stops at the final point.
        while (d > 0f)
        {
            if (i < points.Length - 1)
            {
                if (Vector2.Distance(cur, points[i + 1]) < d)
                {
                    d -= Vector2.Distance(cur, points[i + 1]);
                    cur = points[i + 1];
                    i++;
                }
                else
                {
                    cur = Vector2.MoveTowards(cur, points[i + 1], d);
                    d = 0f;
                }
            }
            else
            {
                d = 0f;
            }
        }

        return cur;
    }

    void DoUpdate()
    {
        // With fewer than two points the dots stay where they are, and tt does not advance.
        if (points.Length < 2)
        {
            return;
        }

        tt += Time.deltaTime * speed;

        // When tt wraps, each dot lands where the next one was, so the motion looks continuous.
        if (tt >= 1f)
        {
            tt -= 1f;
        }

        for (int i = 0; i < dots.Length; i++)
        {
            // Each position goes through tools.RoundVector together with this object's z.
            dots[i].transform.position = tools.RoundVector(GetDotPos(i, tt), transform.position.z);
        }
    }

    void EraseDots()
    {
        for (int i = 0; i < numDots; i++)
        {
            dots[i].transform.position = def;
        }
    }

    public void SetPoints(Vector2[] p)
    {
        points = p;
        // Clears the stored length so the new path is measured.
        totalDist = -1f;
    }

    public void SetColor(Color c)
    {
        // Before Start has created the dots there is nothing to recolour, and the colour field is
        // not updated, so the dots still use color when created.
        if (dots == null)
        {
            return;
        }

        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].GetComponent<SpriteRenderer>().color = c;
        }
    }
}
