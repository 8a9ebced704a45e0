/*
 * A singleton set in Awake that gives static, index-based access to the castle and town sprite
 * arrays; callers need Awake to have run first.
 */
using UnityEngine;

public class mapSprites : MonoBehaviour {
	public Sprite[] castles;
	public Sprite[] towns;
	public Sprite[] castleFlag;

	public static mapSprites inst;

	void Awake () {
		inst = this;
	}

	public static Sprite GetCastle (int i) {
		return inst.castles[i];
	}
	public static Sprite GetTown (int i) {
		return inst.towns [i];
	}

}
