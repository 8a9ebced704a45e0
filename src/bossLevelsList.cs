/*
 * Singleton listing boss level names. IsBossLevel does an exact, case-sensitive match through
 * inst, so an instance must have run Awake before it is called.
 */
using UnityEngine;

public class bossLevelsList : MonoBehaviour
{
	public string[] bossLevels;

	public static bossLevelsList inst;

	private void Awake()
	{
		bossLevelsList.inst = this;
	}

	public static bool IsBossLevel(string s)
	{
		string[] bossLevels = bossLevelsList.inst.bossLevels;
		foreach (string text in bossLevels)
		{
			if (text == s)
			{
				return true;
			}
		}
		return false;
	}
}
