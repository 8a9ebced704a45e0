/*
 * Draws a wavy line with a LineRenderer. Awake fixes it at 32 points. Set spreads those points
 * from b toward a and pushes each one sideways by a sine of its distance from b, scaled by
 * looseness.
 */
using UnityEngine;

public class TensionLine : MonoBehaviour
{
    private float maxAmplitude = 2;
    private float period = 24;
    LineRenderer lr;

    private void Awake() {
        lr = GetComponent<LineRenderer>();
        lr.positionCount = 32;
    }

    public void Set(Vector2 a, Vector2 b, float looseness = 1f) {
        float amp = 0;
        // The segment's direction turned 90 degrees about z gives the sideways axis. If a equals
        // b, the normalised direction is zero and every point sits at b.
        Vector2 perp = (Quaternion.Euler(0,0,90) * (a - b).normalized);
        perp = perp.normalized;
        for (int i = 0; i < lr.positionCount; i ++) {
            float progress = (float)i / lr.positionCount;
            Vector2 regPos = b + (a - b) * progress;

            float dist = (regPos - b).magnitude;
            // One full wave every 24 units: a point 6 units from b gets phase 0.25 and sine 1.
            float phase = dist / period;

            float sinInput = Mathf.Sin(phase * 3.14159f * 2f);

            float offsetMagnifier = 1f;
            
            // Both ends taper: progress 0.1 gives a magnifier of 0.1 / 0.2 = 0.5, so the wave
            // fades into the endpoints.
            if (progress < 0.2f) offsetMagnifier = progress / 0.2f;
            else if (progress > 0.8f) offsetMagnifier = (1f - progress) / 0.2f;

            Vector2 pos = regPos + perp * maxAmplitude * looseness * sinInput * offsetMagnifier;
            lr.SetPosition(i, pos);
        }
    }
}
