/*
 * On its first Update, sets this camera's orthographic size to camScript's middle zoom.
 */
using UnityEngine;

public class setDialogueOrth : MonoBehaviour {
    bool b = false;
	void Update () {
		if(!b)
		{
			GetComponent<Camera>().orthographicSize = camScript.inst.orthZoomMid;
			b = true;
		}	
	}
}
