/*
 * Jitters each vertex sideways by a fresh random offset on every call; the range is rangeAmount
 * times a curve of progress.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace BrunoMikoski.TextJuicer.Effects
{
    [AddComponentMenu("UI/Text Juicer/Effects/Glitch")]
    public class GlitchModifier : VertexModifier
    {
        [SerializeField] private float rangeAmount = 10f;
        [SerializeField] private AnimationCurve forceCurve;

        public override void Apply(CharacterData characterData, ref UIVertex uiVertex)
        {
            float shakeRangeAmount = rangeAmount * forceCurve.Evaluate(characterData.Progress);
            // With curve 0.5 and range 10 a vertex moves up to 5 units either way. Each vertex
            // moves on its own, so glyphs also distort.
            uiVertex.position.x += UnityEngine.Random.Range(-shakeRangeAmount, shakeRangeAmount);
        }
    }
}
