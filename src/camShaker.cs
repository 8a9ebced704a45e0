/*
 * Shakes its transform around a stored home local position. Each Update writes home plus the
 * current rumble offset, and the Rumble coroutine replaces that offset with a random one of fixed
 * magnitude at a set frequency until the duration runs out. home is captured in Start and can be
 * moved with SetHome, and the latest instance to wake is stored in inst.
 */
using System.Collections;
using UnityEngine;

public class camShaker : MonoBehaviour
{
	private Vector3 home;

	private Vector2 rumbleVec = Vector2.zero;

	private Coroutine rumbleRtn;

	public static camShaker inst;

	private void Awake()
	{
		inst = this;
	}

	private void Start()
	{
		home = base.transform.localPosition;
	}

	public void SetHome(Vector3 v)
	{
		home = v;
	}

	public Vector3 Home()
	{
		return home;
	}

	private void Update()
	{
		base.transform.localPosition = home + (Vector3)rumbleVec;
	}

	/// <summary>
	/// Stops any earlier coroutine first, so only one coroutine writes rumbleVec at a time.
	/// </summary>
	public void StartRumble(float maxMagnitude, float duration = 0.5f, float frequency = 30f)
	{
		if (rumbleRtn != null)
		{
			StopCoroutine(rumbleRtn);
		}
		rumbleVec = Vector2.zero;
		rumbleRtn = base.StartCoroutine(Rumble(maxMagnitude, duration, frequency));
	}

	public void StopRumble()
	{
		if (rumbleRtn != null)
		{
			StopCoroutine(rumbleRtn);
			rumbleRtn = null;
		}
		rumbleVec = Vector2.zero;
	}

	/// <summary>
	/// Unlike the camera's version, the magnitude does not decay; every new offset uses
	/// maxMagnitude.
	/// </summary>
	public IEnumerator Rumble(float maxMagnitude, float duration, float frequency)
	{
		rumbleVec = UnityEngine.Random.insideUnitCircle * maxMagnitude;
		float timer = duration;
		float fTimer = 1f / frequency;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			fTimer -= Time.deltaTime;
			if (fTimer <= 0f)
			{
				fTimer = 1f / frequency;
				rumbleVec = UnityEngine.Random.insideUnitCircle * maxMagnitude;
			}
			yield return true;
		}
		rumbleVec = Vector2.zero;
	}
}
