/*
 * Loads a cost table once from the "Text/Multiplayer Costs" text resource, where each line is a
 * name/value pair. The names unit, level and promotion set the base costs, and any other name that
 * resolves to a battle equipable becomes an Expense in the weapon, accessory or consumable list.
 * CalculateCost prices a unit as its unit cost plus per-level and per-promotion costs plus its
 * equipped items, matched by runtime type name. Both EquipableCost overloads read the lists
 * without calling Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerCosts {

	public static List<Expense<battleWeapon>> weapons;
	public static List<Expense<battleAccessory>> accessories;
	public static List<Expense<battleConsumable>> consumables;

	public static int cost_unit;
	public static int cost_level;
	public static int cost_promotion;
	private static TextAsset text = null;
	private static List<string> names = new List<string>();

	public static List<string> AllItemStrings(){
		Initialize();
		return names;
	}

	public static void Initialize(){
		// A loaded text asset serves as the flag that the table is already built.
		if (text != null) return;
		text = Resources.Load<TextAsset>("Text/Multiplayer Costs");
		weapons = new List<Expense<battleWeapon>>();
		accessories = new List<Expense<battleAccessory>>();
		consumables = new List<Expense<battleConsumable>>();

		string[] lines = text.text.Split('\n');
		foreach (string line in lines){
			string l = line;
			l = l.Replace("\n", string.Empty);
			l = l.Replace("\r", string.Empty);
			
			if (l.Contains("/")){
				string[] pair = l.Split('/');
				// Lines with no slash are ignored, and lines with more than one slash are skipped.
				if (pair.Length != 2){
					continue;
				}
				int val = parseHelper.ParseInt(pair[1]);
				if (pair[0].Equals("unit")){
					cost_unit = val;
				}
				else if (pair[0].Equals("level")){
					cost_level = val;
				}
				else if (pair[0].Equals("promotion")){
					cost_promotion = val;
				}
				else{
					battleEquipable be = getBattleEquipable.GetBattleEquipable(pair[0]);
					if (be != null){
						// names keeps item names in file order, including repeats.
						names.Add(pair[0]);
						if (be is battleWeapon){
							weapons.Add(new Expense<battleWeapon>((battleWeapon)be, val));
						}
						else if (be is battleAccessory){
							accessories.Add(new Expense<battleAccessory>((battleAccessory)be, val));
						}
						else if (be is battleConsumable){
							consumables.Add(new Expense<battleConsumable>((battleConsumable)be, val));
						}
						
					}
				}
			}
		}
	}
	
	public static int CalculateCost(man m){
		if (m == null) return 0;
		Initialize();

		int cost = cost_unit;
		int lev = m.level - 1;
		// For example, level 3 with a cost_level of 10 adds 20, and level 1 adds nothing.
		if (m.level > 0) cost += cost_level * lev;

		if (m.previousJobs != null){
			for (int i = 0; i < m.previousJobs.Length; i++){
				// Each previous job that is not NONE adds one promotion cost.
				if (m.previousJobs[i] != fjob.NONE) cost += cost_promotion;
			}
		}

		if (m.serialized_items != null && m.serialized_items.Count > 0){
			// Items are restored from their serialized form before the equipped slots are read.
			m.ReadFromSerializedItems();
		}

		if (m.currentWeapon != null){
			cost += EquipableCost(m.currentWeapon);
		}

		if (m.currentAccessory != null){
			cost += EquipableCost(m.currentAccessory);
		}

		if (m.currentConsumable != null){
			cost += EquipableCost(m.currentConsumable);
		}


		return cost;

	}

	public static int EquipableCost(battleEquipable be){
		if (be == null) return 0;

		// Matching uses the concrete class name, so the first listed entry of a class supplies the
		// cost.
		string id = be.GetType().ToString();
		if (be is battleWeapon){
			for (int i = 0; i < weapons.Count; i++){
				if (weapons[i].id.Equals(id)){
					return weapons[i].cost;
				}
			}
		}
		else if (be is battleAccessory){
			for (int i = 0; i < accessories.Count; i++){
				if (accessories[i].id.Equals(id)){
					return accessories[i].cost;
				}
			}
		}
		else if (be is battleConsumable){
			for (int i = 0; i < consumables.Count; i++){
				if (consumables[i].id.Equals(id)){
					return consumables[i].cost;
				}
			}
		}

		return 0;
	}

	public static int EquipableCost(string equipable_name){
		if (equipable_name != null) {

			for (int i = 0; i < weapons.Count; i++) {
				if (weapons[i].id.Equals(equipable_name) || weapons[i].thing.name.Equals(equipable_name)) {
					return weapons[i].cost;
				}
			}
			for (int i = 0; i < accessories.Count; i++) {
				if (accessories[i].id.Equals(equipable_name) || accessories[i].thing.name.Equals(equipable_name)) {
					return accessories[i].cost;
				}
			}
			for (int i = 0; i < consumables.Count; i++) {
				if (consumables[i].id.Equals(equipable_name) || consumables[i].thing.name.Equals(equipable_name)) {
					return consumables[i].cost;
				}
			}
		}
		
		// Returns -1 for a null or unknown name, while the other overload returns 0.
		return -1;
	}
}

public class Expense<T>{

	public T thing;
	public int cost;
	public string id;

	public Expense(T _thing, int _cost){
		thing = _thing;
		cost = _cost;
		// id is the runtime type name of the item, which EquipableCost matches against.
		id = _thing.GetType().ToString();
	}
}
