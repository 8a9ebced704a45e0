/*
 * Cycles a fog hazard through a list of frames, each lasting some number of turns, and fades its
 * particles, sprites and a blocking shroud in or out. Update counts one turn each time the
 * manager's state changes to 0. Once the current frame's numTurns is reached, it advances to the
 * next frame, wrapping to the first, activates that frame's optional object and copies its on
 * flag. LateUpdate reads only that flag. It plays or stops the particles, steps sprite alpha up or
 * down, and lerps the shroud toward its home or toward a spot 3000 units above it. Start must run
 * first to record the shroud's home position.
 */
using UnityEngine;

public class Hazard_Fog : MonoBehaviour
{
	public HazardFrame[] frames;

	bool on;
	int currentFrame;
    int currentTurn;

    public SpriteRenderer[] sprites;
    public ParticleSystem[] particles;

    public GameObject shroud;

    Vector3 shroudHome;
    Vector3 shroudHide;

    int prevState = -1;

    private void Start()
    {
        shroudHome = shroud.transform.position;
        // The shroud is hidden by moving it far upward rather than deactivating it, so LateUpdate
        // can slide it back into place.
        shroudHide = shroudHome + new Vector3(0, 3000, 0);
        shroud.transform.position = shroudHide;
        // The collider stays off until the fog first turns on in LateUpdate.
        shroud.GetComponent<Collider2D>().enabled = false;

        foreach (ParticleSystem p in particles)
        {
            p.Stop();
        }

        foreach(SpriteRenderer s in sprites)
        {
            tools.SetAlpha(s, 0);
        }
    }

    void Update()
	{
        // prevState starts at -1, so the first frame always counts as a change. A turn is counted
        // only when the state enters 0, not on every frame spent in it.
        if (prevState != manager.GetCurrentState())
        {
            prevState = manager.GetCurrentState();
            if(prevState == 0)
            {
                currentTurn++;
                // Example: with numTurns = 2, the first entry into state 0 sets currentTurn to 1.
                // The second sets it to 2, which meets the limit, resets the count and moves to
                // the next frame. A numTurns of 0 or less advances on the first counted turn.
                if (frames[currentFrame].numTurns <= currentTurn)
                {
                    currentTurn = 0;
                    currentFrame++;
                    if (frames.Length <= currentFrame)
                    {
                        currentFrame = 0;
                    }
                    if(frames[currentFrame].toEnable != null)
                    {
                        frames[currentFrame].toEnable.SetActive(true);
                    }
                    // The fog starts off, and frame 0's own on flag takes effect only when the
                    // cycle wraps back to it.
                    on = frames[currentFrame].on;
                }
            }
        }
    }

    private void LateUpdate()
    {
        if (on)
        {
            foreach (ParticleSystem p in particles)
            {
                if (!p.isPlaying)
                {
                    p.Play();
                }
            }
            foreach (SpriteRenderer s in sprites)
            {
                // At 0.35 per second, a sprite needs about 2.9 seconds to rise from alpha 0 to 1.
                tools.SetAlpha(s, s.color.a + Time.deltaTime * 0.35f);
            }
            // A lerp factor of deltaTime covers about that fraction of the remaining distance each
            // frame, so the shroud slows as it nears home.
            shroud.transform.position = Vector3.Lerp(shroud.transform.position, shroudHome, Time.deltaTime * 1);
            shroud.GetComponent<Collider2D>().enabled = true;
        }
        else
        {
            foreach (ParticleSystem p in particles)
            {
                if (p.isPlaying)
                {
                    p.Stop(false, ParticleSystemStopBehavior.StopEmitting);
                }
            }
            foreach (SpriteRenderer s in sprites)
            {
                tools.SetAlpha(s, s.color.a - Time.deltaTime * 0.35f);
            }
            shroud.transform.position = Vector3.Lerp(shroud.transform.position, shroudHide, Time.deltaTime * 1);
        }
    }
}

/// <summary>
/// One step of the fog cycle: whether the fog is on, how many entries into state 0 it lasts, and an
/// optional object activated when the step begins.
/// </summary>
[System.Serializable]
public class HazardFrame
{
	public bool on;
	public int numTurns;
    public GameObject toEnable;
}
