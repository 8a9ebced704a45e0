/*
 * Declares one parameterless DoEffect method.
 */
using UnityEngine;

public interface TotemPowerEffect {
	void DoEffect();
}
