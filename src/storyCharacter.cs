/*
 * Enumerates a smaller set of characters, with Logan at zero as the default.
 */
using UnityEngine;

public enum storyCharacter
{
	Logan,
	Arberine,
	Hommel,
	Mott,
	Petra,
	Gregor,
	Hyacinth,
}
