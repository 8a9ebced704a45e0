/*
 * Keeps the camera inside manager's map bounds. Reset measures the offset from the camera to the
 * screen's top-right corner in world space. Adjust, called by other code, shifts the camera so
 * that this extent stays within bounds, or only the center when onlySampleCenter is set. It then
 * shrinks the extent on any side that still overflows. If the camera moved, camScript.truePos
 * receives the new local position.
 */
using UnityEngine;

public class camInBounds : MonoBehaviour {
    Vector2 bound;
    public bool onlySampleCenter = true;
    // Use this for initialization
    void Start () {
        Reset();
    }

    void Reset()
    {
        // Half-size of the view: the world point at the top-right screen corner minus the camera
        // position.
        bound = (Vector2)(GetComponent<Camera>().ScreenToWorldPoint(new Vector2(Screen.width, Screen.height))) - (Vector2)transform.position;
    }

    public void Adjust()
    {
        if (!enabled)
            return;
        Reset();
        // Center-only mode treats the view as a point, so only the camera position is clamped.
        if (onlySampleCenter)
        {
            bound = Vector2.zero;
        }
        // The two-argument Vector3 constructors below set z to 0, so the original depth is
        // restored at the end.
        float oldZ = transform.position.z;
        Vector2 topBound = manager.topBound;
        Vector2 lowBound = manager.lowBound;
        Vector2 topPoint = bound + (Vector2)transform.position;
        Vector2 lowPoint = ((Vector2)transform.position) - bound;

        bool changedPos = false;

        // Each axis is checked on the high side, then the low side, so the low clamp wins when the
        // view is wider than the bounds. With top.x 10, low.x 0, bound.x 8 and x 12, the camera
        // goes to 2 and then to 8.
        if (topPoint.x > topBound.x)
        {
            transform.position = new Vector3(topBound.x - bound.x, transform.position.y);
            changedPos = true;
        }
        if(topPoint.y > topBound.y)
        {
            transform.position = new Vector3(transform.position.x, topBound.y - bound.y);
            changedPos = true;
        }
        if(lowPoint.x < lowBound.x)
        {
            transform.position = new Vector3(lowBound.x + bound.x, transform.position.y);
            changedPos = true;
        }
        if(lowPoint.y < lowBound.y)
        {
            transform.position = new Vector3(transform.position.x, lowBound.y + bound.y);
            changedPos = true;
        }

        //if it didn't work, now unscrunch the bounds
        topPoint = bound + (Vector2)transform.position;
        lowPoint = ((Vector2)transform.position) - bound;

        if (topPoint.x > topBound.x)
        {
            bound.x = topBound.x - transform.position.x;
        }
        if (topPoint.y > topBound.y)
        {
            bound.y = topBound.y- transform.position.y;
        }
        if (lowPoint.x < lowBound.x)
        {
            bound.x = transform.position.x - lowBound.x;
        }
        if (lowPoint.y < lowBound.y)
        {
            bound.y = transform.position.y - lowBound.y;
        }

        transform.position = new Vector3(transform.position.x, transform.position.y, oldZ);
        if (GetComponent<camScript>() != null)
        {
            if (changedPos)
            {
                GetComponent<camScript>().truePos = transform.localPosition;
            }
        }
    }
}
