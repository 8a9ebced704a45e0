/*
 * Sets the attached WindZone's main strength every frame from three chained sine phases, each
 * speeding or slowing the next, so gusts vary irregularly.
 */
using UnityEngine;

public class Breeze : MonoBehaviour
{
    public float baseSpeed;
    public float dt0 = 1;
    public float dt1 = 1;
    public float dt2 = 1;
    public float amp = 1;

    private WindZone wz;
    private float t0;
    private float t1;
    private float t2;

    private void Awake()
    {
        wz = GetComponent<WindZone>();
    }

    // Update is called once per frame
    void Update()
    {
        t0 += (unit.dt() * dt0);
        t1 += (unit.dt() * dt1) * Mathf.Sin(t0);
        t2 += (unit.dt() * dt2) * Mathf.Sin(t1);

        // The result stays between baseSpeed and baseSpeed + 2·amp, because 1 + sin ranges from 0
        // to 2.
        wz.windMain = baseSpeed + ((1 + Mathf.Sin(t2)) * amp);
    }
}
