/*
 * Moves an object at a constant velocity by integrating a separate unsnapped position in Update,
 * then writing it to the transform in LateUpdate with the z captured in Awake.
 */
using UnityEngine;

public class cutsceneMover : MonoBehaviour
{
	private void Awake()
	{
		z = transform.position.z;
		truePos = transform.position;
	}

	private void Update()
	{
		truePos += velocity * Time.deltaTime;
	}

	private void LateUpdate()
	{
		if (snap)
		{
			transform.position = tools.RoundVector(truePos, z);
			return;
		}

		transform.position = tools.DoVector(truePos, z);
	}

	private Vector2 truePos;

	public Vector2 velocity = Vector2.zero;

	public bool snap = true;

	private float z;
}
