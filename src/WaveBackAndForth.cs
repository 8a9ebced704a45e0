/*
 * Sways the object around its starting local position on a sine wave, sideways or vertically, and
 * can round the result to whole units. With shakeToRemoveClouds set, Awake also starts a one-off
 * jolt up and down while loadingScreen.levelIsGenerating is raised. After that jolt the particle
 * system's collision, emission and velocity limit are switched off and the system is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveBackAndForth : MonoBehaviour {
	Vector3 truePos;
	public float magnitude = 3;
	public float speed = 1;
	float z;
	public bool snap = true;
	public float delay;
	float t;
	public bool upanddown;
	public bool shakeToRemoveClouds;
	void Awake () {
		truePos = transform.localPosition;
		z = transform.localPosition.z;
		// Starting at -delay * speed shifts the phase as if the motion had begun delay seconds
		// late; delay 2 and speed 1.5 give t = -3.
		t = -delay * speed;
		if (shakeToRemoveClouds)
        {
			StartCoroutine(ShakeShakeShakeToRemoveClouds());
        }
	}

	bool shaking;
	IEnumerator ShakeShakeShakeToRemoveClouds()
    {
		loadingScreen.levelIsGenerating = true;
		shaking = true;
		yield return new WaitForSeconds(0.25f);
		yield return new WaitForFixedUpdate();
		transform.localPosition = truePos + new Vector3(0, magnitude, 0);
		yield return new WaitForFixedUpdate();
		yield return 1;
		transform.localPosition = truePos + new Vector3(0, -magnitude, 0);
		yield return new WaitForFixedUpdate();
		yield return 1;
		transform.localPosition = truePos;
		shaking = false;
		loadingScreen.levelIsGenerating = false;
		yield return new WaitForSeconds(0.4f);
		var col = GetComponent<ParticleSystem>().collision;
		col.enabled = false;
		var em = GetComponent<ParticleSystem>().emission;
		em.enabled = false;
		var lim = GetComponent<ParticleSystem>().limitVelocityOverLifetime;
		lim.enabled = false;
		GetComponent<ParticleSystem>().Pause();
	}

	// Update is called once per frame
	void Update () {
		// The coroutine sets localPosition during the jolt, and Update would otherwise overwrite
		// it.
		if (shaking)
			return;
		t += speed * Time.deltaTime;
		Vector3 pos;
		if (upanddown)
			pos = truePos + new Vector3(0, Mathf.Sin(t) * magnitude, 0);
		else
			pos = truePos + new Vector3(Mathf.Sin(t) * magnitude, 0, 0);
		if (snap)
			pos = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		transform.localPosition = pos;
	}
}
