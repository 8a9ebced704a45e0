/*
 * Eases the local position toward a target with Vector2.Lerp each frame. Begin sets the start and
 * end from the current local position and relativeStartPos; Awake calls it when onStart is true.
 * SetTarget and SetGlobalTarget restart easing toward a new end.
 */
using UnityEngine;

public class pixelLerp : MonoBehaviour
{
    public bool endHere = true; //if true, lerp to the current position, otherwise lerp from the current position

    public float lerpSpeed = 1;
    public bool onStart = true;
    public Vector2 relativeStartPos;

    public Vector2 truePos;
    private Vector2 end;

    private float z;

    private bool lerping;

    void Awake()
    {
        if (onStart) {
            Begin();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (lerping) {
            // Each frame covers lerpSpeed * deltaTime of the remaining gap, so the approach slows
            // and never quite arrives. At lerpSpeed 1 and 60 fps that is about 1/60 per frame, and
            // a factor of 1 or more snaps to the end.
            truePos = Vector2.Lerp(truePos, end, lerpSpeed * Time.deltaTime);
        }
        // Rewritten every frame from truePos and the z saved by Begin, overriding other changes to
        // localPosition.
        transform.localPosition = new Vector3(truePos.x, truePos.y, z);
    }

    public void Begin() {
        lerping = true;
        if (endHere) {
            truePos = ((Vector2) transform.localPosition) + relativeStartPos;
            end = (Vector2) transform.localPosition;
        } else {
            end = ((Vector2) transform.localPosition) + relativeStartPos;
            truePos = (Vector2) transform.localPosition;
        }
        z = transform.localPosition.z;
        transform.localPosition = new Vector3(truePos.x, truePos.y, z);
    }

    /// <summary>
    /// Relative to the current truePos, not to the previous end.
    /// </summary>
    public void SetTarget(Vector2 v) {
        end = truePos + v;
        lerping = true;
    }

    public void SetGlobalTarget(Vector2 v) {
        // v is used as is, in the same local space as truePos.
        end = v;
        lerping = true;
    }
}
