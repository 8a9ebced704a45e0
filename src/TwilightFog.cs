/*
 * Fades in a fog overlay when spawned, runs a camera rumble that rises and then falls, and removes
 * itself after a set number of changes into state 1 reported by manager. Awake hides the gradient
 * sprite, and Start launches the coroutine that raises the gradient's alpha and drives the rumble
 * each frame. Update reads that alpha every frame to turn the blocking collider on and to set the
 * audio volume. Coroutines resume after Update, so while the main loop runs, its rumble-based
 * volume replaces the alpha-based one. On the second entry into state 1 the fog waits four
 * seconds, fades out and destroys itself, holding manager.stillActing true until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TwilightFog : MonoBehaviour
{
    public SpriteRenderer gradient;

    public Collider2D shroud;

    /// <summary>
    /// Number of entries into state 1 left before the fade-out begins.
    /// </summary>
    int numTurns = 2;

    private void Awake()
    {
        tools.SetAlpha(gradient, 0);
    }

    private void Start()
    {
        StartCoroutine(Rtn());
    }

    private void Update()
    {
        // The shroud collider is active only while the fog is more than half opaque, so it
        // switches off partway through the fade-out.
        shroud.enabled = gradient.color.a > 0.5f;
        GetComponent<AudioSource>().volume = (gradient.color.a) * 0.35f ;
    }

    IEnumerator Rtn()
    {
        // Holds the starting state, so the countdown reacts to a change of state rather than to
        // the state itself.
        int phase = manager.GetCurrentState();
        foreach (ParticleSystem x in GetComponentsInChildren<ParticleSystem>())
        {
            x.Play();
        }

        float rumble = 0;

        bool rumblePeaked = false;

        // The rumble climbs at 2 per second to a cap of 2, which takes about one second, then
        // falls at the same rate to 0 and stays there. With 0.016-second frames it peaks after
        // roughly 63 frames.
        while (true)
        {
            yield return 1;

            tools.MoveAlphaTo(gradient, 1, Time.deltaTime * 4);

            if (rumblePeaked)
            {
                rumble -= Time.deltaTime * 2;
                if (rumble < 0)
                {
                    rumble = 0;
                }
                camScript.inst.SetRumbleVectorRand(rumble) ;
            }
            else
            {
                rumble += Time.deltaTime * 2;
                if (rumble > 2)
                {
                    rumblePeaked = true;
                    rumble = 2;
                }
                camScript.inst.SetRumbleVectorRand(rumble);
            }
            GetComponent<AudioSource>().volume = rumble * 0.5f;

            // Each change into state 1 uses up one turn. A change into any other state only
            // updates phase.
            if (phase != manager.GetCurrentState())
            {
                phase = manager.GetCurrentState();
                if (phase == 1)
                {
                    numTurns -= 1;
                    float t = 4;
                    if (numTurns == 0)
                    {
                        // This inner loop never hands back to the outer one. It spends 4 seconds
                        // at full fog, then lowers alpha at 4 per second until it drops below 0.04
                        // and destroys the object, setting stillActing every frame until then.
                        while (true)
                        {
                            t -= Time.deltaTime;
                            if (t < 0)
                            {
                                yield return 1;
                                tools.MoveAlphaTo(gradient, 0, Time.deltaTime * 4);
                                if (gradient.color.a < 0.04f)
                                {
                                    Destroy(gameObject);
                                    yield break;
                                }
                                else
                                {
                                    manager.stillActing = true;
                                }
                            }
                            else
                            {
                                manager.stillActing = true;
                                yield return 1;
                            }
                        }
                    }
                }
            }
        }
    }
}
