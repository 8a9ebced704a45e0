// Stand-in for TextMesh Pro's TMP_TextUtilities: FindIntersectingLink finds the link whose character boxes hold
// a screen point, from the stand-in TextMeshPro's plain layout.
using UnityEngine;

namespace TMPro
{
	public static class TMP_TextUtilities
	{
		// The screen point goes through the camera to the world, then into the text's local space (z ignored).
		// Returns the index in textInfo.linkInfo of the link under it, else -1.
		public static int FindIntersectingLink(TextMeshPro text, Vector3 position, Camera camera)
		{
			Vector3 p = text.transform.InverseTransformPoint(camera.ScreenToWorldPoint(position));
			TMP_TextInfo info = text.textInfo;
			for (int i = 0; i < info.linkCount; i++)
			{
				TMP_LinkInfo link = info.linkInfo[i];
				for (int c = link.linkTextfirstCharacterIndex; c < link.linkTextfirstCharacterIndex + link.linkTextLength; c++)
				{
					TMP_CharacterInfo ch = info.characterInfo[c];
					if (p.x >= ch.bottomLeft.x && p.x <= ch.topRight.x && p.y >= ch.bottomLeft.y && p.y <= ch.topRight.y)
						return i;
				}
			}
			return -1;
		}
	}
}
