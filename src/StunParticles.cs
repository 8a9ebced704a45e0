/*
 * Shows one particle emitter per remaining stun turn of the parent unit, spaced evenly on a ring
 * around it. Start takes the first child ParticleSystem as a template. Update stops emission on
 * every child system while the parent is missing, dead or not stunned. Otherwise it rebuilds the
 * ring only when stun_turns differs from the last value it saw, cloning the template as needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StunParticles : MonoBehaviour
{
    public unit parent;
    private ParticleSystem base_ps;
    private List<ParticleSystem> pss = new List<ParticleSystem>();
    /// <summary>
    /// Starts at -1 so that the first stunned frame always differs from stun_turns.
    /// </summary>
    private int n = -1;

    void Start()
    {
        base_ps = GetComponentInChildren<ParticleSystem>();
    }

    void Update()
    {
        if(parent == null || parent.Dead() || !parent.Stunned())
        {
            foreach(var ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
            return;
        }
        if(n != parent.stun_turns)
        {
            n = parent.stun_turns;

            // Runs to the larger of n and the clone count, so clones past the new count are
            // deactivated.
            for(int i = 0; i < Mathf.Max(n, pss.Count); i++)
            {
                ParticleSystem ps;
                if (pss.Count <= i)
                {
                    ps = Instantiate(base_ps.gameObject).GetComponent<ParticleSystem>();
                    ps.transform.parent = base_ps.transform.parent;
                    pss.Add(ps);
                }
                else
                {
                    ps = pss[i];
                }

                if (i >= n)
                {
                    ps.gameObject.SetActive(false);
                }
                else
                {
                    // For example, n = 4 places clones at 0, 90, 180 and 270 degrees on a radius
                    // of 4 + 4 * .25 = 5.
                    float f = (float)i / n;
                    ps.gameObject.SetActive(true);
                    ps.transform.localPosition = new Vector3(
                        Mathf.Cos(2 * Mathf.PI * f) * (4 + n * .25f),
                        0,
                        Mathf.Sin(2 * Mathf.PI * f) * (4 + n * .25f)
                        );
                }
            }
        }
    }
}
