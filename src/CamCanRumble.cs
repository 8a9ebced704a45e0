/*
 * Shakes the object by a random offset each frame. The previous offset is removed first so that
 * the base position does not drift.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamCanRumble : MonoBehaviour {
    float rumbleMag;
    public bool snap;
    Vector3 rumbleVec;
    public float passiveRumble;

    void Update () {
        transform.position -= rumbleVec;
        rumbleVec = (Vector3)(Random.insideUnitCircle * rumbleMag);
        // passiveRumble acts as a floor on the magnitude, and it also restores a passive shake
        // after a timed rumble sets the magnitude to 0.
        if (rumbleMag < passiveRumble) {
            rumbleMag = passiveRumble;
        }
        if (snap) {
            rumbleVec = tools.RoundVector(rumbleVec, 0);
        }
        transform.position += rumbleVec;
    }

    public void doRumble(float mag, float length) {
        StartCoroutine(rumble(mag, length));
    }

    public IEnumerator rumble(float mag, float length) {
        rumbleMag = mag;
        // Magnitude fades linearly; mag 4 over one second is about 2 halfway through.
        for(float l = length, total = length; l > 0; l -= Time.deltaTime) {
            yield return 1;
            rumbleMag = mag * (l / total);
        }
        rumbleMag = 0;
    }
}
