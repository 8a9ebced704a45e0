/*
 * Bends text around a cylinder whose radius grows with progress, treating each vertex's x as an
 * arc length.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Cylinder")]
    public class CylinderModifier : VertexModifier
    {
        [SerializeField] private float radius = 10f;

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            float currentAngle = uiVertex.position.x;
            // Clamped to [1, radius]: radius 10 at progress 0.5 gives 5, and progress 0 gives 1,
            // the tightest bend.
            float radius = Mathf.Clamp(this.radius * characterData.Progress, 1f, this.radius);
            // x 5 on radius 5 is one radian, so z = -5cos(1) and x = 5sin(1).
            uiVertex.position.z = -radius * Mathf.Cos(currentAngle / radius);
            uiVertex.position.x = radius * Mathf.Sin(currentAngle / radius);
        }
    }
}
