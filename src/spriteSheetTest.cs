/*
 * Loads every sprite at the Resources path in location into sprites on Awake.
 */
using UnityEngine;

public class spriteSheetTest : MonoBehaviour
{
	public Sprite[] sprites;
	public string   location;

	void Awake()
	{
		sprites = Resources.LoadAll<Sprite>(location);
	}
}
