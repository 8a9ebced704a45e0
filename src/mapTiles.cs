/*
 * A singleton that picks plains sprites and cloud prefabs from a seed by reseeding Unity's global
 * Random, so the same seed always gives the same pick.
 */
using UnityEngine;

public class mapTiles : MonoBehaviour {
	public Sprite[] plains;
	public GameObject[] clouds;
	public static mapTiles inst;
	void Awake () {
		inst = this;
	}

	public static Sprite RandomPlainsSprite (int seed) {
		Random.InitState (seed);
		// Half the time the pick comes only from the first four plains sprites, so the array needs
		// at least four.
		if (Random.value < 0.5f) {
			return inst.plains [Mathf.FloorToInt (Random.value * 4)];
		} else {
			return inst.plains [Mathf.FloorToInt (Random.value * inst.plains.Length)];
		}
	}

	public static GameObject RandomCloud (int seed) {
		Random.InitState (seed);
		return inst.clouds [Mathf.FloorToInt (Random.value * inst.clouds.Length)];
	}

}
