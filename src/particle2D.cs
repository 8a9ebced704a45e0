/*
 * Moves a single sprite particle that Launch has configured, fading its alpha over its life and,
 * if roam is set, turning it onto a new heading on a timer. The unrounded position is kept in
 * truePos while the transform is snapped to whole units.
 */
using UnityEngine;
using System;

public class particle2D : MonoBehaviour
{
	public float lifeTime;
	public bool fade;
	public Color color;
	public Vector2 velocity;
	public float acceleration;
	public Vector2 accelerationVector;
	public bool zBasedY;
	public float zOrigin;
	public float roamTimer;

	private float roamTimeFull;

	public bool roam;

	private Vector2 truePos;
	private float timer;

	private float totalA;

	public void Launch(float life, bool fadeOut, Color c, Vector2 v, float a, Vector2 av)
	{
		lifeTime = life;
		fade = fadeOut;
		color = c;
		GetComponent<SpriteRenderer> ().color = c;
		velocity = v;
		acceleration = a;
		timer = lifeTime;
		truePos = transform.position;
		accelerationVector = av;
		totalA = color.a;
	}

	void Start()
	{
		roamTimeFull = roamTimer;

		float z = transform.position.z;

		if (zBasedY) {
			// Higher y gives a larger z at 0.01 per unit, so y = 200 adds 2 to zOrigin.
			z = zOrigin + transform.position.y * 0.01f;
		}

		transform.position = new Vector3(Mathf.Round(truePos.x), Mathf.Round(truePos.y), z);
	}

	void Update()
	{
		// If this step would bring the speed to zero or below, the particle stops instead of
		// reversing direction.
		if (velocity.magnitude + acceleration * unit.dt() + accelerationVector.magnitude * unit.dt() <= 0)
		{
			velocity = Vector3.zero;
		}
		else
		{
			velocity += velocity.normalized * acceleration * unit.dt() + accelerationVector * unit.dt();
			
		}
		
		timer -= unit.dt ();
		
		if (fade)
		{
			// Alpha falls linearly from the launch alpha to zero as the timer counts down to zero.
			GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, totalA * timer / lifeTime);
		}
		
		truePos += velocity * unit.dt ();

		float z = transform.position.z;
		if (zBasedY)
		{
			z = zOrigin + transform.position.y * 0.01f;
		}

		transform.position = new Vector3(Mathf.Round(truePos.x), Mathf.Round(truePos.y), z);

		if (timer <= 0)
		{
			Destroy(gameObject);
		}
		
		if (roam)
		{
			roamTimer -= unit.dt ();
			
			if (roamTimer<0)
			{
				// Adding the period instead of resetting to it keeps any overshoot, and the new
				// random heading keeps the current speed.
				roamTimer += roamTimeFull;
				
				velocity = UnityEngine.Random.insideUnitCircle.normalized * velocity.magnitude;
			}
		}
	}
}
