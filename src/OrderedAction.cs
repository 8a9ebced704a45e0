/*
 * Holds one queued command: a target position, an ability, an estimated duration, and movement,
 * spending and buffer values. serialized_order holds the same position and time, with the ability
 * as an int.
 */
using UnityEngine;
using System;

[Serializable]
public class order {
    public Vector2 position;
    public ability power;
    public float estimatedSeconds;
    public float moveSpeed = 0;
    public float spendingLeft = 0;
    public float spent = 0;
	public float abilityBufferTimer;
    public order()
    {

    }

    public order(Vector2 pos, ability pow, float seconds) {
        position = pos;
        power = pow;
        estimatedSeconds = seconds;
    }

    public Vector2 ToVector2()
    {
        return position;
    }


}

[Serializable]
public class serialized_order
{
    public Vector2 position;
    public int power;
    public float estimatedSeconds;

}
