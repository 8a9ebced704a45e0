/*
 * Turns a toggled passive into an automatic lunge. While active, each passive update scans range
 * for hitboxes and makes the first attackable unit the target, claiming the parent's usingPower.
 * ActUpdate then moves toward the target until within hitRange. It strikes, dazes and knocks the
 * target away, knocks the parent back at half strength, switches the ability off and ends the act.
 * Toggle shows the fist aura only while active.
 */
using UnityEngine;

[System.Serializable]
public class haymaker : ability
{
	unit target;
	Vector2 prevPos;
	GameObject fistAura;
	float hitRange = 5f;
	int damage = 1;
	float speed = 150;
	float knockBackSpeed = 20;
	float knockUpSpeed = 10;
	public haymaker()
	{
		code = 2;
		totalCooldown = 3;
		name = "Haymaker";
		description = "Unit automatically lunges\nand stuns nearest enemy.";
	}
	public override void Toggle()
	{
		active = !active;
		if (fistAura == null) {
			// The aura is created on the first toggle, parented six units above the unit and
			// reused after that.
			fistAura = GameObject.Instantiate (abilityPrefabs.inst.haymakerAura);
			fistAura.transform.parent = parent.transform;
			fistAura.transform.localPosition = new Vector3 (0, 6, 0);
		}
		if (active) {
			fistAura.GetComponent<Renderer> ().enabled = true;
		} else {
			fistAura.GetComponent<Renderer> ().enabled = false;
		}
	}
	public override void Reset()
	{
		code = 2;
		totalCooldown = 3;
		target = null;

		active = false;
		toggled = true;
		name = "Haymaker";
		damage = GetParentMan ().strength;
		description = "Unit automatically lunges\nand stuns nearest enemy.";

	}
	public override void PassiveUpdate()
	{
		if (active) {
			DoPassiveUpdate ();
		}
	}

	void DoPassiveUpdate()
	{

		prevPos = parent.truePos;


		Collider2D[] cc = Physics2D.OverlapCircleAll (parent.truePos, range, (int)abilityPrefabs.inst.justHitBoxMask);

		if (active && cc.Length > 0) {
			for (int i = 0; i < cc.Length; i++) {
				// Hitbox colliders are children of the unit, so the unit is read from the
				// collider's parent.
				unit u = cc [i].transform.parent.GetComponent<unit> ();
				if (u != null && parent.CanAttack (u)) {
					target = u;
					parent.usingPower = this;
					return;
				}
			}
		}
	}

	public override void ActUpdate()
	{
		if (target == null) {
			parent.FinishActAbility (false);
		} else {
			if (Vector2.Distance (parent.truePos, target.truePos) > hitRange) {
				// At speed 150 the unit closes about 2.4 units on a 0.016 s frame.
				parent.truePos = Vector2.MoveTowards (parent.truePos, target.truePos, speed * unit.fdt ());
			} else {
				target.AddKnockBackVelocity((target.truePos - parent.truePos).normalized * knockBackSpeed);
				target.AddKnockUpVelocity (knockUpSpeed);
				target.Damage (this, damage, parent, default(Vector2));
				target.status.Daze (2);
				active = false;
				if (fistAura != null) {
					fistAura.GetComponent<Renderer> ().enabled = false;
				}
				parent.AddKnockBackVelocity ((parent.truePos - target.truePos).normalized * (knockBackSpeed / 2));
				parent.AddKnockUpVelocity (knockUpSpeed / 2);
				target = null;

				parent.FinishActAbility (false);
			}
		}
	}

	public override void AIEvaluateChild(int queuePoint)
	{
		// AI units only arm the passive; the target is then chosen in PassiveUpdate.
		active = true;
	}
}
