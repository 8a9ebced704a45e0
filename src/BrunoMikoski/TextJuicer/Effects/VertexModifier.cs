/*
 * Base class for the effects: each subclass rewrites one UIVertex from a character's data, and
 * inspector edits mark the sibling JuicedText dirty.
 */
using UnityEngine;

namespace BrunoMikoski.TextJuicer.Effects
{
    [RequireComponent(typeof(JuicedText))]
    public abstract class VertexModifier : MonoBehaviour
    {
        private JuicedText juicedText;

        public abstract void Apply(CharacterData characterData, ref UIVertex uiVertex);

        private void OnValidate()
        {
            if (juicedText == null)
                juicedText = GetComponent<JuicedText>();
            // Marking the text dirty makes it reapply the changed settings.
            juicedText.SetDirty();
        }
    }
}
