/*
 * On its first Update only, destroys the object if its position lies more than border outside the
 * manager's bounds rectangle.
 */
using UnityEngine;

public class destroyIfOutOfBounds : MonoBehaviour
{
    public float border;
    bool check = false;

    // Update is called once per frame
    void Update()
    {
        if(!check)
        {
            Vector2 pp = transform.position;
            if(pp.x > manager.topBound.x + border || pp.y > manager.topBound.y + border || pp.x < manager.lowBound.x - border || pp.y < manager.lowBound.y - border)
            {
                Destroy(gameObject);
            }
            // Set whether or not the object was destroyed, so the check never repeats.
            check = true;
        }
    }
}
