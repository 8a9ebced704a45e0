/*
 * Steps the object's local position through a list of offsets from its starting position, one
 * frame every frameLengthMs milliseconds, after an optional delay. Update advances the timer and
 * computes the target position, and LateUpdate writes it, rounded to whole units when snap is set.
 * A non-looping run stops after its last frame. With autoKill it reparents the nested animations
 * and destroys the object. PlayOver restarts from the first frame.
 */
using UnityEngine;

public class displaceAnim : MonoBehaviour
{
    public Vector2[] frames;
    public bool startOnRandomFrame;
    public float delaySeconds;
    public bool snap = true;
    public Vector2 home;
    /// <summary>
    /// In milliseconds; the default 15 gives 0.015 seconds per frame.
    /// </summary>
    public float frameLengthMs = 15f;
    public bool loop;
    public bool autoKill = true;
    public bool animating = true;
    public bool useNonUnitTimescale;
    public bool visible = true;
    public bool disappear = true;

    float timer;
    public int currentFrame;
    Vector2 truePos;

    // Use this for initialization
    void Start()
    {
        home = transform.localPosition;
        currentFrame = 0;
        if (frames.Length == 0)
        {
            animating = false;
        }
        if (startOnRandomFrame)
        {
            // Scales Random.value to the frame count: 0.5 with 8 frames gives frame 4.
            currentFrame = Mathf.FloorToInt(Random.value * frames.Length);
        }

        // A non-positive frame length would keep the catch-up loop in Update from ever ending, so
        // the object is removed instead.
        if (frameLengthMs <= 0f)
        {
            Debug.Log("FRAME LENGTH 0 OR LESS, NEVER DO THIS");
            Destroy(gameObject);
            animating = false;
            return;
        }
        // The position starts at frame 0 even when a random start frame was picked, until the
        // first advance.
        truePos = home + frames[0];
        timer = frameLengthMs / 1000f;

        if (delaySeconds > 0f)
        {
            // With -1, the first advance after the delay lands on frame 0; a TextMesh on the
            // object has its text emptied for the delay.
            currentFrame = -1;
            timer = delaySeconds;
            if (GetComponent<TextMesh>() != null)
            {
                GetComponent<TextMesh>().text = string.Empty;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animating)
        {
            if (useNonUnitTimescale)
            {
                timer -= unit.dt();
            }
            else
            {
                timer -= unit.dt();
            }
            // A while rather than an if catches up when one frame covers several animation frames.
            // With 0.015 s frames and dt 0.04, the timer drops from 0.015 to -0.025, and the loop
            // advances twice, leaving 0.005.
            while (timer < 0f)
            {
                timer += frameLengthMs / 1000f;
                currentFrame++;

                if (currentFrame >= frames.Length)
                {
                    if (loop)
                    {
                        currentFrame = 0;
                    }
                    else
                    {
                        animating = false;
                        if (autoKill)
                        {
                            displaceAnim[] dd = GetComponentsInChildren<displaceAnim>();
                            foreach (displaceAnim d in dd)
                            {
                                // GetComponentsInChildren also returns this component, so this
                                // object is reparented under spriteRef's transform too before
                                // being destroyed.
                                d.transform.parent = spriteRef.GetTransform();
                            }
                            Destroy(gameObject);
                        }
                    }
                }
                // Once stopped, truePos keeps the last frame's position.
                if(animating)
                {
                    truePos = home + frames[currentFrame];
                }
            }
        }
        else
        {
            // After a non-looping run without autoKill, currentFrame is at or past frames.Length,
            // and with disappear the object moves to its parent's origin.
            if (currentFrame >= frames.Length)
            {
                if(disappear)
                {
                    truePos = Vector2.zero;
                }
            }
        }
    }

    /// <summary>
    /// Runs after Update so this frame's computed position is written; only x and y are replaced
    /// and z is kept.
    /// </summary>
    void LateUpdate()
    {
        if (snap)
        {
            // Rounding puts the object on whole units, so 3.6 becomes 4 and -1.2 becomes -1.
            transform.localPosition = new Vector3(Mathf.Round(truePos.x), Mathf.Round(truePos.y), transform.localPosition.z);
        }
        else
        {
            transform.localPosition = new Vector3(truePos.x, truePos.y, transform.localPosition.z);
        }
    }

    /// <summary>
    /// Restarts from frame 0 with a full frame time, skipping any start delay.
    /// </summary>
    public void PlayOver()
    {
        currentFrame = 0;
        truePos = home + frames[0];
        animating = true;
        timer = frameLengthMs / 1000f;
    }
}
