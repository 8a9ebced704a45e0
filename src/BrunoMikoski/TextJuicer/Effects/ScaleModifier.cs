/*
 * Scales each vertex's x and y by one curve value of the character's progress, about the origin of
 * the vertex coordinates.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Scale")]
    public class ScaleModifier : VertexModifier
    {
        [SerializeField]
         private AnimationCurve curve = new AnimationCurve(new[] { new Keyframe(0, 1) });

        public override void Apply(CharacterData characterData, ref UIVertex  uiVertex)
        {
            // The default curve holds 1 and leaves vertices unchanged; a value of 0.5 halves both
            // coordinates.
            uiVertex.position.y = curve.Evaluate(characterData.Progress) * uiVertex.position.y;
            uiVertex.position.x = curve.Evaluate(characterData.Progress) * uiVertex.position.x;
        }
    }
}
