/*
 * Fades each character from its vertex color toward a palette color chosen by its order, weighted
 * by a curve of its progress.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Color")]
    public class ColorModifier : VertexModifier
    {
        [SerializeField] private Color[] colors;

        [SerializeField]
        private AnimationCurve curve = new AnimationCurve(new[] { new Keyframe(0, 0) });

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            // The order cycles through the palette, so with three colors order 4 takes index 1; an
            // empty array makes the modulo throw.
            Color a = colors[characterData.Order % colors.Length];
            Color b = uiVertex.color;
            a *= curve.Evaluate(characterData.Progress);
            b *= 1f - curve.Evaluate(characterData.Progress);
            // A weight w keeps (1 - w) of the old color and adds w of the palette color.
            uiVertex.color = (Color32)(b + a);
        }
    }
}
