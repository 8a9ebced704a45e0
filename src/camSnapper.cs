/*
 * Places a camera from a logical position truePos each LateUpdate, at fixed depth z. When snap is
 * set, the position is rounded by tools.RoundVector, and the coroutine-driven rumbleMag adds
 * random jitter. camScript derives from this class and skips this LateUpdate, using its own
 * placement instead. inst is refreshed in Start and OnEnable.
 */
using UnityEngine;

public class camSnapper : MonoBehaviour
{
	public Vector2 truePos;

	public bool snap = true;

	public float z = -500f;

	public bool panning;

	private float rumbleMag;

	public static camSnapper inst;

	private void Start()
	{
		inst = this;
		// Raises the far clip plane to at least 1500, and leaves larger values alone.
		if (GetComponent<UnityEngine.Camera>().farClipPlane < 1500f)
		{
			GetComponent<UnityEngine.Camera>().farClipPlane = 1500f;
		}
		truePos = base.transform.position;
	}

	private void OnEnable()
	{
		inst = this;
	}

	private void LateUpdate()
	{
		if (this is camScript)
		{
			return;
		}
		if (snap)
		{
			base.transform.position = tools.RoundVector(truePos, z) + new Vector3(-0.01f, -0.01f, 0f);
		}
		else
		{
			base.transform.position = new Vector3(truePos.x, truePos.y, z);
		}
		Transform camTransform = base.transform;
		camTransform.position += (Vector3)Random.insideUnitCircle * rumbleMag;
	}

	public void SetRumble(float mag)
	{
		rumbleMag = mag;
	}

	/// <summary>
	/// Keeps the current gap between the transform and truePos. For example, with the transform at
	/// (10.99, 5) and truePos at (11, 5), a target of (20, 20) gives truePos (20.01, 20).
	/// </summary>
	public void SetGlobalTruepos(Vector2 v)
	{
		Vector2 offset = (Vector2)base.transform.position - truePos;
		truePos = v - offset;
	}

	public void doRumble(float mag, float length = 0.5f)
	{
		StartCoroutine(rumble(mag, length));
	}

	/// <summary>
	/// The jitter radius falls linearly from mag toward 0 over length seconds and is then set to 0.
	/// </summary>
	public System.Collections.IEnumerator rumble(float mag, float length)
	{
		rumbleMag = mag;
		float total = length;
		while (length > 0f)
		{
			yield return 1;
			rumbleMag = mag * (length / total);
			length -= Time.deltaTime;
		}
		rumbleMag = 0f;
	}
}
