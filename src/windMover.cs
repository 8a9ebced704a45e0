/*
 * Drifts an object sideways as if pushed by wind, within a band from home to home + range. Push
 * wanders randomly between 0 and windSpeed, and a pull back grows with the square of the offset.
 * Velocity and position integrate the difference between the two. The offset is written to the
 * static movePos, which every windMover overwrites each frame.
 */
using UnityEngine;

public class windMover : MonoBehaviour {
	public bool calculateZ;
	Vector2 home;
	Vector2 truePos;
	public float windSpeed = 1f;
	public float range = 3f;
	public static Vector2 movePos;
	float velocity = 0;
	public float pushChangeSpeed = 1f;
	public float velocityChangeSpeed = 1f;
	float push = 0f;
	float maxPushBack;
	
	void Start () {
        // GetComponentsInChildren includes this object, so every mover in the hierarchy shares
        // this windSpeed.
        windMover[] childMovers = GetComponentsInChildren<windMover>();
        foreach (windMover wM in childMovers)
        {
            wM.windSpeed = windSpeed;
        }
        push = Random.Range(0f, windSpeed);
		maxPushBack = windSpeed;
		truePos = transform.position;
		home = transform.position;
		velocity = 0f;
		movePos = Vector2.zero;
	}

	void Update () {
        push += Random.Range(-Time.deltaTime * pushChangeSpeed, Time.deltaTime * pushChangeSpeed);
		
		// With range 3 and maxPushBack 1, an offset of 1.5 pulls back 0.25; at the far edge the
		// pull of 1 matches the largest possible push.
		float pushbackForce = maxPushBack * Mathf.Pow((truePos.x - home.x) / range, 2f);
		if (push > windSpeed)
			push = windSpeed;
		if (push < 0f)
			push = 0f;
		
		velocity += (push - pushbackForce) * Time.deltaTime * velocityChangeSpeed;
		truePos += new Vector2(velocity, 0f) * Time.deltaTime;
		// Reaching either end of the band clamps the position and stops the motion.
		if (truePos.x > home.x + range)
        {
			truePos = new Vector2(home.x + range, truePos.y);
			velocity = 0f;
        }
		if (truePos.x < home.x)
		{
			truePos = new Vector2(home.x, truePos.y);
			velocity = 0f;
		}
		movePos = truePos - home;
	}
	
	void LateUpdate() {
		float newZ = transform.position.z;
		if (calculateZ)
			newZ = 0.01f * truePos.y;
		transform.position = new Vector3(truePos.x, truePos.y, newZ);
	}
}
