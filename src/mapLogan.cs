/*
 * At startup, builds a level-15 Logan character and hands it to the attached manDrawer.
 */
using UnityEngine;

public class mapLogan : MonoBehaviour {
	void Start () {
		man m = new man ();
		m.level = 15;
		m.currentCharacter = flamChar.Logan;
		m.KickStart ();
		GetComponent <manDrawer> ().SetMan (m);
	}
}
