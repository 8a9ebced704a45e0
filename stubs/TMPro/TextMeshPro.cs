// Stand-in for TextMesh Pro's TextMeshPro component: holds its text and margin, and lays the text out plainly
// for textInfo. Layout: the text's top-left corner is the transform's origin moved in by the left and top
// margins (margin = left, top, right, bottom); each character is a box half an em wide and one em high, with
// em = fontSize / 10 local units (as the stand-in TextMesh reckons); lines break only at '\n'. Rich-text tags
// take no room, except a <sprite ...>, which is one character; <link=id>...</link> (quotes round the id
// optional) marks the characters of a link.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		string m_text = "";

		public Vector4 margin;
		public float fontSize = 36f;

		public string text { get { return m_text; } set { m_text = value ?? ""; } }

		public void SetText(string text) { this.text = text; }

		// Laid out afresh from the current text and margin.
		public TMP_TextInfo textInfo { get { return Layout(); } }

		TMP_TextInfo Layout()
		{
			float em = fontSize / 10f;
			float width = em * 0.5f;
			var chars = new List<TMP_CharacterInfo>();
			var links = new List<TMP_LinkInfo>();
			int line = 0, column = 0, linkStart = -1;
			string linkID = null;
			for (int i = 0; i < m_text.Length; i++)
			{
				char c = m_text[i];
				int end = c == '<' ? m_text.IndexOf('>', i + 1) : -1;
				if (end > i + 1 && IsTagStart(m_text[i + 1]))
				{
					string tag = m_text.Substring(i + 1, end - i - 1);
					i = end;
					if (tag.StartsWith("link="))
					{
						linkID = tag.Substring(5).Trim('"');
						linkStart = chars.Count;
					}
					else if (tag == "/link" && linkID != null)
					{
						links.Add(new TMP_LinkInfo(this, linkID, linkStart, chars.Count - linkStart));
						linkID = null;
					}
					else if (tag.StartsWith("sprite"))
					{
						chars.Add(Box('\uFFFC', line, column++, width, em));
					}
					continue;
				}
				if (c == '\n')
				{
					line++;
					column = 0;
				}
				else if (c != '\r')
				{
					chars.Add(Box(c, line, column++, width, em));
				}
			}
			return new TMP_TextInfo
			{
				characterInfo = chars.ToArray(),
				linkInfo = links.ToArray(),
				linkCount = links.Count,
			};
		}

		static bool IsTagStart(char c) { return char.IsLetter(c) || c == '/' || c == '#'; }

		TMP_CharacterInfo Box(char c, int line, int column, float width, float height)
		{
			float left = margin.x + column * width;
			float top = -margin.y - line * height;
			return new TMP_CharacterInfo
			{
				character = c,
				bottomLeft = new Vector3(left, top - height, 0f),
				topRight = new Vector3(left + width, top, 0f),
			};
		}
	}
}
