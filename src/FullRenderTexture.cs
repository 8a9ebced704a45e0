/*
 * Allocates one shared screen-sized render texture and, each frame, shows it on a RawImage only
 * while the RenderToTexture preference is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullRenderTexture : MonoBehaviour {

    public static RenderTexture currentTexture;

    bool prev;
    public RawImage img;

    private void Awake()
    {
        var res = Screen.currentResolution;
        currentTexture = new RenderTexture(res.width, Screen.currentResolution.height, 0);
    }

    private void Update()
    {
        bool current = PlayerPrefs.GetInt("RenderToTexture", 0) == 1;
        img.texture = currentTexture;
        img.enabled = current;
        // prev starts false, so an already-enabled preference also raises the fgm camera-check
        // flag once, on the first frame.
        if(current!=prev)
        {
            prev = current;
            fgm.RUN_CAMERA_RENDERTEXTURE_CHECK = true;
        }
    }

    public static bool Active()
    {
        return PlayerPrefs.GetInt("RenderToTexture", 0) == 1;
    }
}
