// Stand-in for the core of Text Juicer, BrunoMikoski.TextJuicer.JuicedText: the component that animates a text's
// characters with the VertexModifiers on its object. (It sits here rather than in stubs/ because it uses src's
// CharacterData and VertexModifier.) The text of the object's UI Text (else its TextMesh) is laid out as one quad
// of four vertices per character (half a unit wide, one unit high, lines breaking at '\n'), in the text's colour.
// Character i starts i * delay seconds after the text was set and takes duration seconds; each frame in that time
// the characters' progress moves on and the modifiers are applied afresh to the quads; the result is kept in
// vertices.
using UnityEngine;
using UnityEngine.UI;
using BrunoMikoski.TextJuicer.Effects;

namespace BrunoMikoski.TextJuicer
{
    public class JuicedText : MonoBehaviour
    {
        public float duration = 0.1f;
        public float delay = 0.05f;

        // The characters' quads after the modifiers, four vertices a character.
        public UIVertex[] vertices = new UIVertex[0];

        CharacterData[] characters = new CharacterData[0];
        UIVertex[] quads = new UIVertex[0];
        string shownText;
        float time;
        bool dirty;

        /// <summary>
        /// Has the modifiers applied again at the end of this frame.
        /// </summary>
        public void SetDirty()
        {
            dirty = true;
        }

        void Update()
        {
            string current = CurrentText();
            if (current != shownText)
                Build(current);
            float total = characters.Length == 0 ? 0f : (characters.Length - 1) * delay + duration;
            if (time < total)
            {
                time = Mathf.Min(time + Time.deltaTime, total);
                for (int i = 0; i < characters.Length; i++)
                    characters[i].UpdateTime(time);
                SetDirty();
            }
        }

        void LateUpdate()
        {
            if (!dirty)
                return;
            dirty = false;
            VertexModifier[] modifiers = GetComponents<VertexModifier>();
            vertices = (UIVertex[])quads.Clone();
            for (int v = 0; v < vertices.Length; v++)
                foreach (VertexModifier m in modifiers)
                    if (m.enabled)
                        m.Apply(characters[v / 4], ref vertices[v]);
        }

        string CurrentText()
        {
            Text ui = GetComponent<Text>();
            if (ui != null)
                return ui.text;
            TextMesh mesh = GetComponent<TextMesh>();
            return mesh != null ? mesh.text : string.Empty;
        }

        Color TextColor()
        {
            Text ui = GetComponent<Text>();
            if (ui != null)
                return ui.color;
            TextMesh mesh = GetComponent<TextMesh>();
            return mesh != null ? mesh.color : Color.white;
        }

        void Build(string text)
        {
            shownText = text;
            time = 0f;
            Color32 color = TextColor();
            int count = 0;
            foreach (char c in text)
                if (c != '\n')
                    count++;
            characters = new CharacterData[count];
            quads = new UIVertex[count * 4];
            int n = 0, line = 0, column = 0;
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    line++;
                    column = 0;
                    continue;
                }
                characters[n] = new CharacterData(n * delay, duration, n);
                float x = column * 0.5f, y = -line;
                quads[n * 4] = new UIVertex { position = new Vector3(x, y - 1f, 0f), color = color };
                quads[n * 4 + 1] = new UIVertex { position = new Vector3(x, y, 0f), color = color };
                quads[n * 4 + 2] = new UIVertex { position = new Vector3(x + 0.5f, y, 0f), color = color };
                quads[n * 4 + 3] = new UIVertex { position = new Vector3(x + 0.5f, y - 1f, 0f), color = color };
                n++;
                column++;
            }
            SetDirty();
        }
    }
}
