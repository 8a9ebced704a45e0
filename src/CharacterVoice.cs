/*
 * Holds two inspector-tunable speech timings, in milliseconds, for a character.
 */
using UnityEngine;

public class CharacterVoice:MonoBehaviour
{
	public float timeBetweenSayMS = 90;
	public float timePerCharMS = 45;
}
