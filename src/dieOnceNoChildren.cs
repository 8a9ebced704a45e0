using UnityEngine;

/// <summary>
/// Removes the object once all its children are gone.
/// </summary>
public class dieOnceNoChildren : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if(transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }
}
