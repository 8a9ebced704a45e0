/*
 * Animates a talking mouth while the followed readOut is still printing, swapping to a random
 * different talk frame at a fixed interval and returning to the closed sprite once the text is
 * done.
 */
using UnityEngine;

public class charTalk : MonoBehaviour
{
    public bool active = true;

    public float frameTimeMS = 50;
    public readOut followThis;

    public Sprite noTalk;
    public Sprite[] talkFrames;

    private float timer = 0;
    private bool animating;

    private int currentFrame;

    // Update is called once per frame
    void Update()
    {
        // Reseeds the random generator every frame from the current millisecond.
        Random.InitState(System.DateTime.Now.Millisecond);

        if (!followThis.done)
        {

            // Starts the animation only once per talk; later frames are handled by the timer
            // below.
            if (!animating)
            {
                animating = true;

                currentFrame = Random.Range(0, talkFrames.Length);

                GetComponent<SpriteRenderer>().sprite = talkFrames[currentFrame];

                timer = frameTimeMS / 1000;
            }

        }

        if (animating)
        {
            timer -= Time.deltaTime;

            if (timer < 0)
            {
                // Stopping is checked only when a frame expires, so the mouth finishes its current
                // frame before closing.
                if (followThis.done)
                {
                    GetComponent<SpriteRenderer>().sprite = noTalk;
                    animating = false;
                    return;
                }

                timer = frameTimeMS / 1000;

                // The integer range excludes its upper bound, so this adds 1 to Length - 2 and
                // never repeats the frame; e.g. 4 frames at frame 3 plus 2 gives 5, which wraps to
                // 1.
                currentFrame += Random.Range(1, talkFrames.Length - 1);

                if (currentFrame >= talkFrames.Length)
                {
                    currentFrame -= talkFrames.Length;
                }

                GetComponent<SpriteRenderer>().sprite = talkFrames[currentFrame];

                Debug.Log(currentFrame);
            }
        }
    }
}
