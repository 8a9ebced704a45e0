// Stand-in for the core of Blend Mode Shader 2D, BlendModeShader2D.BlendModeFX: the base component whose
// subclasses (src/BlendModeShader2D) put its blend-mode material on their renderer. It keeps the material (made
// at Start if none was set), keeps the effect texture's offset on it, and raises onMaterialChange whenever the
// material is replaced.
using System;
using UnityEngine;

namespace BlendModeShader2D
{
	public class BlendModeFX : MonoBehaviour
	{
		const string EffectTexture = "_EffectTex";

		Material material;
		Vector2 offset;

		public event Action onMaterialChange;

		public Material blendModeMaterial
		{
			get { return material; }
			set
			{
				material = value;
				if (material != null)
					material.SetTextureOffset(EffectTexture, offset);
				onMaterialChange?.Invoke();
			}
		}

		public Vector2 effectTextureOffset
		{
			get { return offset; }
			set
			{
				offset = value;
				if (material != null)
					material.SetTextureOffset(EffectTexture, offset);
			}
		}

		protected virtual void Start()
		{
			if (material == null)
				blendModeMaterial = new Material(Shader.Find("BlendModeShader2D"));
		}
	}
}
