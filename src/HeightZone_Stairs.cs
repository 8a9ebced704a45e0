/*
 * A height zone whose height ramps linearly from lowerHeight at the collider's bottom edge to
 * height at its top edge. Its stamina cost also grows with how vertical the movement is.
 */
using UnityEngine;

public class HeightZone_Stairs : HeightZone
{
    public float lowerHeight;

    float maxY;
    float minY;

    public float staminaCostMultiplier = 2f;

    public override float HeightAtPoint(Vector2 point)
    {
        if (col == null)
        {
            // Fetches the collider lazily in case this runs before Awake has set it.
            col = GetComponent<Collider2D>();
        }

        maxY = col.bounds.max.y;
        minY = col.bounds.min.y;

        // Example: bounds y from 0 to 100, lowerHeight 0, height 10, point.y 45. That gives sfPos
        // 0.45 and a raw height of 4.5, which Ceil turns into 5. Points above or below the bounds
        // clamp to the top or bottom height.
        float sfPos = (point.y - minY) / (maxY - minY);

        sfPos = Mathf.Clamp(sfPos, 0, 1);

        float toRet = (lowerHeight + (sfPos * (height - lowerHeight)));

        toRet = Mathf.Ceil(toRet);

        // Clamping again keeps the ceiling result within the two heights.
        toRet = Mathf.Clamp(toRet, lowerHeight, height);

        return toRet;
    }

    public override float StaminaCostMultiplier(Vector2 position, Vector2 direction)
    {
        direction = direction.normalized;
        // Example with a multiplier of 2: straight up or down costs 2, sideways costs 1, and 45
        // degrees costs about 1.71. A zero direction normalizes to zero and costs 1.
        return 1 + ((staminaCostMultiplier - 1f) * Mathf.Abs(Vector2.Dot(direction, Vector2.up)));
    }
}
