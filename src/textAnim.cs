/*
 * Plays a list of strings as frames on this object's TextMesh, one frame per frameLengthMs
 * milliseconds of unit.dt() time. Start checks the settings and shows the first frame, or blank
 * text during a delay. Update advances frames, looping or ending; at the end it destroys the
 * object when autoKill is set, otherwise it clears the text when disappear is set. PlayOver
 * restarts from the first frame.
 */
using UnityEngine;

public class textAnim : MonoBehaviour
{
    public string [] frames;
    public float frameLengthMs = 15f;
    public bool autoKill = true;
    public bool startOnRandomFrame;
    public bool animating = true;
    public bool visible = true;
    public bool disappear = true;
    public float delaySeconds;
    public bool loop;
    public bool useNonUnitTimescale;
    
    float timer;
    public int currentFrame;

    Vector2 truePos;
    void Start()
    {
        currentFrame = 0;
        if (frames.Length == 0) animating = false;
        if (startOnRandomFrame) currentFrame = Mathf.FloorToInt(UnityEngine.Random.value * frames.Length);
        // With a zero or negative frame length, the catch-up loop in Update could never bring the
        // timer back above zero, so the object is removed instead.
        if (frameLengthMs <= 0f) {
            Debug.Log("FRAME LENGTH 0 OR LESS, NEVER DO THIS");
            animating = false;
            Destroy(gameObject);
            return;
        }
        truePos = transform.localPosition;
        GetComponent<TextMesh>().text = frames.Length > 0 ? frames[0] : string.Empty;
        timer = frameLengthMs / 1000f;
        if (delaySeconds > 0f) {
            // Setting -1 makes the first advance after the delay land on frame 0.
            currentFrame = -1;
            timer = delaySeconds;
            GetComponent<TextMesh>().text = string.Empty;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animating) {
            if (useNonUnitTimescale) timer -= unit.dt();
            else timer -= unit.dt();
            // A long frame can pass several frames. With 15 ms frames and a 40 ms step, the timer
            // goes 0.015 → -0.025 → -0.010 → 0.005, advancing twice.
            while (timer < 0) {
                timer += frameLengthMs / 1000f;
                currentFrame ++;
                if (currentFrame >= frames.Length) {
                    if (loop) {
                        currentFrame = 0;
                    } else {
                        animating = false;
                        if (autoKill) {
                            // Every textAnim in this hierarchy, this one included, is moved under
                            // spriteRef's transform before the destroy, so nested text animations
                            // are not destroyed with it.
                            foreach (textAnim ta in GetComponentsInChildren<textAnim>()) {
                                ta.transform.parent = spriteRef.GetTransform();
                            }
                            Destroy(gameObject);
                        }
                    }
                }
                if (animating) GetComponent<TextMesh>().text = frames[currentFrame];
            }
        } else {
            if (currentFrame >= frames.Length) {
                if (disappear) GetComponent<TextMesh>().text = null;
            }
        }
    }
    private void LateUpdate() {
    }
    
    public void PlayOver() {
        currentFrame = 0;
        // frames must be non-empty here.
        GetComponent<TextMesh>().text = frames[0];
        animating = true;
        timer = frameLengthMs / 1000f;
    }
}
