/*
 * Counts a shared recovery timer down each physics step by unit.fdt(), resetting it to 0.3 when it
 * reaches zero.
 */
using UnityEngine;

public class staticUnit : MonoBehaviour
{
	public float recoveryTimer;
	public static staticUnit inst;

	void Awake()
	{
		inst = this;
	}

	void FixedUpdate()
	{
		recoveryTimer -= unit.fdt();
		if(recoveryTimer <= 0f)
		{
			recoveryTimer = .3f;
		}
	}

	public static float RecoveryTimer()
	{
		return inst.recoveryTimer;
	}
}
