/*
 * Sways the object along x around the position it had at Start, leaving y and z fixed.
 */
using UnityEngine;

public class SwayBackAndForth : MonoBehaviour
{
    private float t;
    public float initialTime;
    Vector3 v;
    public float amplitude = 3f;
    public float speed = .25f;
    void Start()
    {
        t = initialTime;
        v = transform.position;
    }

    void Update()
    {
        // With the default speed of .25, one full sine cycle takes 2π / .25 ≈ 25 seconds.
        t += Time.deltaTime * speed;
        Vector3 newPosition = v;
        newPosition.x = v.x + Mathf.Sin (t) * amplitude;
        transform.position = newPosition;
    }
}
