// Stand-in for TextMesh Pro's TMP_TextInfo, TMP_CharacterInfo and TMP_LinkInfo: the laid-out characters (their
// boxes in the text's local space) and links of a TextMeshPro, as its stand-in lays them out.
namespace TMPro
{
	public class TMP_TextInfo
	{
		public TMP_CharacterInfo[] characterInfo;
		public TMP_LinkInfo[] linkInfo;
		public int linkCount;
	}

	public struct TMP_CharacterInfo
	{
		public char character;
		public UnityEngine.Vector3 bottomLeft;
		public UnityEngine.Vector3 topRight;
	}

	public struct TMP_LinkInfo
	{
		public TextMeshPro textComponent;
		public int linkTextfirstCharacterIndex;
		public int linkTextLength;
		string linkID;

		public TMP_LinkInfo(TextMeshPro textComponent, string linkID, int first, int length)
		{
			this.textComponent = textComponent;
			this.linkID = linkID;
			linkTextfirstCharacterIndex = first;
			linkTextLength = length;
		}

		public string GetLinkID() { return linkID; }

		// The characters shown for the link, as laid out now.
		public string GetLinkText()
		{
			TMP_CharacterInfo[] chars = textComponent.textInfo.characterInfo;
			var s = new System.Text.StringBuilder();
			for (int i = linkTextfirstCharacterIndex; i < linkTextfirstCharacterIndex + linkTextLength; i++)
				s.Append(chars[i].character);
			return s.ToString();
		}
	}
}
