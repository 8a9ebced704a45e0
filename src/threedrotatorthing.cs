/*
 * Wobbles the object's local y and z rotation by up to 20 degrees around the angles captured in
 * Awake. The sine timers start at random phases and run at slightly different rates, so the axes
 * drift apart. The x rotation is forced to 0.
 */
using UnityEngine;

public class threedrotatorthing : MonoBehaviour
{
    float baseY;
    float baseZ;
    float yTimer;
    float zTimer;
    private void Awake() {
        baseY = transform.localEulerAngles.y;
        baseZ = transform.localEulerAngles.z;
        zTimer = Random.Range(0,25f);
        yTimer = Random.Range(0,25f);
    }
    // Update is called once per frame
    void Update()
    {
        yTimer += Time.deltaTime * 1.22f;
        zTimer += Time.deltaTime * 1.30f;
        transform.localEulerAngles = new Vector3(0, baseY + Mathf.Sin(yTimer) * 20f, baseZ + Mathf.Sin(zTimer) * 20f);
    }
}
