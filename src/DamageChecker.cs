/*
 * Declares one damage hook that takes an amount, defender, attacker and causing script, and
 * returns a unit.DamageReturn.
 */
using UnityEngine;

public interface DamageChecker {
	unit.DamageReturn Damage(int dmg, unit defender, unit attacker, object damaging_script);

}
