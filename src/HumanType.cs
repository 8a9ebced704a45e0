/*
 * Enumerates human categories; None is zero and so is the default value.
 */
using UnityEngine;

public enum HumanType
{
	None,
	Grunt,
	Elite,
	Titan,
	Silhouette,
	SilhouetteSmall
}
