/*
 * Bobs the object around its local position from Awake using two independent sine waves and eases
 * toward that target each frame. When inactive, it eases back home.
 */
using UnityEngine;

public class misc_dancer : MonoBehaviour
{
	private Vector3 home;

	public bool active = true;

	public float xAmplitude = 1f;

	public float yAmplitude = 1f;

	public float xSpeed = 2f;

	private float xt;

	public float ySpeed = 2.5f;

	private float yt;

	private float lerpspeed = 12f;

	private void Awake()
	{
		home = base.transform.localPosition;
		// Random phases keep dancers from moving in step.
		xt = Random.Range(0f, 100f);
		yt = Random.Range(0f, 100f);
	}

	private void Update()
	{
		Vector3 targ = home;
		if (active)
		{
			targ += new Vector3(Mathf.Sin(xt) * xAmplitude, Mathf.Sin(yt) * yAmplitude, 0f);
			xt += Time.deltaTime * xSpeed;
			yt += Time.deltaTime * ySpeed;
		}
		base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, targ, Time.deltaTime * lerpspeed);
	}
}
