/*
 * Simulates a bouncing particle as a ground point (truePos) plus a separate height h. FixedUpdate
 * applies velocity and gravity and bounces whenever h reaches zero, and LateUpdate draws the
 * particle at the ground point lifted by h. Impact is a hook that subclasses can override to react
 * to each bounce.
 */
using UnityEngine;

public class particleBouncer : MonoBehaviour
{
	public Vector2 initialVelocity;
	public float initialHV;
	public float initialH;

	public float gravity = -400;
	public float bounceDamp = 0.7f;

	public float lifetime = 1;

	public bool executeOnlyInActingPhase;
	public bool adjustForImpactAtInitialPosition;

	private float t;
	private Vector2 velocity;

	private float h;
	private float hv;

	private Vector2 truePos;

	void Start()
	{
		h = initialH;
		truePos = transform.localPosition;

		hv = initialHV;
		velocity = initialVelocity;

		t = lifetime;

		if (adjustForImpactAtInitialPosition)
		{
			// get time to impact
			
			truePos += velocity * (h / hv);
		}
	}

	void FixedUpdate()
	{
		try{
		if (executeOnlyInActingPhase)
		{
			if (manager.inst == null || manager.GetCurrentState () == manager.state.planning)
			{
				return;
			}
		}

		if (executeOnlyInActingPhase)
		{
			mob.mobActing = true;
		}

		h += hv *unit.fdt ();
		truePos += velocity * unit.fdt ();

		hv += gravity * unit.fdt ();

		if (h <= 0)
		{
			// Reflecting h and reversing hv scaled by bounceDamp means a value of 0.7 keeps 70% of
			// the vertical speed on each bounce.
			h = -h;
			hv = -hv*bounceDamp;

			transform.localPosition = tools.RoundVector(truePos + new Vector2(0,h), truePos.y*0.01f);

			Impact();
		}

		t -= unit.fdt ();

		if (t < 0)
		{
			Destroy(gameObject);
		}
		}catch (System.Exception ex){Debug.LogError (ex);}
	}

	void LateUpdate()
	{
		transform.localPosition = tools.RoundVector(truePos + new Vector2(0,h), truePos.y*0.01f);
	}

	public float GetH()
	{return h;}
	public float GetHV()
	{return hv;}

	public virtual void Impact()
	{

	}
}
