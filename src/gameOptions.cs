/*
 * Registers itself as the static instance, then at Start disables the highlight camera and UI
 * camera when their flags are off.
 */
using UnityEngine;

public class gameOptions : MonoBehaviour {

    public static gameOptions inst;

    public bool highlight = true;
    public bool ui = true;

	void Awake () {
        inst = this;
	}

    private void Start()
    {
        if(!highlight)
        {
            highlightCam.cam.enabled = false;
        }
        if(!ui)
        {
            uiCam.UICam().enabled = false;
        }
    }

}
