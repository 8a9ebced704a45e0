/*
 * Equipment item holding integer defense and type values.
 */
using UnityEngine;

public class armor : equipment {

	public int defense;
	public int type;
}
