/*
 * Enumerates enemy kinds by ordinal; None sits near the end rather than at zero, so Soldier is the
 * default value of this enum.
 */
using UnityEngine;

public enum EnemyType
{
	Soldier,
	Archer,
	Swordsman,
	Medic,
	Elite_Soldier,
	Elite_Archer,
	Elite_Swordsman,
	Stone_Knight,
	Coal_Knight,
	Krow,
	Dread_Knight,
	Gregor,
	Felina,
	Guy,
	Black_Mark,
	Black_Knight,
	Dummie,
	Thug,
	Lookout,
	Fellow,
	Omosh_Champion,
	Elite_Leaper,
	Omen_Knight,
	Brad,
	Unnamed,
	Unnamed_Victim,
	None,
	Dread_Rogue
}
