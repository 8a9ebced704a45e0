/*
 * Glides the main camera to target with a speed profile that ramps up, holds, and brakes. Speed
 * rises by a per second up to speed, then switches to braking once the remaining distance fits
 * within the stopping distance. Start (when playOnStart is set) or Trigger snapshots the camera's
 * local position, depth and parent position. Update either moves its own truePos and writes the
 * camera's local position, or, when the camera has a camScript, moves that script's truePos
 * instead.
 */
using UnityEngine;

public class tempCameraMove : triggerable
{
    public bool playOnStart = true;
    private bool playing = false;
    public float speed = 32;
    public float a = 16;
    public Vector2 target;
    float currentSpeed;
    bool accelerating;
    float baseDist; float baseSpeed;
    public triggerable triggerOnEnd;

    public override void Trigger()
    {
        playing = true;
        accelerating = true;
        truePos = Camera.main.transform.localPosition;
        if (Camera.main.transform.parent != null) {
            prevParentPos = Camera.main.transform.parent.position;
        }
        z = Camera.main.transform.localPosition.z;
        Debug.Log("going");
    }

    /// <summary>
    /// truePos, z and prevParentPos are set here when playOnStart is true; a glide started by
    /// Trigger sets them in Trigger.
    /// </summary>
    private void Start() {
        if (playOnStart) {
            playing = true;
            accelerating = true;
            truePos = Camera.main.transform.localPosition;
            if (Camera.main.transform.parent != null) {
                prevParentPos = Camera.main.transform.parent.position;
            }
            z = Camera.main.transform.localPosition.z;
        }
    }

    Vector2 truePos;
    Vector2 prevParentPos;
    float z;

    void Update()
    {
        if (playing) {
            if (accelerating) {
                currentSpeed += Time.deltaTime * a;
                if (currentSpeed > speed) currentSpeed = speed;
            } else {
                currentSpeed -= Time.deltaTime * a;
                // Below 10 the speed is held at 10, since it would otherwise only approach zero
                // slowly; the glide stops once at the target, and triggerOnEnd fires only on this path.
                if (currentSpeed < 10f) currentSpeed = 10f;
                Vector2 pos = Camera.main.GetComponent<camScript>() == null ? truePos : Camera.main.GetComponent<camScript>().truePos;
                // Arrival is tested before this frame's move, so the end trigger fires on the
                // frame after the camera reaches target.
                if (pos == target) {
                    currentSpeed = 0f;
                    playing = false;
                    if (triggerOnEnd != null) {
                        triggerOnEnd.Trigger();
                    }
                }
            }
            if (Camera.main.GetComponent<camScript>() == null) {
                truePos = Vector2.MoveTowards(truePos, target, currentSpeed * Time.deltaTime);
                // Reaching the target while still accelerating ends the glide at once.
                if (truePos == target && accelerating) playing = false;
                // If the parent has moved since the snapshot, the glide is abandoned and the
                // camera is put at target.
                if (Camera.main.transform.parent != null && prevParentPos != (Vector2)Camera.main.transform.parent.position) {
                    truePos = target;
                    playing = false;
                }
                if (accelerating) {
                    Vector2 dd = truePos - target;
                    // v²/(2a) is the distance needed to stop from speed v at deceleration a. At
                    // speed 32 with a = 16, braking begins 32 units out.
                    if (dd.magnitude <= currentSpeed * currentSpeed / (2 * a)) {
                        accelerating = false;
                        baseSpeed = currentSpeed;
                        baseDist = (truePos - target).magnitude;
                    }
                }
                // truePos carries the position between frames; only the result of
                // tools.RoundVector, built with the saved z, reaches the transform.
                Camera.main.transform.localPosition = tools.RoundVector(truePos, z);
            } else {
                Camera.main.GetComponent<camScript>().truePos = Vector2.MoveTowards(Camera.main.GetComponent<camScript>().truePos, target, currentSpeed * Time.deltaTime);
                if (Camera.main.GetComponent<camScript>().truePos == target && accelerating) playing = false;
                // A camScript pan in progress cancels the glide.
                if (Camera.main.GetComponent<camScript>().panning) playing = false;
                if (accelerating) {
                    Vector2 dd = camScript.inst.truePos - target;
                    if (dd.magnitude <= currentSpeed * currentSpeed / (2 * a)) {
                        accelerating = false;
                        baseSpeed = currentSpeed;
                        baseDist = (camScript.inst.truePos - target).magnitude;
                    }
                }
            }
        }
    }

    private void Play() { playing = true; }
}
