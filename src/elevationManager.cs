/*
 * Static holder of per-elevation heights, which elevationDropper sums into drop distances.
 */
using UnityEngine;

public class elevationManager : MonoBehaviour
{
	private void Awake()
	{
		elevationManager.inst = this;
	}

	public int[] heights;

	public static elevationManager inst;
}
