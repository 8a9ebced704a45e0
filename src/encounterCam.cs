/*
 * Keeps a camera disabled until Go is called. Go enables it, starts it at the main camera's
 * orthographic size and shrinks it with growing speed until the size is at most 2, shaking its
 * local position by |velocity| / 100. With accel −500, after 0.5 s the velocity is −250, so the
 * shake radius is 2.5. The camera stays enabled after the zoom ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class encounterCam : MonoBehaviour
{
	private void Awake()
	{
		this.cam = base.GetComponent<Camera>();
		encounterCam.inst = this;
		this.cam.enabled = false;
	}

	public void GoGo()
	{
		this.cam.enabled = true;
		base.StartCoroutine(this.ShootInward());
	}

	public IEnumerator ShootInward()
	{
		this.cam.enabled = true;
		this.cam.orthographicSize = Camera.main.orthographicSize;
		float accel = -500f;
		float velocity = 0f;
		while (this.cam.orthographicSize > 2f)
		{
			velocity += accel * Time.deltaTime;
			this.cam.orthographicSize += velocity * Time.deltaTime;
			base.transform.localPosition = UnityEngine.Random.insideUnitCircle * Mathf.Abs(velocity / 100f);
			yield return true;
		}
		yield break;
	}

	public static void Go()
	{
		encounterCam.inst.GoGo();
	}

	public static encounterCam inst;

	private Camera cam;
}
