/*
 * Caches one Material per shader name. Each material is built on its first request and reused
 * after that, and Dispose destroys all of them. Callers share the returned instance, so changing
 * it affects every user of that shader name. DontSave keeps these materials out of saved scenes.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials.Values)
                GraphicsUtils.Destroy(material);

            // Clearing means a Get after Dispose builds a fresh material instead of returning a
            // destroyed one.
            m_Materials.Clear();
        }
    }
}
