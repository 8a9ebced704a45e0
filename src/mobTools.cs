using UnityEngine;

public static class mobTools
{
	/// <summary>
	/// The first sprite of the mob's sheet under mobs/.
	/// </summary>
	public static Sprite GetSprite(string mobName)
	{
		return Resources.LoadAll<Sprite>("mobs/" + mobName)[0];
	}

	/// <summary>
	/// Makes u the mob ms describes, named after it.
	/// </summary>
	public static void SetMob(unit u, mobStat ms)
	{
		u.mobStats = ms;
		u.gameObject.name = ms.name;
		u.repMan.mobName = ms.name;
	}
}
