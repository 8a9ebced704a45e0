/*
 * Spawns particle2D objects at a steady rate, either inside a box around the emitter or along the
 * line between pointA and pointB, and passes each one its life, color, velocity and roam settings.
 * Optional prebatching fills a full lifetime's worth of particles at start. The emitter can also
 * destroy itself once its timer runs out.
 */
using UnityEngine;

public class particleSystem2D : MonoBehaviour {

	public bool preBatch;

	public bool autoDestroy;
	public float timer;
	private float originalTimer;

	public float delay;

	public bool blockParticles;

	public float particleLifeTime;
	public bool particleFadeOut;
	public Color color = Color.white;
	public float timeBetweenParticles;

	public bool zBasedY;
	public float zOrigin;

	public bool randomVelocity;
	public bool particleRoam;
	public float particleRoamTimer;
	public float magnitude;
	public float minMagnitude;
	public Vector2 setVelocity;
	public float acceleration;
	public Vector2 accelerationVector;
	public float scale = 1;

	public GameObject spriteObj;
	public bool onPlane;
	public bool line;
	public float x;
	public float y;

	public Vector2 pointA;
	public Vector2 pointB;

	/// <summary>
	/// Countdown to the next spawn; it only starts counting down once delay has passed.
	/// </summary>
	private float ptime = 0.1f;

	// Use this for initialization
	void Start () 
	{
		if (spriteObj == null)
		{
			return;
		}

		originalTimer = timer;

		if (preBatch)
		{
			float lttl = particleLifeTime;

			// Each prebatched particle gets a shorter life, as if it had been emitted earlier. For
			// example, a life of 1 with a spacing of 0.3 gives lives of 1, 0.7, 0.4 and 0.1.
			while (lttl > 0)
			{
				DoLaunch(lttl);

				lttl -= timeBetweenParticles;
			}
		}
	}
	// Update is called once per frame
	void Update () 
	{
		delay -= Time.deltaTime;

		if (delay <= 0)
		{
			ptime -= unit.dt();
		}

		// A loop rather than an if, so a long frame emits several particles and the leftover time
		// stays in ptime.
		while (ptime <= 0 && timer > 0)
		{
			DoLaunch(particleLifeTime);

			ptime += timeBetweenParticles;
		}

		timer -= unit.dt();
		
		if (timer < 0 && autoDestroy)
		{
			Destroy(gameObject);
		}
	}

	void DoLaunch(float lt)
	{
		if (blockParticles)
		{return;}

		GameObject copy = spriteObj;

		if (spriteRef.inst != null)
		{
			copy = spriteRef.GetParticleObject();
		}

		GameObject obj = (GameObject) Instantiate(copy);

		if (!line)
		{
			// Offsets are uniform within [-x/2, x/2] and [-y/2, y/2].
			obj.transform.position = transform.position + new Vector3(Random.value*x-x/2, Random.value*y-y/2 , 0);
		}
		else
		{
			Vector2 pos = Vector2.Lerp(pointA, pointB, Random.value);
			float z = 0;

			obj.transform.position = new Vector3(pos.x, pos.y, z);
		}

		if (spriteRef.inst == null)
		{
			obj.transform.parent = transform;
		}
		else
		{
			obj.transform.parent = spriteRef.GetTransform();
		}

		obj.transform.localScale = new Vector3(scale, scale, 1);

		if (randomVelocity)
		{
			setVelocity = Random.insideUnitCircle.normalized;
		}

		// Speed is uniform between minMagnitude and magnitude.
		float vel = minMagnitude + Random.value * (magnitude - minMagnitude);

		obj.GetComponent<particle2D>().Launch(lt, particleFadeOut, color, setVelocity.normalized* vel, acceleration, accelerationVector);
		obj.GetComponent<particle2D>().roam = particleRoam;
		obj.GetComponent<particle2D>().roamTimer = particleRoamTimer;
		obj.GetComponent<particle2D>().zBasedY = zBasedY;
		obj.GetComponent<particle2D>().zOrigin = zOrigin;

		obj.layer = gameObject.layer;
	}
}
