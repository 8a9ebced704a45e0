/*
 * Before the attached camera renders each frame, clears its target texture to fully transparent
 * color, leaving depth untouched.
 */
using UnityEngine;

public class TransparentRenderToTexture : MonoBehaviour
{
    private new Camera camera;

    public TransparentRenderToTexture()
    {
    }

    private void Awake()
    {
        this.camera = GetComponent<Camera>();
    }

    private void OnPreRender()
    {
        RenderTexture.active = this.camera.targetTexture;
        // Clears color only, not depth, to transparent black.
        GL.Clear(false, true, Color.clear);
    }

}
