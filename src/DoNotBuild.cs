/*
 * Destroys its own object as soon as it wakes.
 */
using UnityEngine;

public class DoNotBuild : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }
}
