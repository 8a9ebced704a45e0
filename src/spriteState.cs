/*
 * Sets this object's SpriteRenderer sprite to states at the given index.
 */
using UnityEngine;

public class spriteState : MonoBehaviour
{
	public Sprite[] states;

	public void SetState(int state)
	{
		GetComponent<SpriteRenderer>().sprite = states[state];
	}
}
