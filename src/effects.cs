/*
 * Keeps the last-awoken instance in a static field and returns its three prefab references through
 * static getters, which read inst and so need an instance to have run Awake.
 */
using UnityEngine;

public class effects : MonoBehaviour
{
	private void Awake()
	{
		effects.inst = this;
	}

	public static GameObject GetShine01()
	{
		return effects.inst.shine01;
	}

	public static GameObject BattleSprite()
	{
		return effects.inst.battleSprite;
	}

	public static GameObject Pop()
	{
		return effects.inst.pop;
	}

	public GameObject shine01;

	public GameObject battleSprite;

	public GameObject pop;

	public static effects inst;
}
