/*
 * Stretches text vertically by multiplying each vertex's y by a curve of progress; the default key
 * at 1 leaves y unchanged and 0 collapses it to zero.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Y")]
    public class YModifier : VertexModifier
    {
        [SerializeField]
        private AnimationCurve curve = new AnimationCurve(new[] { new Keyframe(0, 1) });

        public override void Apply(CharacterData characterData, ref UIVertex  uiVertex)
            => uiVertex.position.y *= curve.Evaluate(characterData.Progress);
    }
}
