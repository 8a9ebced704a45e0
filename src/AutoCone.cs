/*
 * Draws a cone of arc pulses that spread outward from home along direction and fade out toward
 * range, recycling LineRenderers through a pool. acting and dists are parallel lists: entry i is a
 * live arc and its current distance, so every add or removal must touch both at the same index.
 * Start and OnEnable both run DoEnable, which refills the cone with evenly spaced arcs.
 * FixedUpdate then follows owner and advances the arcs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoCone : MonoBehaviour 
{
	public Vector2 home;
	public Vector2 direction;
	public float range;
	public float angle;
	public LineRenderer line;

	private float speed = 32;
	private float time_between_pulses = 0.3f;

	private float t;
	private float base_alpha;

	/// <summary>
	/// Pool of idle renderers. Awake seeds it with the template line itself, so the first arc
	/// reuses the template before any clone is made.
	/// </summary>
	private List<LineRenderer> available = new List<LineRenderer>();
	private List<LineRenderer> acting = new List<LineRenderer>();
	private List<float> dists = new List<float>();

	private float fade_dist_magnitude = 0.25f;

	public unit owner;

	private void Awake()
	{
		base_alpha = line.startColor.a;
		available.Add(line);
	}

	private void Start()
	{
		DoEnable();
	}

	private void OnEnable()
	{
		DoEnable();
	}

	private void OnDisable()
	{
		for(int i = 0; i < acting.Count; i++)
		{
			acting[i].enabled = false;
			available.Add(acting[i]);
			acting.RemoveAt(i);
			dists.RemoveAt(i);
			// Stepping back after RemoveAt keeps the loop on the entry that shifted into this
			// slot.
			i--;
		}
		for(int i = 0; i < available.Count; i++)
		{
			available[i].enabled = false;
		}
		acting.Clear();
		dists.Clear();
	}

	private void DoEnable()
	{
		for (int i = 0; i < acting.Count; i++)
		{
			acting[i].enabled = false;
			available.Add(acting[i]);
			acting.RemoveAt(i);
			dists.RemoveAt(i);
			i--;
		}
		// Spacing equals the distance a pulse covers between emissions: 0.3 × 32 = 9.6. A range of
		// 30 therefore gets arcs at 0, 9.6, 19.2 and 28.8, and 38.4 ends the loop.
		float base_dist = time_between_pulses * speed;

		float cur_dist = 0f;
		while (cur_dist <= range)
		{
			LineRenderer l = GetLine();
			acting.Add(l);
			dists.Add(cur_dist);
			cur_dist += base_dist;
		}
		t = time_between_pulses;
		DoFixedUpdate();
	}

	private void DoFixedUpdate()
	{
		t -= unit.fdt();
		if (t <= 0)
		{
			// The new arc starts at the distance already overshot, so spacing stays even: a t of
			// -0.01 places the arc at 0.01 × 32 = 0.32.
			float overshoot = -t;
			t += time_between_pulses;
			LineRenderer l = GetLine();
			acting.Add(l);
			dists.Add(overshoot * speed);
		}

		for(int i = 0; i < dists.Count; i++)
		{
			dists[i] += speed * unit.fdt();
			if (dists[i] > range)
			{
				acting[i].enabled = false;
				available.Add(acting[i]);
				acting.RemoveAt(i);
				dists.RemoveAt(i);
				i--;
			}
            else
            {
                // Arcs are ended as soon as they pass range, so only arcs within range are
                // redrawn.
                SetPositions(acting[i], dists[i]);
            }
		}
	}
    private void FixedUpdate()
    {
        if(owner != null)
        {
            home = owner.Pos();
        }
        DoFixedUpdate();
    }
    private void SetPositions(LineRenderer lr, float dist)
    {
        float radAngle = angle * Mathf.PI / 180f;
        // The arc starts half the angle before direction and steps by angle/30 across 30 points.
        // The last point stops one step short of the far edge.
        Vector2 end = tools.RotateVector(direction.normalized * dist, - radAngle / 2f);
        float vertices = 30f;
        float addAngle = radAngle / vertices;

        List<Vector3> verts = new List<Vector3>();
        for (int i = 0; i < vertices; i++)
        {
            Vector2 add = tools.RotateVector(end, addAngle * i);
            verts.Add(home + add);
        }

        lr.positionCount = verts.Count;
        lr.SetPositions(verts.ToArray());

        float fadeDist = range * fade_dist_magnitude;

        // Alpha holds full base_alpha up to a quarter of range, then falls linearly to zero at
        // range. With range 40, fadeDist is 10, and an arc at 25 gets 1 − 15/30 = 0.5 of
        // base_alpha.
        float alpha = (dist - fadeDist) / (range - fadeDist);
        alpha = 1f - alpha;
        alpha = Mathf.Clamp(alpha, 0f, 1f);
        alpha *= base_alpha;

        Gradient newGrad = lr.colorGradient;
        // A single alpha key gives the whole line the same alpha.
        newGrad.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0f) };

        lr.colorGradient = newGrad;
        
    }

	private LineRenderer GetLine()
	{
		if(available.Count > 0)
		{
			LineRenderer ret = available[0];
			available.RemoveAt(0);
			ret.enabled = true;
			return ret;
		}
		

		// An empty pool makes a clone of the template, parented under this object.
		LineRenderer t = Instantiate(line.gameObject).GetComponent<LineRenderer>();
		t.transform.parent = this.transform;
		t.enabled = true;
		return t;
	}
}
