/*
 * Singleton holding a faded sprite prefab. The last instance to run Awake wins, and
 * FadedSpriteObject returns null until one has.
 */
using UnityEngine;

public class battleSprites : MonoBehaviour
{
	public GameObject fadedSpriteObject;

	public static battleSprites inst;

	private void Awake()
	{
		battleSprites.inst = this;
	}

	public static GameObject FadedSpriteObject()
	{
		if (battleSprites.inst == null)
		{
			return null;
		}
		return battleSprites.inst.fadedSpriteObject;
	}
}
