/*
 * Steps the object's local scale through the scales array at a fixed frame time, either looping or
 * stopping at the end.
 */
using UnityEngine;

public class scaleAnim : MonoBehaviour
{
    public Vector3[] scales;

    bool animating;

    float t;
    int current;

    public float frameTimeMS = 200f;

    public bool loop = true;

    void Start()
    {
        t = frameTimeMS / 1000f;
        animating = true;
        current = 0;
    }

    void Update()
    {
        if (!animating)
        {
            return;
        }
        t -= Time.deltaTime;
        // The while loop uses up the whole frame's time, so a long frame skips entries; with 200
        // ms frames, a 450 ms frame advances two.
        while (t <= 0f)
        {
            t += frameTimeMS / 1000f;
            current++;
            if(current >= scales.Length)
            {
                if (loop)
                {
                    current = 0;
                }
                else
                {
                    // Returning before the assignment leaves the last scale in place once the
                    // animation stops.
                    animating = false;
                    return;
                }
            }
        }

        transform.localScale = scales[current];
    }
}
