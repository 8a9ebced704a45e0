/*
 * Shows the open sprite while any collider on unitMask overlaps the rectangle spanned by pointA
 * and pointB relative to the object, and the closed sprite otherwise.
 */
using UnityEngine;

public class door : MonoBehaviour
{
    public Vector2 pointA;
    public Vector2 pointB;
    public Sprite open;
    public Sprite close;
    public SpriteRenderer sr;
    public LayerMask unitMask;

    // Update is called once per frame
    void Update()
    {
        // The offsets are added to the world position, so the object's rotation and scale do not
        // change the area.
        if (Physics2D.OverlapArea((Vector2)transform.position + pointA, (Vector2)transform.position + pointB, unitMask) != null)
        {
            sr.sprite = open;
        }
        else
        {
            sr.sprite = close;
        }
    }
}
