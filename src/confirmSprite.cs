/*
 * Shows the renderer only while the current readout is done and fgm.cutscene is set.
 */
using UnityEngine;

public class confirmSprite : MonoBehaviour {

	public readOut currentReadOut;

	void Update () {
		GetComponent<Renderer>().enabled = (currentReadOut.done && fgm.cutscene);
	}
}
