/*
 * Moves a particle by adding velocity and acceleration scaled by frame time, and draws it at a
 * rounded position whose depth is pushed back as it rises.
 */
using UnityEngine;

public class chimneyParticle : MonoBehaviour
{
    Vector2 truePos;
    public Vector2 initialSpeed;
    public Vector2 acceleration;

    Vector2 v;

    public float z = -100;

    // Use this for initialization
    void Start()
    {

        truePos = transform.position;
        v = initialSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        truePos = truePos + v * Time.deltaTime;

        v = v + acceleration * Time.deltaTime;
    }

    void LateUpdate()
    {
        // Depth is z plus 0.01 per unit of height, e.g. y 200 with the default z gives -98.
        transform.position = tools.RoundVector(truePos, z + truePos.y * 0.01f);
    }
}
