/*
 * Plays both splash particle systems when the object is in a wet area and has moved more than 10
 * units since its last splash.
 */
using UnityEngine;

public class Splasher : MonoBehaviour
{
	private Vector2 prevPosition;

	public ParticleSystem splash1;

	public ParticleSystem splash2;

	private void Update()
	{
		if (WetArea.WetAreaPresentInLevel() && WetArea.WetHere(base.transform.position) && ((Vector2)base.transform.position - prevPosition).magnitude > 10f)
		{
			prevPosition = base.transform.position;
			splash1.Play();
			splash2.Play();
		}
	}
}
