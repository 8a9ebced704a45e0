/*
 * Each frame moves the object a fraction, deltaTime × 0.1, of the way toward the camera in x and
 * y, keeping its own z.
 */
using UnityEngine;

public class Effect_Lerp_To_Camera : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		Vector2 a = Vector2.Lerp(base.transform.position, camScript.inst.transform.position, Time.deltaTime * 0.1f);
		Vector3 position = new Vector3(a.x, a.y, base.transform.position.z);
		base.transform.position = position;
	}
}
