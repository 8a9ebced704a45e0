/*
 * Scrolls the effect texture of the BlendModeFX on the same object every frame, in the editor as
 * well as in play mode, by subtracting flowSpeed scaled by the frame time from its offset.
 */
using UnityEngine;

namespace BlendModeShader2D
{
    [ExecuteInEditMode] 
    public class BlendModeFlow : MonoBehaviour
    {

        BlendModeFX _blendModeFx;

        public BlendModeFX blendModeFX
        {
            get
            {
                // The component is looked up lazily and cached, so GetComponent runs again only
                // while no BlendModeFX has been found.
                if (_blendModeFx == null)
                    _blendModeFx = GetComponent<BlendModeFX>();
                return _blendModeFx;
            }
        }

        public Vector2 flowSpeed = Vector2.one;


        void Update()
        {
            blendModeFX.effectTextureOffset -= Time.deltaTime * flowSpeed; 
            
            
        }

    }
}
