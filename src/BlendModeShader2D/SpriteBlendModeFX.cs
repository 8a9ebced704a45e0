/*
 * Applies the BlendModeFX base class's material to this object's SpriteRenderer. The material is
 * assigned once after the base Start runs, then again whenever onMaterialChange fires while the
 * component is enabled. The renderer is resolved lazily and cached, and mainColor gives direct
 * access to its tint.
 */
using UnityEngine;

namespace BlendModeShader2D
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteBlendModeFX : BlendModeFX
    {
        private SpriteRenderer _spriteRenderer;
        public SpriteRenderer spriteRenderer
        {
            // The first access finds the SpriteRenderer or adds one, then caches it. Setting the
            // color through mainColor is safe from recursion, because the field is already
            // assigned by then.
            get
            {
                if (_spriteRenderer != null) return _spriteRenderer;
                
                SpriteRenderer newSpriteRenderer = GetComponent<SpriteRenderer>();
                if (newSpriteRenderer != null) 
                    _spriteRenderer = newSpriteRenderer;
                else
                    _spriteRenderer = gameObject.AddComponent<SpriteRenderer>();

                _spriteRenderer.color = mainColor;
                return _spriteRenderer;
            }
        }
        public Color mainColor
        {
            get { return spriteRenderer.color; }
            set
            {
                if (spriteRenderer.color != value)
                    spriteRenderer.color = value;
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
            // The base Start runs first, so UpdateMaterial assigns whatever material the base has
            // prepared.
            base.Start();
            UpdateMaterial();
        }
        public void UpdateMaterial()
        {
            spriteRenderer.material = blendModeMaterial;
        }
    }
}
