/*
 * Empty component: its Start and Update callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Misc_TextGlowHorizontal : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
