/*
 * Enumerates a choice of no channel or one of red, green or blue.
 */
using UnityEngine;

namespace BlendModeShader2D
{
	public enum ColorSoloMode
	{
		None,
		Red,
		Green,
		Blue
	}
}
