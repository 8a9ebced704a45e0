/*
 * Keeps this object at its starting local offset from its parent each late update, snapped through
 * tools.FloorVector with its z kept.
 */
using UnityEngine;

public class childCamSnapper : MonoBehaviour
{
    public Vector2 truePos;

    void Start()
    {
        truePos = transform.localPosition;
    }

    void LateUpdate()
    {
        transform.position = tools.FloorVector((Vector2)transform.parent.position + truePos, transform.position.z);
    }
}
