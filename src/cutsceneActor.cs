/*
 * Declares one method that moves to a 2D point at a given speed.
 */
using UnityEngine;

public interface cutsceneActor {
	void MoveTo(Vector2 v, float speed);
}
