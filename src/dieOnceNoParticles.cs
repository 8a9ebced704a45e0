/*
 * Destroys its object once its particles are gone. With children set, it waits until no
 * ParticleSystem in itself or its children has live particles. Otherwise it waits until its own
 * system has stopped or stopped emitting and holds no particles.
 */
using UnityEngine;

public class dieOnceNoParticles : MonoBehaviour
{
    bool children;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(children)
        {
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in systems)
            {
                if (system.particleCount > 0)
                {
                    return;
                }
            }

            Destroy(gameObject);
        }
        else
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            // Requires a ParticleSystem on this object; particles already in flight keep the
            // object alive until they expire.
            if (!ps.emission.enabled || ps.isStopped)
            {
                if (ps.particleCount <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
