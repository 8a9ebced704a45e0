/*
 * Sets z from y once at Start: with origin 0, scale 0.01 and elevation 1, y 100 gives 1 - 10 = -9.
 */
using UnityEngine;

[ExecuteInEditMode]
public class zBasedY : MonoBehaviour
{
    public float origin;
    public float elevation;
    Vector2 prevPos;

    public float scale = 0.01f;
    void Start()
    {
        transform.position = new Vector3(
            transform.position.x,
            transform.position.y,
            (origin + transform.position.y) * scale - (elevation*10)
        );
    }
}
