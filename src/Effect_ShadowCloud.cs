/*
 * Empty component: both Start and Update do nothing.
 */
using UnityEngine;

public class Effect_ShadowCloud : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
