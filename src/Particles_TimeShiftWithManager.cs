/*
 * Eases the attached ParticleSystem's simulation speed each frame toward its starting speed,
 * scaled by a factor that depends on the manager's state.
 */
using UnityEngine;

public class Particles_TimeShiftWithManager : MonoBehaviour {

	ParticleSystem ps;

	private float maintimescale = -1;
	float current;

	// Use this for initialization
	void Awake () 
	{
		ps = GetComponent<ParticleSystem> ();
		maintimescale = ps.main.simulationSpeed;

		current = maintimescale;
	}

	void Update()
	{
		float timescale = 0.05f;

		if (manager.GetCurrentState() == manager.state.acting)
		{
			timescale = manager.vdt()/Time.deltaTime;
		}

		// Outside the acting state the target is 0.05 of the starting speed, and lerping by
		// Time.deltaTime closes only part of the gap each frame.
		current = Mathf.Lerp (current, timescale * maintimescale, Time.deltaTime);

		ParticleSystem.MainModule main = ps.main;
		main.simulationSpeed = current;
	}
}
