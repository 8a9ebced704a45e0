/*
 * Keeps a RawImage on this object in step with the BlendModeFX base class's material. It assigns
 * the material at Start and again on every onMaterialChange event raised while enabled. mainColor
 * is a pass-through to the RawImage's color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlendModeShader2D
{
    [RequireComponent(typeof(RawImage))]
    public class RawImageBlendModeFX : BlendModeFX
    {
        private RawImage _rawImage;
        public RawImage image
        {
            // The RawImage is looked up once, or added if it is missing, and then cached. The
            // color line reads back through this getter, which now returns the cached field, so it
            // does not loop.
            get
            {
                if (_rawImage != null) return _rawImage;

                RawImage newImageComp = GetComponent<RawImage>();
                if (newImageComp != null)
                    _rawImage = newImageComp;
                else
                    _rawImage = gameObject.AddComponent<RawImage>();

                _rawImage.color = mainColor;
                return _rawImage;                
            }
        }
        public Color mainColor
        {
            get { return image.color; }
            set
            {
                if (image.color != value)
                    image.color = value;
            }
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a disabled component from reacting
        /// to material changes.
        /// </summary>
        void OnEnable()
        {
            onMaterialChange += UpdateMaterial;
        }
        
        void OnDisable()
        {
            onMaterialChange -= UpdateMaterial;
        }

        protected override void Start()
        {
            base.Start();
            UpdateMaterial();
        }
        public void UpdateMaterial()
        {
            image.material = blendModeMaterial;
        }
    }
}
