/*
 * Empty component: both Start and Update do nothing.
 */
using UnityEngine;

public class DreamButtons : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
