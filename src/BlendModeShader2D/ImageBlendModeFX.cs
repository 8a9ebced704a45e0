/*
 * Keeps a UI Image on this object and applies the blend-mode material from the BlendModeFX base
 * class to it. The material is set once at Start and again each time the base raises
 * onMaterialChange, but only while this component is enabled. Tint goes through mainColor, which
 * reads and writes the Image's own color.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace BlendModeShader2D
{
    [RequireComponent(typeof(Image))]
    public class ImageBlendModeFX : BlendModeFX
    {
        private Image _image;
        public Image image
        {
            // Finds the Image once and caches it. If none is found, it adds one. Reassigning the
            // color is harmless here: mainColor reads through this getter, which now returns the
            // cached field, so the call does not recurse.
            get
            {
                if (_image != null) return _image;

                Image newImageComp = GetComponent<Image>();
                if (newImageComp != null)
                    _image = newImageComp;
                else
                    _image = gameObject.AddComponent<Image>();

                _image.color = mainColor;
                return _image;
            }
        }
        public Color mainColor
        {
            get { return image.color; }
            set
            {
                // Writes only when the value differs, so unchanged values cause no extra
                // assignments.
                if (image.color != value)
                    image.color = value;
            }
        }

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
