/*
 * Shows, every frame, how many allies the parent partyMenu has chosen out of the number
 * spawnAllies allows.
 */
using UnityEngine;

public class preparations_alliesSelected : MonoBehaviour {
    partyMenu pm;
    TextMesh tm;
	void Start () {
        pm = transform.parent.GetComponent<partyMenu>();
        tm = GetComponent<TextMesh>();
	}
	
	void Update () {
        tm.text = pm.GetNumChosen() + " / " + spawnAllies.inst.NumAlliesAllowed() + " ALLIES DRAFTED";
	}
}
