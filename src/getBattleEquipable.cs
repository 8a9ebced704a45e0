/*
 * Creates an item by reflection from its lowercased name, so item classes carry lowercase names;
 * consumables come back marked usable, and an unknown name gives null.
 */
using System;
using UnityEngine;

public class getBattleEquipable : MonoBehaviour {
	public static battleEquipable GetBattleEquipable(string s) {
		if (s == null) return null;
		s = s.ToLower();
		Type t = Type.GetType(s) as Type;
		if (t == null) return null;

		battleEquipable be = (battleEquipable) Activator.CreateInstance(t);
		if (be != null) be.Refresh();
		be.spriteFilename = s;
		if (be is battleConsumable) be.usable = true;
		return be;
	}

	public static string GetDescription(string itemName) {
		if (GetBattleEquipable(itemName) == null) return string.Empty;
		return GetBattleEquipable(itemName).description;
	}
}
