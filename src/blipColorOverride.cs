/*
 * Singleton carrying the colour that blipColorer applies. The last instance to run Awake wins, and
 * the default is white.
 */
using UnityEngine;

public class blipColorOverride : MonoBehaviour
{
	public static blipColorOverride inst;

	public Color overrideColor = Color.white;

	private void Awake()
	{
		blipColorOverride.inst = this;
	}
}
