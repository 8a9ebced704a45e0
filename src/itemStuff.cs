using UnityEngine;

/// <summary>
/// Gives the player an item found in the world: it goes to the caravan, and a new notice from the
/// prefab itemNotifier shows it in its itemDisplay.
/// </summary>
public static class itemStuff
{
	/// <summary>
	/// The notice is raised over the unit that found the item.
	/// </summary>
	public static void AwardItemInBattle(string name, unit u)
	{
		GameObject g = AwardItemInPeace(name);
		g.transform.position = u.truePos;
	}

	public static GameObject AwardItemInPeace(string name)
	{
		battleEquipable be = getBattleEquipable.GetBattleEquipable(name);
		fgm.GetCaravan().AddItem(be);
		return Notice(be);
	}

	public static GameObject AwardKeyInPeace(keyItem key)
	{
		fgm.GetCaravan().AddKey(key);
		return Notice(key);
	}

	static GameObject Notice(item i)
	{
		GameObject g = Object.Instantiate(Resources.Load("itemNotifier")) as GameObject;
		g.GetComponentInChildren<itemDisplay>().SetItem(i);
		return g;
	}
}
