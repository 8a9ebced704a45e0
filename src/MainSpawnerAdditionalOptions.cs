/*
 * Copies the configured passive flag onto the unit's baseAI, when it has one.
 */
using UnityEngine;

public class MainSpawnerAdditionalOptions : MonoBehaviour
{
	public bool passive = false;

	public void ApplyTo(unit u)
	{
		baseAI bai = u.GetComponent<baseAI>();
		if(bai != null)
		{
			bai.passive = passive;
		}
	}
}
