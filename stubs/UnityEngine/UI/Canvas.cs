// Stand-in for UnityEngine.Canvas, CanvasGroup, CanvasRenderer and UIVertex: the UI's containers and vertex,
// held as plain values; nothing is drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public class CanvasRenderer : Component { }

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}
