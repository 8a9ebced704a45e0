/*
 * Enumerates tool kinds; total sits before horns, so horns has the highest value.
 */
using UnityEngine;

public enum toolType
{
	none,
	sword,
	spear,
	bow,
	knife,
	vial,
	gun,
	cannon,
	hammer,
	club,
	axe,
	shield,
	trap,
	cannister,
	boon,
	blight,
	total,
	horns
}
