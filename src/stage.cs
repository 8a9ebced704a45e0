/*
 * Exposes the visibility of the last stage to wake through a static getter.
 */
using UnityEngine;

public class stage : MonoBehaviour
{
	public int visibility;
	public static stage inst;
	void Awake()
	{
		inst = this;
	}

	public static int GetVisibility()
	{
		return inst.visibility;
	}
}
