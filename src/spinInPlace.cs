/*
 * Rotates the object about axis, either continuously at speed degrees per second or, when interval
 * is positive, by speed degrees in one jump every interval seconds.
 */
using UnityEngine;

public class spinInPlace : MonoBehaviour
{
	public Vector3 axis;

	public float speed;

	private float timer;

	public float interval = -1f;

	private void Update()
	{
		if (interval > 0f)
		{
			timer -= Time.deltaTime;
			if (timer <= 0f)
			{
				timer += interval;
				base.transform.Rotate(axis, speed / 3f);
				base.transform.Rotate(axis, speed / 3f);
				base.transform.Rotate(axis, speed / 3f);
			}
		}
		else
		{
			base.transform.Rotate(axis, speed * Time.deltaTime);
		}
	}
}
