/*
 * On Start, builds a Logan man with GenerateRandom set and gives it to manDrawer.
 */
using UnityEngine;

public class new_mapAvatar : MonoBehaviour {

	// Use this for initialization
	void Start () {
		man avatar = new man();
		avatar.currentCharacter = flamChar.Logan;
		avatar.GenerateRandom = true;
		avatar.KickStart();
		GetComponent<manDrawer>().SetMan(avatar);
	}
}
